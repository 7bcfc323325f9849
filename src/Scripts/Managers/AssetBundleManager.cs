using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using FluxCore;
using UnityEngine;

/// <summary>
/// Loads the game's content: the XML collections (from Resources/Xml) once the sources are set.
/// </summary>
public class AssetBundleManager : SingletonComponent<AssetBundleManager>
{
    private bool isReady;
    private readonly List<string> prioritizedBundles = new List<string>();

    public bool ClearCache { get; set; }

    public ServerSourceAddress AssetSource { get; private set; }

    public XmlSourceType XmlSource { get; private set; }

    public string AssetCustomSourceAddress { get; private set; }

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
    public Coroutine LoadCollectionAsyncFromXml<T>(string collectionName, Action<T> callback) where T : IXMLCollection
    {
        return StartCoroutine(LoadCollection(collectionName, callback));
    }

    private IEnumerator LoadCollection<T>(string collectionName, Action<T> callback) where T : IXMLCollection
    {
        yield return new WaitUntil(IsReady);
        TextAsset xml = Resources.Load<TextAsset>("Xml/" + collectionName);
        T collection = default(T);
        if (xml == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Collection not found: " + collectionName, LogPriority.Critical, "AssetBundleManager", "LoadCollectionAsyncFromXml");
        }
        else
        {
            using (var reader = new StringReader(xml.text))
            {
                collection = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
            collection.PostRead();
        }
        if (callback != null)
        {
            callback(collection);
        }
    }
}
