/*
 * A wheel color string with an Order; CompareTo sorts by Order ascending, so orders 3, 1, 2 become
 * 1, 2, 3.
 */
using System;
using System.Linq;
using MiniGames.WheelOfFortune;
using System.Xml.Serialization;

public class SpinPartColor : IPartColor, System.IComparable<SpinPartColor>
{
    #region Properties
    [XmlElement("Color")]
    public string color { get; set; }
    [XmlElement("Order")]
    public int Order { get; set; }
    #endregion

    #region Compare
    public int CompareTo(SpinPartColor other)
    {
        return Order.CompareTo(other.Order);
    }
    #endregion
}
