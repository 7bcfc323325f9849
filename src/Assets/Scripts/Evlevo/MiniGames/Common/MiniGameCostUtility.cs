/*
 * Describes the cost of one play: an energy amount plus need parameters, which XML holds as
 * NeedParameters/NeedParameter elements.
 */
using com.calnero.xml;
using System.Collections.Generic;
using System.Xml.Serialization;

public class PlayCost
{
    public int EnergyCost;
    [XmlArray("NeedParameters")]
    [XmlArrayItem("NeedParameter")]
    public List<NeedParameter> NeedParameters = new List<NeedParameter>();
}
