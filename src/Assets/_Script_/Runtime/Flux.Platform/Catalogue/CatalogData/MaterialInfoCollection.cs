/*
 * Holds catalogue materials deserialized from XML and, once PostRead runs, indexes them by id and
 * by name. Both lookups return null until PostRead has filled the dictionaries, and neither
 * dictionary is written to XML or JSON.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using FluxCore;
using Newtonsoft.Json;

[XmlRoot("MaterialInfoCollection")]
public class MaterialInfoCollection : IXMLCollection
{
    [XmlElement("MaterialInfo")]
    public System.Collections.Generic.List<MaterialInfo> MaterialList = new System.Collections.Generic.List<MaterialInfo>();

    [XmlIgnore]
    [JsonIgnore]
    readonly Dictionary<int, MaterialInfo> MaterialDictById = new Dictionary<int, MaterialInfo>();

    [XmlIgnore]
    [JsonIgnore]
    readonly Dictionary<string, MaterialInfo> MaterialDictByName = new Dictionary<string, MaterialInfo>();

    public MaterialInfoCollection()
    {
    
    }

    public MaterialInfo GetMaterialInfo(string matName)
    {
        if (MaterialDictByName.ContainsKey(matName))
            return MaterialDictByName[matName];
        else
            return null;
    }

    public MaterialInfo GetMaterialInfo(int matId)
    {
        if (MaterialDictById.ContainsKey(matId))
            return MaterialDictById[matId];
        else
            return null;
    }

    /// <summary>
    /// Must run once after deserialization; a second call makes every Add fail and logs each
    /// material as a duplicate.
    /// </summary>
    public void PostRead()
    {
        foreach (MaterialInfo matInfo in MaterialList)
        {
            // A repeated id throws before the name is added, so that material is left out of both
            // maps; a repeated name with a new id leaves it findable by id only. A null name also
            // throws here.
            try
            {
                MaterialDictById.Add(matInfo.Id, matInfo);
                MaterialDictByName.Add(matInfo.Name, matInfo);
            }
            catch (Exception)
            {
                SingletonComponent<LogManager>.Instance.logError("Same Key --> " + matInfo.Name, LogPriority.Blocker);
            }
        }
    }
}
