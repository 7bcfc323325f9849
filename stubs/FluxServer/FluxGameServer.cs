// Stand-in for the game's server (Flux): in-process, no network. It keeps each player's data documents and
// short-lived data as JSON files in a folder of its own (the client puts it under Application.persistentDataPath),
// hands out player ids and sessions, and answers "multiple session" to a session that another sign-in replaced.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace FluxServer
{
    public enum FluxServerResult
    {
        Ok,
        NotFound,
        UnknownPlayer,
        MultipleSession
    }

    public class FluxGameServer
    {
        private readonly string root;

        public FluxGameServer(string rootFolder)
        {
            root = Path.GetFullPath(rootFolder);
            Directory.CreateDirectory(Path.Combine(root, "players"));
        }

        public string RootFolder
        {
            get { return root; }
        }

        // Creates a new player and returns its id (the ids are numbers, counted up from 1001).
        public string Register()
        {
            string counterFile = Path.Combine(root, "last-player-id.txt");
            int lastId = File.Exists(counterFile) ? int.Parse(File.ReadAllText(counterFile).Trim()) : 1000;
            string playerId = (lastId + 1).ToString();
            File.WriteAllText(counterFile, playerId);
            Directory.CreateDirectory(PlayerFolder(playerId));
            return playerId;
        }

        public bool HasPlayer(string playerId)
        {
            return !string.IsNullOrEmpty(playerId) && Directory.Exists(PlayerFolder(playerId));
        }

        // Signs the player in: the new session replaces any session the player had open elsewhere.
        public FluxServerResult OpenSession(string playerId, out string sessionId)
        {
            sessionId = null;
            if (!HasPlayer(playerId))
            {
                return FluxServerResult.UnknownPlayer;
            }
            sessionId = Guid.NewGuid().ToString("N");
            File.WriteAllText(SessionFile(playerId), sessionId);
            return FluxServerResult.Ok;
        }

        public FluxServerResult GetDocument(string playerId, string sessionId, string key, out string json)
        {
            json = null;
            FluxServerResult check = CheckSession(playerId, sessionId);
            if (check != FluxServerResult.Ok)
            {
                return check;
            }
            return ReadDocument(playerId, key, out json);
        }

        public FluxServerResult SetDocument(string playerId, string sessionId, string key, string json)
        {
            FluxServerResult check = CheckSession(playerId, sessionId);
            if (check != FluxServerResult.Ok)
            {
                return check;
            }
            File.WriteAllText(DocumentFile(playerId, key), json);
            return FluxServerResult.Ok;
        }

        // Another player's document, as friends and visitors see it.
        public FluxServerResult ReadDocument(string playerId, string key, out string json)
        {
            json = null;
            if (!HasPlayer(playerId))
            {
                return FluxServerResult.UnknownPlayer;
            }
            string file = DocumentFile(playerId, key);
            if (!File.Exists(file))
            {
                return FluxServerResult.NotFound;
            }
            json = File.ReadAllText(file);
            return FluxServerResult.Ok;
        }

        // Short-lived data: kept for lifetimeSeconds, then gone.
        public FluxServerResult SetTmpDocument(string playerId, string sessionId, string key, string json, long lifetimeSeconds)
        {
            FluxServerResult check = CheckSession(playerId, sessionId);
            if (check != FluxServerResult.Ok)
            {
                return check;
            }
            var entry = new Dictionary<string, string>
            {
                { "expires", DateTime.UtcNow.AddSeconds(lifetimeSeconds).Ticks.ToString() },
                { "data", json }
            };
            File.WriteAllText(TmpFile(playerId, key), JsonSerializer.Serialize(entry));
            return FluxServerResult.Ok;
        }

        public FluxServerResult GetTmpDocument(string playerId, string sessionId, string key, out string json)
        {
            json = null;
            FluxServerResult check = CheckSession(playerId, sessionId);
            if (check != FluxServerResult.Ok)
            {
                return check;
            }
            string file = TmpFile(playerId, key);
            if (!File.Exists(file))
            {
                return FluxServerResult.NotFound;
            }
            var entry = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
            if (DateTime.UtcNow.Ticks >= long.Parse(entry["expires"]))
            {
                File.Delete(file);
                return FluxServerResult.NotFound;
            }
            json = entry["data"];
            return FluxServerResult.Ok;
        }

        private FluxServerResult CheckSession(string playerId, string sessionId)
        {
            if (!HasPlayer(playerId))
            {
                return FluxServerResult.UnknownPlayer;
            }
            string file = SessionFile(playerId);
            if (!File.Exists(file) || File.ReadAllText(file) != sessionId)
            {
                return FluxServerResult.MultipleSession;
            }
            return FluxServerResult.Ok;
        }

        private string PlayerFolder(string playerId)
        {
            return Path.Combine(root, "players", playerId);
        }

        private string SessionFile(string playerId)
        {
            return Path.Combine(PlayerFolder(playerId), "session.txt");
        }

        private string DocumentFile(string playerId, string key)
        {
            return Path.Combine(PlayerFolder(playerId), key + ".json");
        }

        private string TmpFile(string playerId, string key)
        {
            return Path.Combine(PlayerFolder(playerId), "tmp." + key + ".json");
        }
    }
}
