/*
 * A singleton base for managers: Start keeps the object across scene loads and runs the subclass's
 * InitializeManager coroutine, which reads XML collections through ReadCollection, waits while
 * IsWaitingAnyAsset is true and then calls SetManagerReady. WaitForActivation lets other code wait
 * until the instance exists and is ready. Subscribers are kept in a list without duplicates. Save
 * writes only once the manager is ready, on pause and on quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

namespace com.calnero.managers
{
    /// <summary>
    /// A manager of the FluxCore family: the one object of T, which starts its InitializeManager coroutine, reads its
    /// XML collections through the AssetBundleManager, keeps its subscribers and becomes ready when it says so.
    /// </summary>
    public abstract class BaseManager<T> : SingletonComponent<T>, IManager where T : BaseManager<T>
    {
        private bool isReady;
        /// <summary>
        /// ReadCollection calls whose callback has not come back yet; two reads keep
        /// IsWaitingAnyAsset true until both callbacks bring this back to 0.
        /// </summary>
        private int waitingAssetCount;

        protected internal readonly List<ISubscriber> subscriberList = new List<ISubscriber>();

        public static IEnumerator WaitForActivation(Action callback = null)
        {
            // Instance is read only after IsManagerActive is true, because && stops at the first
            // false check.
            yield return new WaitUntil(() => IsManagerActive() && Instance.IsReady());
            if (callback != null)
            {
                callback();
            }
        }

        protected virtual void Start()
        {
            DontDestroyOnLoad(gameObject);
            StartCoroutine(InitializeManager());
        }

        protected abstract IEnumerator InitializeManager();

        public virtual bool IsReady()
        {
            return isReady;
        }

        public virtual void SetManagerReady()
        {
            isReady = true;
            SingletonComponent<LogManager>.Instance.log(typeof(T).Name + " is ready", LogPriority.Low, typeof(T).Name, "SetManagerReady");
        }

        public bool IsWaitingAnyAsset()
        {
            return waitingAssetCount > 0;
        }

        protected void ReadCollection<TCollection>(string collectionName, Action<TCollection> onRead)
        {
            // Counted before the load starts, so a wait begun right after this call already sees
            // the read as pending.
            waitingAssetCount++;
            SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<TCollection>(collectionName, collection =>
            {
                waitingAssetCount--;
                onRead(collection);
            });
        }

        public virtual void Save()
        {
            if (isReady)
            {
                SaveFluxData(false);
            }
        }

        protected virtual void SaveFluxData(bool isImmediate)
        {
        }

        public virtual void AddDelegate(ISubscriber subscriber)
        {
            // Adding the same subscriber again keeps a single entry, so it is notified once.
            if (!subscriberList.Contains(subscriber))
            {
                subscriberList.Add(subscriber);
            }
        }

        public virtual void RemoveDelegate(ISubscriber subscriber)
        {
            subscriberList.Remove(subscriber);
        }

        protected virtual void OnApplicationPause(bool pauseStatus)
        {
            // Saves only when the app goes to the background, not when it resumes.
            if (pauseStatus)
            {
                Save();
            }
        }

        protected virtual void OnApplicationQuit()
        {
            Save();
        }
    }
}
