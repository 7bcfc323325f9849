using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace com.calnero.xml
{
    /// <summary>
    /// Writes game data as XML (with XmlSerializer) under the persistent data folder, e.g. an NPC made with the cheats.
    /// </summary>
    public static class XmlSupport
    {
        // Writes data to persistentDataPath/path.xml and returns the file written.
        public static string Save(string path, object data)
        {
            string file = Path.Combine(Application.persistentDataPath, path + ".xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var writer = new StreamWriter(file))
            {
                new XmlSerializer(data.GetType()).Serialize(writer, data);
            }
            FluxCore.SingletonComponent<LogManager>.Instance.log("Saved " + file, FluxCore.LogPriority.Low, "XmlSupport", "Save");
            return file;
        }
    }
}
