using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Where a farm entity stands, as the farm XML gives it: position, rotation (Euler angles) and scale.
/// </summary>
public class TransformXml
{
    [XmlElement("Position")]
    public Vector3 position = Vector3.zero;

    [XmlElement("Rotation")]
    public Vector3 rotation = Vector3.zero;

    [XmlElement("Scale")]
    public Vector3 scale = Vector3.one;
}
