/*
 * Keeps the list of the player's friends. On start it waits for the server client, fetches the
 * friend ids and adds each as an accepted friend with the id "playerId.appId". It then reads every
 * friend's "Common" document before marking itself ready. AddFriend and RemoveFriend change the
 * list and tell the subscribers; when enableSaveToPlayerData is on, they also repeat the change on
 * the server. Friends are matched by player id alone, so "42" and "42.appId" are the same friend;
 * AddFriend does not check the vendor limits, which IsFriendLimitReached reports on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using UnityEngine;

namespace FluxCore.Social
{
    /// <summary>
    /// The player's friends: loaded from the server once signed in, with each friend's "Common" document. Friends
    /// added or removed are told to the subscribers and, once enableSaveToPlayerData is on, saved on the server
    /// (custom friends, the game's own characters, are kept on this device only).
    /// </summary>
    public class FriendManager : BaseManager<FriendManager>
    {
        private const string CommonDocument = "Common";

        // How many friends a player may have, by where the friends come from.
        public Dictionary<VendorType, int> friendLimits = new Dictionary<VendorType, int>
        {
            { VendorType.Anonymous, 50 },
            { VendorType.Facebook, 500 },
            { VendorType.CustomEvlevo, 50 }
        };

        /// <summary>
        /// Off by default, so adds and removes stay on this device until it is set.
        /// </summary>
        public bool enableSaveToPlayerData;

        /// <summary>
        /// Each entry's Id holds the "playerId.appId" form; lookups compare only the part before
        /// the dot.
        /// </summary>
        private readonly List<FriendInfo> friends = new List<FriendInfo>();
        private readonly List<IFriendSubscriber> subscribers = new List<IFriendSubscriber>();

        protected override IEnumerator InitializeManager()
        {
            // The client must be active before it is asked for friends.
            yield return FluxManager.WaitForActivation();
            List<string> friendIds = null;
            // The request answers through callbacks, so the coroutine waits on this flag; the
            // error callback sets it too, so a failed request still lets the manager become ready
            // with no friends.
            bool answered = false;
            SingletonComponent<FluxManager>.Instance.client.GetFriends(ids =>
            {
                friendIds = ids;
                answered = true;
            }, error => answered = true);
            yield return new WaitUntil(() => answered);
            if (friendIds != null)
            {
                foreach (string playerId in friendIds)
                {
                    // Skips ids already in the list, so an id the server sends twice gives one
                    // friend.
                    if (GetFriend(playerId) == null)
                    {
                        friends.Add(new FriendInfo(FriendIds.ToFriendId(playerId), null, null, FriendState.Accepted));
                    }
                }
            }
            bool updated = false;
            // Runs after the list is filled, so the documents of all friends just added are asked
            // for in one call.
            UpdateFriendDetails(() => updated = true);
            yield return new WaitUntil(() => updated);
            SetManagerReady();
            SingletonComponent<LogManager>.Instance.log(friends.Count + " friends loaded", LogPriority.Medium, "FriendManager", "InitializeManager");
        }

        public List<FriendInfo> LoadAllFriends()
        {
            // A copy: callers may change it without touching the manager's list.
            return new List<FriendInfo>(friends);
        }

        public FriendInfo GetFriend(string friendId)
        {
            string playerId = FriendIds.ToPlayerId(friendId);
            return friends.Find(f => FriendIds.ToPlayerId(f.Id) == playerId);
        }

        public bool IsFriend(string friendId)
        {
            return GetFriend(friendId) != null;
        }

        // Whether the player has as many friends as the vendor allows, not counting excludedFriendIds.
        public bool IsFriendLimitReached(VendorType vendorType, List<string> excludedFriendIds = null)
        {
            int limit;
            if (!friendLimits.TryGetValue(vendorType, out limit))
            {
                // A vendor with no entry in friendLimits never reaches a limit.
                return false;
            }
            // Counts every friend whatever vendor they come from, minus the excluded ones matched
            // by player id. For example, with the Anonymous limit of 50, 51 friends and one
            // excluded id gives 50, so the limit is reached.
            int count = friends.FindAll(f => excludedFriendIds == null || !excludedFriendIds.Exists(id => FriendIds.ToPlayerId(id) == FriendIds.ToPlayerId(f.Id))).Count;
            return count >= limit;
        }

        // Adds the friend (or refreshes what is known of one already added). A custom friend is one of the game's
        // own characters: it is not saved on the server.
        public void AddFriend(string friendId, FluxCommonData commonData = null, List<FriendSocialData> socialDataList = null, FriendState state = FriendState.Accepted, bool isCustomFriend = false)
        {
            if (string.IsNullOrEmpty(friendId))
            {
                SingletonComponent<LogManager>.Instance.logError("friendId cannot be null", LogPriority.High, "FriendManager", "AddFriend");
                return;
            }
            FriendInfo friendInfo = GetFriend(friendId);
            // An existing friend keeps its old document and social accounts where the new ones are
            // null, but its state is always overwritten; subscribers are not told and the server
            // is not asked.
            if (friendInfo != null)
            {
                if (commonData != null)
                {
                    friendInfo.CommonData = commonData;
                }
                if (socialDataList != null)
                {
                    friendInfo.SocialDataList = new List<FriendSocialData>(socialDataList);
                }
                friendInfo.State = state;
                return;
            }
            // The stored id gets the app id appended, so "42" is stored as "42.appId" while the
            // server is given "42".
            friendInfo = new FriendInfo(FriendIds.ToFriendId(friendId), commonData, socialDataList, state);
            friends.Add(friendInfo);
            if (enableSaveToPlayerData && !isCustomFriend)
            {
                // The friend is already in the list before the server answers; a failed save is
                // only logged and the friend stays.
                SingletonComponent<FluxManager>.Instance.client.AddFriend(FriendIds.ToPlayerId(friendId), saved =>
                {
                    if (!saved)
                    {
                        SingletonComponent<LogManager>.Instance.logError("Friend " + friendId + " not saved on the server", LogPriority.High, "FriendManager", "AddFriend");
                    }
                });
            }
            SingletonComponent<LogManager>.Instance.log("Friend added: " + friendInfo.Id, LogPriority.Low, "FriendManager", "AddFriend");
            // Goes over a copy, so a subscriber may add or remove subscribers while it is being
            // told.
            foreach (IFriendSubscriber subscriber in subscribers.ToArray())
            {
                subscriber.FriendAdded(friendInfo);
            }
        }

        public void RemoveFriend(string friendId, Action callback)
        {
            FriendInfo friendInfo = GetFriend(friendId);
            if (friendInfo == null)
            {
                SingletonComponent<LogManager>.Instance.logWarning("Not a friend: " + friendId, LogPriority.Low, "FriendManager", "RemoveFriend");
                // The callback is not called when the id is not a friend.
                return;
            }
            // The friend leaves the list and subscribers are told before the server is asked, and
            // the callback runs whatever the server answers.
            friends.Remove(friendInfo);
            foreach (IFriendSubscriber subscriber in subscribers.ToArray())
            {
                subscriber.FriendRemoved(friendInfo);
            }
            if (!enableSaveToPlayerData)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            SingletonComponent<FluxManager>.Instance.client.RemoveFriend(FriendIds.ToPlayerId(friendId), removed =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        // Reads again the "Common" document of every friend the server knows.
        public void UpdateFriendDetails(Action callback)
        {
            // Every friend in the list is asked for, custom friends included; answers are matched
            // back by player id, and a friend whose document cannot be read keeps the one it had.
            List<string> playerIds = friends.ConvertAll(f => FriendIds.ToPlayerId(f.Id));
            SingletonComponent<FluxManager>.Instance.client.GetMembersDocuments(playerIds, new List<string> { CommonDocument }, members =>
            {
                foreach (KeyValuePair<string, Dictionary<string, string>> member in members)
                {
                    FriendInfo friendInfo = GetFriend(member.Key);
                    FluxCommonData commonData = new FluxUserData(member.Key, member.Value).GetUserData<FluxCommonData>(CommonDocument);
                    if (friendInfo != null && commonData != null)
                    {
                        friendInfo.CommonData = commonData;
                    }
                }
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void AddDelegate(IFriendSubscriber subscriber)
        {
            // Null and repeated subscribers are ignored, so each one is told once per change.
            if (subscriber != null && !subscribers.Contains(subscriber))
            {
                subscribers.Add(subscriber);
            }
        }

        public void RemoveDelegate(IFriendSubscriber subscriber)
        {
            subscribers.Remove(subscriber);
        }
    }
}
