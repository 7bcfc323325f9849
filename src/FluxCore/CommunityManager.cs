using System;
using System.Collections;
using System.Collections.Generic;
using FluxCore.Social;
using UnityEngine;

namespace FluxCore
{
    /// <summary>
    /// The other players: joins the player to a community of players and reads other players' documents (their
    /// "Common" data for the friend list, their character and rooms for a visit), as the server hands them out.
    /// </summary>
    public class CommunityManager : SingletonComponent<CommunityManager>
    {
        public void JoinCommunity(int communityId, Action<List<string>> callback)
        {
            StartCoroutine(WhenSignedIn(() => SingletonComponent<FluxManager>.Instance.client.JoinCommunity(communityId, memberIds =>
            {
                SingletonComponent<LogManager>.Instance.log("Joined community " + communityId + ": " + memberIds.Count + " members", LogPriority.Low, "CommunityManager", "JoinCommunity");
                if (callback != null)
                {
                    callback(memberIds);
                }
            }, error =>
            {
                if (callback != null)
                {
                    callback(new List<string>());
                }
            })));
        }

        // The documents asked for of each player, by the id as given ("playerId" or "playerId.appId"); players the
        // server does not know are left out.
        public void GetMembersData(List<string> memberIds, List<string> documentKeys, Action<Dictionary<string, FluxUserData>> callback)
        {
            StartCoroutine(WhenSignedIn(() =>
            {
                List<string> playerIds = memberIds.ConvertAll(FriendIds.ToPlayerId);
                SingletonComponent<FluxManager>.Instance.client.GetMembersDocuments(playerIds, documentKeys, documents =>
                {
                    var membersData = new Dictionary<string, FluxUserData>();
                    foreach (string memberId in memberIds)
                    {
                        Dictionary<string, string> memberDocuments;
                        if (!membersData.ContainsKey(memberId) && documents.TryGetValue(FriendIds.ToPlayerId(memberId), out memberDocuments))
                        {
                            membersData[memberId] = new FluxUserData(memberId, memberDocuments);
                        }
                    }
                    callback(membersData);
                });
            }));
        }

        // One player's documents; callback gets null when the server does not know the player.
        public void GetCommunityMemberData(string memberId, List<string> documentKeys, Action<FluxUserData> callback)
        {
            GetMembersData(new List<string> { memberId }, documentKeys, membersData =>
            {
                FluxUserData userData;
                if (!membersData.TryGetValue(memberId, out userData))
                {
                    SingletonComponent<LogManager>.Instance.logError("Unknown player " + memberId, LogPriority.High, "CommunityManager", "GetCommunityMemberData");
                }
                callback(userData);
            });
        }

        private static IEnumerator WhenSignedIn(Action action)
        {
            yield return FluxManager.WaitForActivation();
            action();
        }
    }
}
