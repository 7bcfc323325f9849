using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player's data documents: loads each one from the server once the FluxManager is signed in (a new player
    /// gets them at their starting values), hands them out by name, and sends back those synced: at once, or at most
    /// every sendPeriod seconds, and all of them when the game pauses or quits (and at once those synced after it quit).
    /// </summary>
    public class DataManager : SingletonComponent<DataManager>
    {
        // Off: documents are no longer read from the server (e.g. the session was opened on another device).
        public bool enableLoadData = true;
        // Off: synced documents are kept here and sent once this is on again.
        public bool enableSendData = true;
        // Set: the documents written as JSON under persistentDataPath/XML replace the player's and are sent.
        public bool overrideLocalData;
        public int sendPeriod = 10;

        private readonly Dictionary<string, object> documents = new Dictionary<string, object>();
        private bool isReady;
        // Set at quit: a manager that saves after this object has quit sends its document at once.
        private bool isQuitting;

        public static IEnumerator WaitForActivation(Action callback = null)
        {
            yield return new WaitUntil(() => Instance.IsReady());
            if (callback != null)
            {
                callback();
            }
        }

        public bool IsReady()
        {
            return isReady;
        }

        private IEnumerator Start()
        {
            yield return FluxManager.WaitForActivation();
            int loading = 0;
            if (enableLoadData)
            {
                foreach (KeyValuePair<string, Type> document in FluxDataConstants.documentTypes)
                {
                    string key = document.Key;
                    loading++;
                    GetSyncer(key).LoadDataAsync(document.Value, data =>
                    {
                        documents[key] = data;
                        loading--;
                    }, error => loading--);
                }
            }
            yield return new WaitUntil(() => loading == 0);
            isReady = true;
            SingletonComponent<LogManager>.Instance.log(documents.Count + " documents loaded", LogPriority.Medium, "DataManager", "Start");
        }

        // The document key; a document that was not loaded at start is handed out at its starting values.
        public T GetFluxData<T>(string key) where T : class, new()
        {
            object data;
            if (!documents.TryGetValue(key, out data))
            {
                SingletonComponent<LogManager>.Instance.logWarning("Document " + key + " was not loaded, it starts new", LogPriority.Medium, "DataManager", "GetFluxData");
                data = new T();
                documents[key] = data;
            }
            T document = data as T;
            if (document == null)
            {
                SingletonComponent<LogManager>.Instance.logError("Document " + key + " is a " + data.GetType().Name + ", not a " + typeof(T).Name, LogPriority.High, "DataManager", "GetFluxData");
            }
            return document;
        }

        public void SyncFluxData(string key, object data, bool isImmediate = false)
        {
            if (data == null)
            {
                SingletonComponent<LogManager>.Instance.logError("Document " + key + " is null", LogPriority.High, "DataManager", "SyncFluxData");
                return;
            }
            FluxCommonData commonData = data as FluxCommonData;
            if (commonData != null)
            {
                commonData.LastUpdateTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            documents[key] = data;
            DataSyncer syncer = GetSyncer(key);
            syncer.SetData(data);
            if ((isImmediate || isQuitting) && enableSendData)
            {
                syncer.Send(null);
            }
        }

        // Sends the documents changed (all of them when forceAll), then calls onComplete once the server has
        // answered or timeout seconds have passed.
        public void SyncAllData(bool forceAll, Action onComplete, float timeout)
        {
            StartCoroutine(SyncAll(forceAll, onComplete, timeout));
        }

        private IEnumerator SyncAll(bool forceAll, Action onComplete, float timeout)
        {
            int sending = 0;
            if (enableSendData)
            {
                foreach (KeyValuePair<string, object> document in documents)
                {
                    DataSyncer syncer = GetSyncer(document.Key);
                    if (forceAll)
                    {
                        syncer.SetData(document.Value);
                    }
                    if (syncer.IsDirty)
                    {
                        sending++;
                        syncer.Send(sent => sending--);
                    }
                }
            }
            float endTime = Time.realtimeSinceStartup + timeout;
            yield return new WaitUntil(() => sending == 0 || Time.realtimeSinceStartup >= endTime);
            if (onComplete != null)
            {
                onComplete();
            }
        }

        private void Update()
        {
            if (!isReady)
            {
                return;
            }
            if (overrideLocalData)
            {
                overrideLocalData = false;
                OverrideWithLocalData();
            }
            if (enableSendData)
            {
                foreach (DataSyncer syncer in FluxDataConstants.dataSyncers.Values)
                {
                    if (syncer.IsSendDue)
                    {
                        syncer.Send(null);
                    }
                }
            }
        }

        private void OverrideWithLocalData()
        {
            string folder = Path.Combine(Application.persistentDataPath, "XML");
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (KeyValuePair<string, Type> document in FluxDataConstants.documentTypes)
            {
                string file = Path.Combine(folder, document.Key + ".json");
                if (File.Exists(file))
                {
                    SyncFluxData(document.Key, JsonConvert.DeserializeObject(File.ReadAllText(file), document.Value), true);
                    SingletonComponent<LogManager>.Instance.log("Document " + document.Key + " replaced by the local data", LogPriority.Medium, "DataManager", "OverrideWithLocalData");
                }
            }
        }

        private void SendChanged()
        {
            if (!enableSendData)
            {
                return;
            }
            foreach (DataSyncer syncer in FluxDataConstants.dataSyncers.Values)
            {
                if (syncer.IsDirty)
                {
                    syncer.Send(null);
                }
            }
        }

        private DataSyncer GetSyncer(string key)
        {
            FluxClient client = FluxManager.Instance.client;
            DataSyncer syncer;
            if (!FluxDataConstants.dataSyncers.TryGetValue(key, out syncer) || syncer.client != client)
            {
                syncer = new DataSyncer(key, client, sendPeriod);
                FluxDataConstants.dataSyncers[key] = syncer;
            }
            return syncer;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                SendChanged();
            }
        }

        private void OnApplicationQuit()
        {
            isQuitting = true;
            SendChanged();
        }
    }
}
