using System;
using System.Collections;
using System.IO;
using FluxServer;
using UnityEngine;

namespace FluxCore
{
    /// <summary>
    /// Holds the game's client of the Flux server and signs the player in, with the id kept in the player
    /// preferences (a first start makes a new player).
    /// </summary>
    public class FluxManager : SingletonComponent<FluxManager>
    {
        private const string UniqueIdentifierKey = "FluxUniqueIdentifier";

        public DevelopmentPlatform developmentPlatform = DevelopmentPlatform.Release;
        public FluxClient client;

        public static IEnumerator WaitForActivation(Action callback = null)
        {
            yield return new WaitUntil(() => IsManagerActive() && Instance.IsReady());
            if (callback != null)
            {
                callback();
            }
        }

        // The next sign-in is as the player anonId.
        public static void ChangeFluxUniqueIdentifier(string anonId)
        {
            PlayerPrefs.SetString(UniqueIdentifierKey, anonId);
            PlayerPrefs.Save();
        }

        public bool IsReady()
        {
            return client != null && client.IsSignedIn;
        }

        public void Connect()
        {
            if (IsReady())
            {
                return;
            }
            // the server is another machine: its data is kept beside the device's data folder, not inside it
            var server = new FluxGameServer(Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "FluxServer"));
            client = new FluxClient(server, this);
            string playerId = client.SignIn(PlayerPrefs.GetString(UniqueIdentifierKey, string.Empty));
            ChangeFluxUniqueIdentifier(playerId);
            SingletonComponent<LogManager>.Instance.log("Signed in as player " + playerId, LogPriority.Medium, "FluxManager", "Connect");
        }
    }
}
