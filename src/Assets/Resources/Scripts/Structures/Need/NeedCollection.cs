using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// The Needs collection: every need, and the need value limits that split a need's value into states
/// (first the critical limit, then the normal one: above the last limit a need is happy).
/// </summary>
[XmlRoot("NeedCollection")]
public class NeedCollection
{
    [XmlArray("Needs"), XmlArrayItem("Need")]
    public List<Need> NeedList = new List<Need>();

    [XmlElement("NeedCapacity")]
    public NeedCapacity Capacity = new NeedCapacity();

    public NeedCapacity GetCurrentNeedCapacity()
    {
        return Capacity;
    }

    /// <summary>
    /// The largest capacity among the needs: what a reward given in percent of a need is a percentage of.
    /// </summary>
    public int GetCurrentMaxNeedCapacity()
    {
        return NeedList.Count == 0 ? 0 : NeedList.Max(n => n.Capacity);
    }

    public class NeedCapacity
    {
        [XmlArray("StateLimits"), XmlArrayItem("Limit")]
        public List<int> StateLimits = new List<int>();

        /// <summary>
        /// The state limits in increasing order, each with its index: a value above the limit at index i is in state i + 2.
        /// </summary>
        [XmlIgnore]
        public List<StateLimitWithIndex> SortedStateLimitWithIndexList
        {
            get
            {
                return StateLimits.OrderBy(l => l).Select((l, i) => new StateLimitWithIndex(i, l)).ToList();
            }
        }
    }

    public class StateLimitWithIndex
    {
        public int index;

        public int stateLimit;

        public StateLimitWithIndex(int index, int stateLimit)
        {
            this.index = index;
            this.stateLimit = stateLimit;
        }
    }
}
