using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using FluxCore;
using UnityEngine;

/// <summary>
/// Loads the game's content: the XML collections (from Resources/Xml) once the sources are set, and the asset
/// bundles, which hold art: art is not shipped, so each bundle handed out is blank.
/// </summary>
public class AssetBundleManager : SingletonComponent<AssetBundleManager>
{
    private bool isReady;
    private readonly List<string> prioritizedBundles = new List<string>();
    // The keys of those who hold each bundle: a bundle is unloaded once the last one releases it.
    private readonly Dictionary<string, List<string>> unloadLocks = new Dictionary<string, List<string>>();
    private readonly Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();

    public bool ClearCache { get; set; }

    public ServerSourceAddress AssetSource { get; private set; }

    public XmlSourceType XmlSource { get; private set; }

    public string AssetCustomSourceAddress { get; private set; }

    // The resolution of the atlases and thumbnails to load: high on large screens.
    public string AssetResolutionSuffix
    {
        get { return Screen.height >= 1080 ? "HD" : "SD"; }
    }

    public bool IsReadyForSubscription
    {
        get { return isReady; }
    }

    public static IEnumerator WaitForActivation(Action callback = null)
    {
        yield return new WaitUntil(() => IsManagerActive() && Instance.IsReady());
        if (callback != null)
        {
            callback();
        }
    }

    public bool IsReady()
    {
        return isReady;
    }

    public void SetSourceTypes(ServerSourceAddress assetSource, XmlSourceType xmlSource, string customSourceAddress)
    {
        AssetSource = assetSource;
        XmlSource = xmlSource;
        AssetCustomSourceAddress = customSourceAddress;
        SingletonComponent<LogManager>.Instance.log("Asset source " + assetSource + ", xml source " + xmlSource, LogPriority.Low, "AssetBundleManager", "SetSourceTypes");
        isReady = true;
    }

    public void AddPrioritizedBundles(List<string> bundleNames)
    {
        foreach (string bundleName in bundleNames)
        {
            if (!prioritizedBundles.Contains(bundleName))
            {
                prioritizedBundles.Add(bundleName);
            }
        }
    }

    /// <summary>
    /// Reads the collection Resources/Xml/collectionName.xml into T and hands it to the callback in a later frame.
    /// </summary>
    public Coroutine LoadCollectionAsyncFromXml<T>(string collectionName, Action<T> callback)
    {
        return StartCoroutine(LoadCollection(collectionName, callback, XmlSource));
    }

    /// <summary>
    /// As above; loads are not queued here, so isPrioritized changes nothing.
    /// </summary>
    public Coroutine LoadCollectionAsyncFromXml<T>(string collectionName, Action<T> callback, bool isPrioritized)
    {
        return StartCoroutine(LoadCollection(collectionName, callback, XmlSource));
    }

    /// <summary>
    /// As above, from the given source: a Local collection is read from persistentDataPath/XML/collectionName.xml
    /// when the device has one, else from the shipped data. Loads are not queued here, so isPrioritized changes nothing.
    /// </summary>
    public Coroutine LoadCollectionAsyncFromXml<T>(string collectionName, Action<T> callback, bool isPrioritized, XmlSourceType sourceType)
    {
        return StartCoroutine(LoadCollection(collectionName, callback, sourceType));
    }

    private IEnumerator LoadCollection<T>(string collectionName, Action<T> callback, XmlSourceType sourceType)
    {
        yield return new WaitUntil(IsReady);
        string text = null;
        string localFile = Path.Combine(Application.persistentDataPath, "XML", collectionName + ".xml");
        if (sourceType == XmlSourceType.Local && File.Exists(localFile))
        {
            text = File.ReadAllText(localFile);
        }
        else
        {
            TextAsset xml = Resources.Load<TextAsset>("Xml/" + collectionName);
            if (xml != null)
            {
                text = xml.text;
            }
        }
        T collection = default(T);
        if (text == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Collection not found: " + collectionName, LogPriority.Critical, "AssetBundleManager", "LoadCollectionAsyncFromXml");
        }
        else
        {
            using (var reader = new StringReader(text))
            {
                collection = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
            IXMLCollection xmlCollection = collection as IXMLCollection;
            if (xmlCollection != null)
            {
                xmlCollection.PostRead();
            }
        }
        if (callback != null)
        {
            callback(collection);
        }
    }

    /// <summary>
    /// Hands the bundle bundleName to the callback in a later frame, held under lockKey until ReleaseUnloadLock.
    /// </summary>
    public Coroutine GetAssetBundle(string bundleName, Action<AssetBundle> callback, string lockKey = null)
    {
        return StartCoroutine(LoadBundle(bundleName, null, callback, lockKey));
    }

    public Coroutine GetAssetBundleFromStreamingAssets(string bundleName, Action<AssetBundle> callback, string resolutionSuffix, string lockKey)
    {
        return StartCoroutine(LoadBundle(bundleName, resolutionSuffix, callback, lockKey));
    }

    private IEnumerator LoadBundle(string bundleName, string resolutionSuffix, Action<AssetBundle> callback, string lockKey)
    {
        yield return new WaitUntil(IsReady);
        string fullName = string.IsNullOrEmpty(resolutionSuffix) ? bundleName : bundleName + "-" + resolutionSuffix;
        AssetBundle bundle;
        if (!loadedBundles.TryGetValue(fullName, out bundle))
        {
            bundle = new AssetBundle();
            bundle.name = fullName;
            loadedBundles.Add(fullName, bundle);
            SingletonComponent<LogManager>.Instance.log("Asset bundle " + fullName + " is blank: art is not shipped", LogPriority.Low, "AssetBundleManager", "GetAssetBundle");
        }
        if (lockKey != null)
        {
            List<string> locks;
            if (!unloadLocks.TryGetValue(fullName, out locks))
            {
                locks = new List<string>();
                unloadLocks.Add(fullName, locks);
            }
            if (!locks.Contains(lockKey))
            {
                locks.Add(lockKey);
            }
        }
        if (callback != null)
        {
            callback(bundle);
        }
    }

    public void ReleaseUnloadLock(string bundleName, string lockKey)
    {
        List<string> locks;
        if (!unloadLocks.TryGetValue(bundleName, out locks))
        {
            return;
        }
        locks.Remove(lockKey);
        if (locks.Count == 0)
        {
            unloadLocks.Remove(bundleName);
            AssetBundle bundle;
            if (loadedBundles.TryGetValue(bundleName, out bundle))
            {
                bundle.Unload(false);
                loadedBundles.Remove(bundleName);
            }
        }
    }

    // Looks for bundles newer than those cached: every bundle is shipped with the game, so none is ever new.
    public void CheckNewAssetBundles()
    {
        SingletonComponent<LogManager>.Instance.log("No new asset bundles", LogPriority.Low, "AssetBundleManager", "CheckNewAssetBundles");
    }

    // Whether the player should be warned of a large download before going on: nothing is ever downloaded.
    public bool ShouldShowDownloadWarning()
    {
        return false;
    }
}
