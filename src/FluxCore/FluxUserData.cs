using System.Collections.Generic;
using Newtonsoft.Json;

namespace FluxCore
{
    /// <summary>
    /// Another player's data documents as the server sent them (document name to JSON), read on demand.
    /// </summary>
    public class FluxUserData
    {
        public readonly string userId;
        private readonly Dictionary<string, string> documents;

        public FluxUserData(string userId, Dictionary<string, string> documents)
        {
            this.userId = userId;
            this.documents = documents;
        }

        // The document key read as T, or null when the player has no such document.
        public T GetUserData<T>(string key) where T : class
        {
            string json;
            if (documents == null || !documents.TryGetValue(key, out json) || string.IsNullOrEmpty(json))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
