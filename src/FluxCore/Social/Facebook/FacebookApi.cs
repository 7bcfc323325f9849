/*
 * Signs in to Facebook with the permissions gathered in readPermissions and keeps the user id the
 * SDK returns. IsActive and VendorUserId follow the SDK's logged-in state, so the id reads null
 * once the session ends. GetFriends asks the Graph API either for friends who play or for friends
 * who can be invited, and always answers its callback, with an empty list when not signed in or
 * when the query fails. Invitations go out as SDK app requests.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json.Linq;

namespace FluxCore.Social.Facebook
{
    /// <summary>
    /// Facebook through its SDK: sign-in with the read permissions asked for, the user's friends from the Graph
    /// API ("/me/friends" play the game, "/me/invitable_friends" can be invited) and game requests as invitations.
    /// </summary>
    public class FacebookApi : SocialApi
    {
        private const string InviteMessage = "Come and play";
        private const string InviteTitle = "Game Request";

        /// <summary>
        /// Set only by a successful sign-in and not cleared afterwards, which is why VendorUserId
        /// checks IsActive first.
        /// </summary>
        private string userId;

        public FacebookApi() : base(VendorType.Facebook)
        {
        }

        public override bool IsActive
        {
            get { return FB.IsLoggedIn; }
        }

        public override string VendorUserId
        {
            get { return IsActive ? userId : null; }
        }

        protected override void DoLogin(Action<bool, string> callback)
        {
            FB.LogInWithReadPermissions(readPermissions, result =>
            {
                // A cancelled sign-in reports "cancelled" as its error, so the caller can tell it
                // from a failure the SDK described.
                if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
                {
                    SingletonComponent<LogManager>.Instance.logWarning("Facebook sign-in failed: " + (result.Cancelled ? "cancelled" : result.Error), LogPriority.Medium, "FacebookApi", "Login");
                    callback(false, result.Cancelled ? "cancelled" : result.Error);
                    return;
                }
                userId = result.UserId;
                callback(true, null);
            });
        }

        public override void GetFriends(SocialFriendType friendType, Action<List<FriendSocialData>> callback)
        {
            var friends = new List<FriendSocialData>();
            if (!IsActive)
            {
                callback(friends);
                return;
            }
            // Both queries ask for the same fields, so each answer is read the same way below.
            string query = friendType == SocialFriendType.Invitable ? "/me/invitable_friends?fields=id,name,picture" : "/me/friends?fields=id,name,picture";
            FB.API(query, result =>
            {
                if (string.IsNullOrEmpty(result.Error))
                {
                    foreach (JToken friend in JObject.Parse(result.RawResult)["data"])
                    {
                        // The picture address sits under picture.data.url in the answer; when it
                        // is absent the cast gives null and the friend has no picture to load.
                        friends.Add(new FriendSocialData(new SocialVendor(VendorType.Facebook, (string)friend["id"]), (string)friend["name"], (string)friend.SelectToken("picture.data.url")));
                    }
                }
                else
                {
                    SingletonComponent<LogManager>.Instance.logWarning("Facebook friends not read: " + result.Error, LogPriority.Low, "FacebookApi", "GetFriends");
                }
                callback(friends);
            });
        }

        public override void Invite()
        {
            // With no recipient list the user picks the friends in the SDK's request dialog.
            FB.AppRequest(InviteMessage, null, InviteTitle);
        }

        public override void InviteFriends(string message, IEnumerable<string> friendIds, string title)
        {
            FB.AppRequest(message, friendIds, title);
        }
    }
}
