using System;
using System.Collections;
using UnityEngine;

namespace FluxCore.Social
{
    /// <summary>
    /// A friend as a social network shows them: the account, the name and the profile picture, loaded on demand
    /// from its address.
    /// </summary>
    public class FriendSocialData
    {
        public SocialVendor Vendor;
        public string Name;
        public string PictureUrl;
        public Texture2D Picture;

        public FriendSocialData(SocialVendor vendor, string name, string pictureUrl)
        {
            Vendor = vendor;
            Name = name;
            PictureUrl = pictureUrl;
        }

        // Loads the profile picture at the size asked for; callback runs once it is in Picture (which stays null
        // when the picture cannot be had).
        public IEnumerator LoadFriendPicture(Action callback, int width, int height, TextureFormat format)
        {
            if (Picture == null && !string.IsNullOrEmpty(PictureUrl))
            {
                WWW request = new WWW(PictureUrl);
                yield return request;
                if (string.IsNullOrEmpty(request.error))
                {
                    Picture = request.texture;
                }
                else
                {
                    SingletonComponent<LogManager>.Instance.logWarning("Picture of " + Name + " not loaded: " + request.error, LogPriority.Low, "FriendSocialData", "LoadFriendPicture");
                }
            }
            if (callback != null)
            {
                callback();
            }
        }
    }
}
