// Stand-in for the game's server (Flux): in-process, no network. It keeps each player's data documents and
// short-lived data as JSON files in a folder of its own (the client puts it beside Application.persistentDataPath),
// hands out player ids and sessions, and answers "multiple session" to a session that another sign-in replaced.
// It also keeps each player's friends, the messages and gifts players send each other, and the members of
// communities. The sample players shipped beside it (FluxServerSampleData/players/<id>/<document>.json) are copied into a
// new server folder, so that a fresh install has another player to befriend, gift and visit; a new player starts
// with the documents in FluxServerSampleData/newplayer (its rooms' size and tiles).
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

        // The sample players shipped with the server: the second player to befriend, gift and visit.
        public const string SamplePlayerId = "1000";

        public FluxGameServer(string rootFolder)
        {
            root = Path.GetFullPath(rootFolder);
            Directory.CreateDirectory(Path.Combine(root, "players"));
            Directory.CreateDirectory(Path.Combine(root, "communities"));
            CopySamplePlayers();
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
            CopyFiles(Path.Combine(AppContext.BaseDirectory, "FluxServerSampleData", "newplayer"), PlayerFolder(playerId));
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

        // The players a player is friends with (friendship goes both ways).
        public FluxServerResult GetFriends(string playerId, string sessionId, out List<string> friendIds)
        {
            friendIds = null;
            FluxServerResult check = CheckSession(playerId, sessionId);
            if (check != FluxServerResult.Ok)
            {
                return check;
            }
            friendIds = ReadList<string>(FriendsFile(playerId));
            return FluxServerResult.Ok;
        }

        public FluxServerResult AddFriend(string playerId, string sessionId, string friendId)
        {
            FluxServerResult check = CheckSession(playerId, sessionId);
            if (check != FluxServerResult.Ok)
            {
                return check;
            }
            if (!HasPlayer(friendId) || friendId == playerId)
            {
                return FluxServerResult.UnknownPlayer;
            }
            AddToList(FriendsFile(playerId), friendId);
            AddToList(FriendsFile(friendId), playerId);
            return FluxServerResult.Ok;
        }

        public FluxServerResult RemoveFriend(string playerId, string sessionId, string friendId)
        {
            FluxServerResult check = CheckSession(playerId, sessionId);
            if (check != FluxServerResult.Ok)
            {
                return check;
            }
            RemoveFromList(FriendsFile(playerId), friendId);
            if (HasPlayer(friendId))
            {
                RemoveFromList(FriendsFile(friendId), playerId);
            }
            return FluxServerResult.Ok;
        }

        // Sends a message (a text, a gift...) to another player: it is kept in the sender's and the receiver's mail.
        public FluxServerResult SendMessage(string playerId, string sessionId, FluxServerMessage message)
        {
            FluxServerResult check = CheckSession(playerId, sessionId);
            if (check != FluxServerResult.Ok)
            {
                return check;
            }
            if (!HasPlayer(message.ReceiverId))
            {
                return FluxServerResult.UnknownPlayer;
            }
            message.Id = Guid.NewGuid().ToString("N");
            message.SenderId = playerId;
            message.Timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            AppendMessage(playerId, message);
            AppendMessage(message.ReceiverId, message);
            return FluxServerResult.Ok;
        }

        // Every message the player sent or received, oldest first.
        public FluxServerResult GetMessages(string playerId, string sessionId, out List<FluxServerMessage> messages)
        {
            messages = null;
            FluxServerResult check = CheckSession(playerId, sessionId);
            if (check != FluxServerResult.Ok)
            {
                return check;
            }
            messages = ReadList<FluxServerMessage>(MessagesFile(playerId));
            return FluxServerResult.Ok;
        }

        // The player's own mail only: a received message changes state (e.g. a gift is claimed).
        public FluxServerResult SetMessageState(string playerId, string sessionId, string messageId, string state)
        {
            FluxServerResult check = CheckSession(playerId, sessionId);
            if (check != FluxServerResult.Ok)
            {
                return check;
            }
            List<FluxServerMessage> messages = ReadList<FluxServerMessage>(MessagesFile(playerId));
            FluxServerMessage message = messages.Find(m => m.Id == messageId && m.ReceiverId == playerId);
            if (message == null)
            {
                return FluxServerResult.NotFound;
            }
            message.State = state;
            File.WriteAllText(MessagesFile(playerId), JsonSerializer.Serialize(messages));
            return FluxServerResult.Ok;
        }

        // Joins the player to a community and hands back its members (the player included).
        public FluxServerResult JoinCommunity(string playerId, string sessionId, int communityId, out List<string> memberIds)
        {
            memberIds = null;
            FluxServerResult check = CheckSession(playerId, sessionId);
            if (check != FluxServerResult.Ok)
            {
                return check;
            }
            string file = Path.Combine(root, "communities", communityId + ".json");
            AddToList(file, playerId);
            memberIds = ReadList<string>(file);
            return FluxServerResult.Ok;
        }

        private void AppendMessage(string playerId, FluxServerMessage message)
        {
            List<FluxServerMessage> messages = ReadList<FluxServerMessage>(MessagesFile(playerId));
            messages.Add(message);
            File.WriteAllText(MessagesFile(playerId), JsonSerializer.Serialize(messages));
        }

        private static List<T> ReadList<T>(string file)
        {
            return File.Exists(file) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(file)) : new List<T>();
        }

        private static void AddToList(string file, string id)
        {
            List<string> ids = ReadList<string>(file);
            if (!ids.Contains(id))
            {
                ids.Add(id);
                File.WriteAllText(file, JsonSerializer.Serialize(ids));
            }
        }

        private static void RemoveFromList(string file, string id)
        {
            List<string> ids = ReadList<string>(file);
            if (ids.Remove(id))
            {
                File.WriteAllText(file, JsonSerializer.Serialize(ids));
            }
        }

        private void CopySamplePlayers()
        {
            string samples = Path.Combine(AppContext.BaseDirectory, "FluxServerSampleData", "players");
            if (!Directory.Exists(samples))
            {
                return;
            }
            foreach (string sampleFolder in Directory.GetDirectories(samples))
            {
                string folder = PlayerFolder(Path.GetFileName(sampleFolder));
                if (Directory.Exists(folder))
                {
                    continue;
                }
                Directory.CreateDirectory(folder);
                CopyFiles(sampleFolder, folder);
            }
        }

        // A new player starts with the server's first documents (the rooms' size and tiles).
        private static void CopyFiles(string fromFolder, string toFolder)
        {
            if (!Directory.Exists(fromFolder))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(fromFolder))
            {
                File.Copy(file, Path.Combine(toFolder, Path.GetFileName(file)));
            }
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

        private string FriendsFile(string playerId)
        {
            return Path.Combine(PlayerFolder(playerId), "friends.json");
        }

        private string MessagesFile(string playerId)
        {
            return Path.Combine(PlayerFolder(playerId), "messages.json");
        }

        private string TmpFile(string playerId, string key)
        {
            return Path.Combine(PlayerFolder(playerId), "tmp." + key + ".json");
        }
    }

    // A message between two players as the server keeps it.
    public class FluxServerMessage
    {
        public string Id { get; set; }
        public string SenderId { get; set; }
        public string ReceiverId { get; set; }
        public string Type { get; set; }
        public string Context { get; set; }
        public string State { get; set; }
        // Seconds since 1970 when the server took the message.
        public long Timestamp { get; set; }
    }
}
