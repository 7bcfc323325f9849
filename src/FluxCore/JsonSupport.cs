using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace FluxCore
{
    /// <summary>
    /// Reads and writes the game's JSON documents: saved under the persistent data folder (path plus ".json"), and read
    /// from there or, when the player has none yet, from the data the game ships in Resources.
    /// </summary>
    public static class JsonSupport
    {
        public static Formatting format = Formatting.Indented;

        // The documents are the game's XML classes: what they mark [XmlIgnore] (links rebuilt on load) is not saved.
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new XmlIgnoreResolver() };

        private class XmlIgnoreResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Ignored |= member.IsDefined(typeof(XmlIgnoreAttribute), true);
                return property;
            }
        }

        private static string PersistentPath(string path)
        {
            return Path.Combine(Application.persistentDataPath, path + ".json");
        }

        public static void Save<T>(string path, T data, bool overwrite = true)
        {
            string fullPath = PersistentPath(path);
            if (!overwrite && File.Exists(fullPath))
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllText(fullPath, JsonConvert.SerializeObject(data, format, settings));
        }

        public static T LoadFromPersistent<T>(string path, bool checkResources = true, T defaultValue = null) where T : class
        {
            string fullPath = PersistentPath(path);
            if (File.Exists(fullPath))
            {
                return LoadFromString<T>(File.ReadAllText(fullPath)) ?? defaultValue;
            }
            if (checkResources)
            {
                TextAsset asset = Resources.Load<TextAsset>(path);
                if (asset != null)
                {
                    return LoadFromString<T>(asset.text) ?? defaultValue;
                }
            }
            return defaultValue;
        }

        public static T LoadFromString<T>(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json, settings);
            }
            catch (JsonException e)
            {
                SingletonComponent<LogManager>.Instance.logError("JSON cannot be read as " + typeof(T).Name + ": " + e.Message, LogPriority.High, "JsonSupport", "LoadFromString");
                return default(T);
            }
        }
    }
}
