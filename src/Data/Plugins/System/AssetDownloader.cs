/*
 * Holds asset download metadata read from XML or JSON: single asset downloaders with a name index,
 * and package downloaders gated by a level requirement. PostRead must build the index before
 * lookups or clearing. Package completion is stored in PlayerPrefs per name, so a package stays
 * pending until its current version is recorded.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("AssetDownloaderCollection")]
public class AssetDownloaderCollection : IXMLCollection
{
    [XmlArray("AssetPackageDownloaders")]
    [XmlArrayItem("AssetPackageDownloader")]
    [JsonProperty("apdl")]
    public List<AssetPackageDownloader> AssetPackageDownloaderList = new List<AssetPackageDownloader>();
    [XmlArray("AssetDownloaders")]
    [XmlArrayItem("AssetDownloader")]
    [JsonProperty("adl")]
    public List<AssetDownloader> AssetDownloaderList = new List<AssetDownloader>();

    /// <summary>
    /// Not serialized and null until PostRead runs, so name lookups and ClearAssetDownloaderList
    /// depend on PostRead having been called.
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    Dictionary<string, AssetDownloader> downloaderDict;

    public AssetDownloaderCollection()
    {
    }

	public void PostRead()
	{
        // Keys compare ordinally and are stored as each Name reads; on a duplicate the first entry
        // is kept and the later one only logged.
        downloaderDict = new Dictionary<string, AssetDownloader>(StringComparer.Ordinal);
		foreach (var a in this.AssetDownloaderList)
		{
			if (this.downloaderDict.ContainsKey(a.Name))
			{
				UnityEngine.Debug.LogError("AssetDownloader --> Same Key -->" + a.Name);
			}
			else
			{
                this.downloaderDict.Add(a.Name, a);
			}
		}
	}

    public void ClearAssetDownloaderList()
    {
        this.AssetDownloaderList.Clear();
        this.downloaderDict.Clear();
    }

    public AssetPackageDownloader GetAssetPackageDownloader(string name)
    {
        return this.AssetPackageDownloaderList.Find(x => x.Name == name);
    }

    public AssetDownloader GetAssetDownloaderWithName(string name)
    {
        AssetDownloader data = null;
        if (!string.IsNullOrEmpty(name))
            downloaderDict.TryGetValue(name.ToLowerInvariant(), out data);
        return data;
    }

    public bool DoesAssetDownloaderExists(string name)
    {
        return string.IsNullOrEmpty(name) ? false : downloaderDict.ContainsKey(name.ToLowerInvariant());
    }

    public int GetNextPackageDownloadLevel(int level)
    {
        // Result is the smallest requirement strictly above level, or Int32.MaxValue if none is
        // higher; e.g. requirements 3, 5 and 10 with level 5 give 10.
        var lv = Int32.MaxValue;
        for (var i = 0; i < this.AssetPackageDownloaderList.Count; i++)
        {
            if (this.AssetPackageDownloaderList[i].LevelRequirement < lv && this.AssetPackageDownloaderList[i].LevelRequirement > level)
            {
                lv = this.AssetPackageDownloaderList[i].LevelRequirement;
            }
        }
        return lv;
    }
}

public class AssetInfo : AssetVersionInfo
{
    [JsonProperty("lq")]
    public int LevelRequirement { get; set; }

    public AssetInfo()
    {
    }

    public virtual bool CheckPrerequisiteEvents(int level)
    {
        return LevelRequirement <= level;
    }
}
public class AssetPackageDownloader : AssetInfo
{
    [JsonProperty("pc")]
    public List<AssetVersionInfo> PackageContents { get; set; }

    public AssetPackageDownloader()
    {
        PackageContents = new List<AssetVersionInfo>();
        
    }
    public void MarkAsDownloaded()
    {
        // Saves at once the value that CheckPrerequisiteEvents compares against.
        UnityEngine.PlayerPrefs.SetInt("AssetBundleEvent_" + Name, Version);
        UnityEngine.PlayerPrefs.Save();
    }

    public override bool CheckPrerequisiteEvents(int level)
    {
        // A marked package becomes eligible again once its Version changes.
        return base.CheckPrerequisiteEvents(level) && UnityEngine.PlayerPrefs.GetInt("AssetBundleEvent_" + Name) != Version;
    }

    public AssetVersionInfo GetAssetInfo(string bundleName)
    {
        return PackageContents.Find(c => c.Name == bundleName);
    }
}
public class AssetVersionInfo : IEquatable<AssetVersionInfo>
{
    [JsonProperty("n")]
    public string Name { get; set; }
    [JsonProperty("v")]
    public int Version { get; set; }
    [JsonProperty("vr")]
    public string Variant { get; set; }
    [JsonProperty("fs")]
    public int FileSize { get; set; }

    public AssetVersionInfo()
    {
    }

    /// <summary>
    /// FileSize takes no part in equality; a null other gives false.
    /// </summary>
    public bool Equals(AssetVersionInfo other)
    {
        return other != null 
            && this.Name.Equals(other.Name) 
            && this.Version.Equals(other.Version) 
            && this.Variant.Equals(other.Variant);
    }
}
