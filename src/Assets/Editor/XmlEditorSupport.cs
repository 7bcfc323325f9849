using System.IO;
using System.Xml.Serialization;
using FluxCore;
using UnityEngine;

/// <summary>
/// Reads and writes the data of the editor's external utilities (e.g. the compression tables) as XML files in the
/// ExternalUtil folder beside the project, in a subfolder per platform and quality when one is forced.
/// </summary>
public static class XmlEditorSupport
{
    // Reads ExternalUtil/path.xml; a table never written reads as new.
    public static T LoadFromExternalUtil<T>(string path) where T : new()
    {
        string file = GetExternalUtilFile(path, null, null);
        if (!File.Exists(file))
        {
            return new T();
        }
        using (var reader = new StreamReader(file))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }

    public static void SaveToExternalUtil(string path, object data, string forcePlatform, string quality)
    {
        string file = GetExternalUtilFile(path, forcePlatform, quality);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using (var writer = new StreamWriter(file))
        {
            new XmlSerializer(data.GetType()).Serialize(writer, data);
        }
        SingletonComponent<LogManager>.Instance.log("Saved " + file, LogPriority.Low, "XmlEditorSupport", "SaveToExternalUtil");
    }

    private static string GetExternalUtilFile(string path, string forcePlatform, string quality)
    {
        string folder = Path.Combine(Application.persistentDataPath, "ExternalUtil");
        if (!string.IsNullOrEmpty(forcePlatform))
        {
            folder = Path.Combine(folder, forcePlatform);
        }
        if (!string.IsNullOrEmpty(quality))
        {
            folder = Path.Combine(folder, quality);
        }
        return Path.Combine(folder, path + ".xml");
    }
}
