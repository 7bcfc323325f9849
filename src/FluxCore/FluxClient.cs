using System;
using System.Collections;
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
        public string appuid;

        private readonly FluxGameServer server;
        private readonly MonoBehaviour runner;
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
            FluxServerResult result = server.GetDocument(appuid, sessionId, key, out json);
            Answer(result, () => onLoaded(json), onError);
        }

        public void SetData(string key, string json, Action<bool> onSent)
        {
            FluxServerResult result = server.SetDocument(appuid, sessionId, key, json);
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

        private void Answer(FluxServerResult result, Action onSuccess, Action<string> onError)
        {
            runner.StartCoroutine(AnswerNextFrame(result, onSuccess, onError));
        }

        private IEnumerator AnswerNextFrame(FluxServerResult result, Action onSuccess, Action<string> onError)
        {
            yield return null;
            if (result == FluxServerResult.Ok || result == FluxServerResult.NotFound)
            {
                onSuccess();
                yield break;
            }
            SingletonComponent<LogManager>.Instance.logError("Server answered " + result, LogPriority.High, "FluxClient", "Answer");
            if (result == FluxServerResult.MultipleSession)
            {
                sessionId = null;
                FluxSessionManager.NotifyMultipleSession();
            }
            if (onError != null)
            {
                onError(result.ToString());
            }
        }
    }
}
