using System.Xml.Serialization;
using com.calnero.managers.rewardManager;

/// <summary>
/// One of the rewards a mystery chest can give. A Required reward is collected towards the chest's big reward and is
/// given once; a Unique one is given once too; any other can be drawn again. Weight is its chance against the other
/// rewards still to be drawn.
/// </summary>
public class MysteryChestReward
{
    [XmlAttribute]
    public int RewardId;
    [XmlAttribute]
    public int Weight = 1;
    [XmlAttribute]
    public bool Required;
    [XmlAttribute]
    public bool Unique;
    public RewardData RewardData = new RewardData();

    public bool IsGivenOnce()
    {
        return Required || Unique;
    }
}
