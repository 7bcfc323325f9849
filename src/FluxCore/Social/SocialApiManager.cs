using System;
using System.Collections.Generic;
using FluxCore;
using FluxCore.Social;
using FluxCore.Social.Facebook;

/// <summary>
/// The social networks the player can sign in to (Facebook), and the listeners told how each sign-in ended.
/// </summary>
public class SocialApiManager : SingletonComponent<SocialApiManager>
{
    public readonly FacebookApi facebook = new FacebookApi();

    private readonly List<ISocialApiListener> listeners = new List<ISocialApiListener>();
    private readonly Dictionary<string, List<FriendSocialData>> socialFriends = new Dictionary<string, List<FriendSocialData>>();

    public void AddDelegate(ISocialApiListener listener)
    {
        if (listener != null && !listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public SocialApi getSocialApi(VendorType vendorType)
    {
        return vendorType == VendorType.Facebook ? facebook : null;
    }

    // Whether the player is signed in to the network of that api type (e.g. typeof(FacebookApi)).
    public bool IsSocialApiActive(Type socialApiType)
    {
        return socialApiType.IsInstanceOfType(facebook) && facebook.IsActive;
    }

    public void Login(VendorType vendorType, bool isSwitch, Action<bool> callback)
    {
        SocialApi socialApi = getSocialApi(vendorType);
        if (socialApi == null)
        {
            SingletonComponent<LogManager>.Instance.logError("No sign-in for " + vendorType, LogPriority.High, "SocialApiManager", "Login");
            callback(false);
            return;
        }
        socialApi.Login((success, error) =>
        {
            foreach (ISocialApiListener listener in listeners.ToArray())
            {
                listener.LoginFinished(socialApi, isSwitch, success, error);
            }
            callback(success);
        });
    }

    // The player's friends on the network, as read the last time unless refresh asks to read them again.
    public void GetSocialFriends(VendorType vendorType, Action<List<FriendSocialData>> callback, bool refresh, SocialFriendType friendType)
    {
        SocialApi socialApi = getSocialApi(vendorType);
        if (socialApi == null)
        {
            callback(new List<FriendSocialData>());
            return;
        }
        string key = vendorType + "." + friendType;
        List<FriendSocialData> friends;
        if (!refresh && socialFriends.TryGetValue(key, out friends))
        {
            callback(friends);
            return;
        }
        socialApi.GetFriends(friendType, read =>
        {
            socialFriends[key] = read;
            callback(read);
        });
    }
}
