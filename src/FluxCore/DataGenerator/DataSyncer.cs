using System;
using Newtonsoft.Json;
using UnityEngine;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Keeps one player data document in step with the server: loads it, and sends it when it has changed, at most
    /// once every sendPeriod seconds unless sent at once.
    /// </summary>
    public class DataSyncer
    {
        public readonly string key;
        public readonly FluxClient client;
        public readonly int sendPeriod;

        private object data;
        private bool isDirty;
        private float lastSendTime = float.MinValue;

        public DataSyncer(string key, FluxClient client, int sendPeriod)
        {
            this.key = key;
            this.client = client;
            this.sendPeriod = sendPeriod;
        }

        public bool IsDirty
        {
            get { return isDirty; }
        }

        public bool IsSendDue
        {
            get { return isDirty && Time.realtimeSinceStartup - lastSendTime >= sendPeriod; }
        }

        // Loads the document; a player who has none gets it at its starting values.
        public void LoadDataAsync<T>(Action<T> onLoaded) where T : class, new()
        {
            LoadDataAsync(typeof(T), loaded => onLoaded((T)loaded));
        }

        public void LoadDataAsync(Type type, Action<object> onLoaded, Action<string> onError = null)
        {
            client.GetData(key, json =>
            {
                data = json == null ? Activator.CreateInstance(type) : JsonConvert.DeserializeObject(json, type);
                onLoaded(data);
            }, onError);
        }

        public void SetData(object newData)
        {
            data = newData;
            isDirty = true;
        }

        public void Send(Action<bool> onSent)
        {
            isDirty = false;
            lastSendTime = Time.realtimeSinceStartup;
            client.SetData(key, JsonConvert.SerializeObject(data), sent =>
            {
                if (!sent)
                {
                    isDirty = true;
                }
                if (onSent != null)
                {
                    onSent(sent);
                }
            });
        }
    }
}
