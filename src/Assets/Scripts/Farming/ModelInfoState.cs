using System.Xml.Serialization;

/// <summary>
/// The model a farm entity shows from a state on (a seed's growth stage, a tree's fruiting); the farm entity orders
/// them by state.
/// </summary>
public class ModelInfoState
{
    [XmlElement("State")]
    public int state;

    [XmlElement("ModelInfo")]
    public ModelInfo modelInfo = new ModelInfo();
}
