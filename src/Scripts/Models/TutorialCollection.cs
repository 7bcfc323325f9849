/*
 * Deserialized XML list of tutorials that PostRead indexes by TutorialType for lookup.
 */
using com.calnero.xml;
using System.Collections.Generic;
using System.Xml.Serialization;

public class TutorialCollection : IXMLCollection
{
    [XmlIgnore]
    public Dictionary<TutorialType, Tutorial> TutorialDic = new Dictionary<TutorialType, Tutorial>();

    [XmlArray("Tutorials")]
    [XmlArrayItem("Tutorial")]
    public List<Tutorial> TutorialList = new List<Tutorial>();

    public TutorialCollection()
    {
    }

    public void PostRead()
    {
        foreach (Tutorial tut in TutorialList)
        {
            // Dictionary.Add throws on a repeated key, so two entries with the same Tname make
            // PostRead fail.
            TutorialDic.Add(tut.Tname, tut);
        }
    }
}
