using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FluxCore.Social
{
    /// <summary>
    /// A friend of the player: the game id ("playerId.appId"), the friend's "Common" document and the friend's
    /// accounts on social networks.
    /// </summary>
    public class FriendInfo
    {
        public string Id;
        public FluxCommonData CommonData;
        public FriendState State;
        public List<FriendSocialData> SocialDataList = new List<FriendSocialData>();

        public FriendInfo(string id, FluxCommonData commonData, List<FriendSocialData> socialDataList, FriendState state)
        {
            Id = id;
            CommonData = commonData ?? new FluxCommonData();
            State = state;
            if (socialDataList != null)
            {
                SocialDataList.AddRange(socialDataList);
            }
        }

        // The profile picture of the first social account that has one loaded.
        public Texture2D Picture
        {
            get
            {
                FriendSocialData socialData = SocialDataList.Find(s => s.Picture != null);
                return socialData != null ? socialData.Picture : null;
            }
        }

        // The player id part of the game id, as a number (0 when it is not one).
        public int GetIntId()
        {
            int intId;
            int.TryParse(Id.Split('.')[0], out intId);
            return intId;
        }

        public FriendSocialData GetFriendSocialData(VendorType vendorType)
        {
            return SocialDataList.Find(s => s.Vendor != null && s.Vendor.Type == vendorType);
        }

        public SocialVendor GetFriendVendor(VendorType vendorType)
        {
            FriendSocialData socialData = GetFriendSocialData(vendorType);
            return socialData != null ? socialData.Vendor : null;
        }

        // Loads the picture of the friend's first social account that has one.
        public IEnumerator LoadFriendPicture(Action callback, int width, int height, TextureFormat format)
        {
            FriendSocialData socialData = SocialDataList.Find(s => !string.IsNullOrEmpty(s.PictureUrl));
            if (socialData != null)
            {
                yield return socialData.LoadFriendPicture(null, width, height, format);
            }
            if (callback != null)
            {
                callback();
            }
        }
    }
}
