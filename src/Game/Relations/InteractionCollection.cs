using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The interactions with visited friends (Xml/Interactions.xml).
/// </summary>
[XmlRoot("InteractionCollection")]
public class InteractionCollection
{
    [XmlArray("Interactions"), XmlArrayItem("Interaction")]
    public List<Interaction> Interactions = new List<Interaction>();
}
