/*
 * Describes one wheel-of-fortune reward entry, filled in by XML serialization, that pairs reward
 * data with a weight for each spin type and a sort order. Its sprite and atlas names come from the
 * reward's sprite path. Its weights are built from the probability list the first time they are
 * read, and then kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;
using Newtonsoft.Json;
using MiniGames;
using MiniGames.WheelOfFortune;
using com.calnero.managers.rewardManager;

public class SpinReward : ISpinReward, IComparable<SpinReward>, IWeightedReward<SpinType>
{
	[XmlArrayItemAttribute("Probability")]
	[XmlArrayAttribute("Probabilities")]
	public List<SpinProbability> _probabilities;
	[XmlElementAttribute("Reward")]
	public RewardData _reward;

	Dictionary<SpinType, int> _weights;

	public SpinReward() {}

	[XmlIgnoreAttribute]
	[JsonIgnore]
	public string atlasName { get
		{
			return _reward.GetSpritePath().AtlasName;
		}
	}

	[XmlElementAttribute("Order")]
	public int Order { get; set; }

	[XmlIgnoreAttribute]
	[JsonIgnore]
	public object reward {
		get
		{
			return _reward;
		}
	}

	[JsonIgnore]
	[XmlIgnoreAttribute]
	public string spriteName { get
		{
			return _reward.GetSpritePath().SpriteName;
		}
	}

	[XmlIgnoreAttribute]
	[JsonIgnore]
	public Dictionary<SpinType, int> weights { get
		{
			if (_weights == null)
			{
				// ToDictionary throws if two probabilities share a Type. Once the dictionary is
				// built, later edits to _probabilities no longer change it.
				_weights = _probabilities.ToDictionary(d => d.Type, d => d.Value);
			}
			return _weights;
		}
	}

	#region IComparable implementation

	public int CompareTo (SpinReward other)
	{
		// Sorts in ascending Order, so an entry with Order 1 comes before one with Order 3.
		return Order.CompareTo(other.Order);
	}

	#endregion
}
