/*
 * Holds settings read from XML as a list of string key/value Setting elements, plus two caches of
 * int and float values with ordinal keys that XML serialization skips.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using FluxCore;

[XmlRoot("SettingCollection")]
public class SettingCollection
{
    [XmlElement("Setting")]
    public List<Setting> SettingList = new List<Setting>();

    [XmlIgnore]
    public Dictionary<string, int> CachedIntDictionary = new Dictionary<string, int>(StringComparer.Ordinal);

    [XmlIgnore]
    public Dictionary<string, float> CachedFloatDictionary = new Dictionary<string, float>(StringComparer.Ordinal);    
}

public class Setting : com.calnero.xml.KeyValue<string, string>
{
}
