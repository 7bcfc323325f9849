/*
 * Describes a decoration item loaded from XML: its actions, durability, DIY requirements, home
 * value, flags and type. Only the first action parameter is read, and need checks look at its
 * needs with positive impact, and only for an interactive decoration. Skill links are not stored
 * here; they are looked up from the skill manager by the item id.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Newtonsoft.Json;

public class Decoration : ItemBase
{
	#region Fields

	[XmlArray("ActionParameters"), XmlArrayItem("ActionParameter")]
	public List<ActionParameter> ActionList = new List<ActionParameter>();
	public int Durability;
	[XmlArray("DoItYourselfRequirementCollectibleItemIds"), XmlArrayItem("CollectibleItemIdWithQuantity")]
	public List<ItemIdWithQuantity> DoItYourselfRequirementCollectibleItemIds = new List<ItemIdWithQuantity>();
	public int HomeValue = 0;
	public bool IsAttachable;
	public bool IsContainer;
	public bool IsGiftable;
	public bool IsInteractive;
	[XmlElement("Type")]
	public DecorationType Type;
	#endregion


	#region Properties

	[XmlIgnore, JsonIgnore]
	public bool IsDoItYourselfItem
	{
		get
		{
			// Any DIY requirement entry, even just one, makes this a do-it-yourself item.
			return DoItYourselfRequirementCollectibleItemIds.Count > 0;
		}
	}

	#endregion

	
	#region Public Methods

	public ActionParameter GetActionParameter()
	{
		if ((ActionList != null) && (ActionList.Count > 0))
		{
			return ActionList[0];
		}
		return null;
	}

	public List<NeedParameter> GetRelatedNeeds()
	{
		List<NeedParameter> list = new List<NeedParameter>();
		if (IsInteractive && ActionList.Count > 0)
		{
			// Needs with impact 0 or below are dropped; a non-interactive decoration gets an empty
			// list, never null.
			list = ActionList[0].NeedParameters.FindAll(n => n.Impact > 0);
		}
		return list;
	}

	public ActiveSkill GetRelatedSkill()
	{
		SkillItem skillItem = GetSkillItem();
		return skillItem == null ? null : ManagerBase<SkillManager>.Instance.GetSkillDetails(skillItem.SkillType);
	}

	public SkillItem GetSkillItem() {
		return ManagerBase<SkillManager>.Instance.GetSkillItemByDecorationId(ItemInfo.Id);
	}

	public bool IsRelatedWithNeed(int needId)
	{
		bool isRelated = false;
		if (IsInteractive && ActionList.Count > 0)
		{
			isRelated = GetActionParameter().NeedParameters.Find(n => n.Id == needId && n.Impact > 0) != null;
		}
		return isRelated;
	}

	public bool IsRelatedWithNeed(string needName)
	{
		// Resolves the name to an id through the need manager, then applies the same id check.
		return IsRelatedWithNeed(ManagerBase<NeedManager>.Instance.GetNeedDetails(needName).Id);
	}

	public bool IsSkillItem()
	{
		return IsInteractive && ManagerBase<SkillManager>.Instance.IsSkillItem(ItemInfo.Id);
	}

	#endregion
}
