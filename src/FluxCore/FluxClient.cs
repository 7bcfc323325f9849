/*
 * Wraps a FluxGameServer object. Each request calls the server at once, and the result goes to the
 * caller's callback one frame later through a coroutine started on the runner MonoBehaviour.
 * SignIn must come first, because most requests pass appuid and sessionId. NotFound counts as
 * success, so a missing document reaches onLoaded rather than onError. A MultipleSession answer
 * clears the session, which makes IsSignedIn false, and raises FluxSessionManager's event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FluxServer;
using UnityEngine;

namespace FluxCore
{
    public class FluxClientConfig
    {
        public string appId = "pockieland";
    }

    /// <summary>
    /// The game's connection to its server: signs the player in and reads and writes the player's documents.
    /// Each answer comes back in a later frame, as from a server.
    /// </summary>
    public class FluxClient
    {
        public readonly FluxClientConfig config = new FluxClientConfig();
        /// <summary>
        /// SignIn sets this to the player id it signed in as. Until then it is null, and requests
        /// pass null as the player.
        /// </summary>
        public string appuid;

        private readonly FluxGameServer server;
        /// <summary>
        /// It is only used to start the coroutines that deliver answers, so it must stay active for
        /// any callback to run.
        /// </summary>
        private readonly MonoBehaviour runner;
        /// <summary>
        /// The server's OpenSession fills this through an out parameter. Null means not signed in,
        /// and it becomes null again when the server answers MultipleSession.
        /// </summary>
        private string sessionId;

        public FluxClient(FluxGameServer server, MonoBehaviour runner)
        {
            this.server = server;
            this.runner = runner;
        }

        public bool IsSignedIn
        {
            get { return sessionId != null; }
        }

        public string GetStringAppUserId()
        {
            return appuid;
        }

        // Signs in as playerId, or as a new player when the server does not know playerId; returns the id signed in as.
        public string SignIn(string playerId)
        {
            // The returned id can differ from the one passed in, so callers must keep the returned
            // id; FluxManager.Connect stores it back in the player preferences.
            if (!server.HasPlayer(playerId))
            {
                playerId = server.Register();
                SingletonComponent<LogManager>.Instance.log("New player " + playerId, LogPriority.Medium, "FluxClient", "SignIn");
            }
            server.OpenSession(playerId, out sessionId);
            appuid = playerId;
            return playerId;
        }

        // Reads the document key: onLoaded gets its JSON, or null when the player has none yet.
        public void GetData(string key, Action<string> onLoaded, Action<string> onError)
        {
            string json;
            // The server is read now, at the call, and only the delivery of json waits a frame. A
            // write made after this call does not show in the json delivered.
            FluxServerResult result = server.GetDocument(appuid, sessionId, key, out json);
            Answer(result, () => onLoaded(json), onError);
        }

        public void SetData(string key, string json, Action<bool> onSent)
        {
            FluxServerResult result = server.SetDocument(appuid, sessionId, key, json);
            // Every failure, MultipleSession included, becomes onSent(false) and the error text is
            // dropped. DataSyncer.Send marks itself dirty again when it gets false.
            Answer(result, () => onSent(true), error => onSent(false));
        }

        public void GetTmpData(string key, Action<string> onLoaded, Action<string> onError)
        {
            string json;
            FluxServerResult result = server.GetTmpDocument(appuid, sessionId, key, out json);
            Answer(result, () => onLoaded(json), onError);
        }

        public void SetTmpData(string key, string json, long lifetimeSeconds, Action<bool> onSent)
        {
            FluxServerResult result = server.SetTmpDocument(appuid, sessionId, key, json, lifetimeSeconds);
            Answer(result, () => onSent(true), error => onSent(false));
        }

        // The player's friends, by player id.
        public void GetFriends(Action<List<string>> onLoaded, Action<string> onError)
        {
            List<string> friendIds;
            FluxServerResult result = server.GetFriends(appuid, sessionId, out friendIds);
            Answer(result, () => onLoaded(friendIds), onError);
        }

        public void AddFriend(string friendPlayerId, Action<bool> onDone)
        {
            FluxServerResult result = server.AddFriend(appuid, sessionId, friendPlayerId);
            Answer(result, () => onDone(true), error => onDone(false));
        }

        public void RemoveFriend(string friendPlayerId, Action<bool> onDone)
        {
            FluxServerResult result = server.RemoveFriend(appuid, sessionId, friendPlayerId);
            Answer(result, () => onDone(true), error => onDone(false));
        }

        public void SendMessage(FluxServerMessage message, Action<bool> onSent)
        {
            FluxServerResult result = server.SendMessage(appuid, sessionId, message);
            Answer(result, () => onSent(true), error => onSent(false));
        }

        // Every message the player sent or received, oldest first.
        public void GetMessages(Action<List<FluxServerMessage>> onLoaded, Action<string> onError)
        {
            List<FluxServerMessage> messages;
            FluxServerResult result = server.GetMessages(appuid, sessionId, out messages);
            Answer(result, () => onLoaded(messages), onError);
        }

        public void SetMessageState(string messageId, string state, Action<bool> onDone)
        {
            FluxServerResult result = server.SetMessageState(appuid, sessionId, messageId, state);
            Answer(result, () => onDone(true), error => onDone(false));
        }

        public void JoinCommunity(int communityId, Action<List<string>> onJoined, Action<string> onError)
        {
            List<string> memberIds;
            FluxServerResult result = server.JoinCommunity(appuid, sessionId, communityId, out memberIds);
            Answer(result, () => onJoined(memberIds), onError);
        }

        // Other players' documents: for each player known to the server, the documents asked for that it has.
        public void GetMembersDocuments(List<string> playerIds, List<string> keys, Action<Dictionary<string, Dictionary<string, string>>> onLoaded)
        {
            var members = new Dictionary<string, Dictionary<string, string>>();
            foreach (string playerId in playerIds)
            {
                // Unknown players are skipped and a repeated id is read only once, so the result
                // can hold fewer entries than playerIds.
                if (!server.HasPlayer(playerId) || members.ContainsKey(playerId))
                {
                    continue;
                }
                var documents = new Dictionary<string, string>();
                foreach (string key in keys)
                {
                    string json;
                    // Any result other than Ok leaves that key out of the inner map instead of
                    // failing the whole call. FluxUserData.GetUserData then returns null for that
                    // key.
                    if (server.ReadDocument(playerId, key, out json) == FluxServerResult.Ok)
                    {
                        documents[key] = json;
                    }
                }
                // A known player who has none of the keys still gets an empty map.
                members[playerId] = documents;
            }
            // This request has no session check and no error path: it always answers Ok, so it
            // passes no onError.
            Answer(FluxServerResult.Ok, () => onLoaded(members), null);
        }

        private void Answer(FluxServerResult result, Action onSuccess, Action<string> onError)
        {
            // The coroutine defers the callback, so a caller never gets its answer inside its own
            // call, even though the server has already acted.
            runner.StartCoroutine(AnswerNextFrame(result, onSuccess, onError));
        }

        private IEnumerator AnswerNextFrame(FluxServerResult result, Action onSuccess, Action<string> onError)
        {
            yield return null;
            // NotFound counts as success so that a document the player never saved reaches
            // onLoaded; DataSyncer then makes a new instance when json is null.
            if (result == FluxServerResult.Ok || result == FluxServerResult.NotFound)
            {
                onSuccess();
                yield break;
            }
            SingletonComponent<LogManager>.Instance.logError("Server answered " + result, LogPriority.High, "FluxClient", "Answer");
            if (result == FluxServerResult.MultipleSession)
            {
                // With the session cleared, FluxManager.IsReady returns false, so a later
                // FluxManager.Connect signs in again instead of returning at once.
                sessionId = null;
                FluxSessionManager.NotifyMultipleSession();
            }
            // Requests with bool callbacks turn this into onDone(false) or onSent(false);
            // GetMembersDocuments passes null here.
            if (onError != null)
            {
                onError(result.ToString());
            }
        }
    }
}
