using System.Xml.Serialization;

/// <summary>
/// The effect of an action on one need: Impact is added to the need with the given Id (negative lowers it).
/// </summary>
public class NeedParameter
{
    public int Id;

    public int Impact;

    [XmlIgnore]
    public ActiveNeed ActiveNeed
    {
        get { return ManagerBase<NeedManager>.Instance.GetNeedDetails(Id); }
    }
}
