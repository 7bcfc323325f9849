using System;
using Newtonsoft.Json;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Keeps short-lived player data on the server: what is set lives for the seconds given, then reads as new.
    /// </summary>
    public class TmpDataSyncer
    {
        public readonly string key;
        private readonly FluxClient client;

        public TmpDataSyncer(string key, FluxClient client)
        {
            this.key = key;
            this.client = client;
        }

        // Loads the data; when none is kept (never set, or its time is over) onLoaded gets a new T.
        public void loadAsync<T>(Action<T> onLoaded, Action<string> onError) where T : new()
        {
            client.GetTmpData(key, json =>
            {
                onLoaded(json == null ? new T() : JsonConvert.DeserializeObject<T>(json));
            }, onError);
        }

        public void SetAsync(object data, long lifetimeSeconds, Action<bool> onSent)
        {
            client.SetTmpData(key, JsonConvert.SerializeObject(data), lifetimeSeconds, onSent);
        }
    }
}
