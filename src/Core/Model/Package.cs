using System.Collections.Generic;
using System.Xml.Serialization;

namespace Core.Model
{
    /// <summary>
    /// A package sold in the store for real money: its store ProductId, the Price the store shows, its Type (what the
    /// player is given: coins or gems) and the items, each an amount of that currency.
    /// </summary>
    public class Package
    {
        [XmlAttribute]
        public string Id;
        [XmlAttribute]
        public string ProductId;
        [XmlAttribute]
        public string Price;
        [XmlAttribute]
        public PaymentPackageType Type;
        [XmlArrayItem("Item")]
        public List<PackageItem> items = new List<PackageItem>();
    }

    public class PackageItem
    {
        [XmlAttribute]
        public int amount;
    }

    [XmlRoot("PackageCollection")]
    public class PackageCollection
    {
        [XmlElement("Package")]
        public List<Package> Packages = new List<Package>();
    }
}
