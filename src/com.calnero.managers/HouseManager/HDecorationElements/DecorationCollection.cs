/*
 * Loads decoration definitions and repair drops from XML. PostRead indexes the decorations by item
 * id and by name, and the two getters return null for unknown keys or before PostRead runs.
 * GetSkillRequiredDecorations and PrintAll scan the list directly.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using FluxCore;

[XmlRoot("DecorationCollection")]
public class DecorationCollection : IXMLCollection
{
	#region Fields

	[JsonIgnore, XmlIgnore]
	private readonly Dictionary<int, Decoration> DecorationDictById = new Dictionary<int, Decoration>();

	[JsonIgnore, XmlIgnore]
	private readonly Dictionary<string, Decoration> DecorationDictByName = new Dictionary<string, Decoration>();

	[XmlElement("Decoration")]
	public List<Decoration> DecorationList = new List<Decoration>();

	[XmlElement("RepairDrop")]
	public List<Drop> RepairDropList = new List<Drop>();

	#endregion


	#region Public Methods

	public Decoration GetDecorationDetailsById(int decorationId)
	{
		return (this.DecorationDictById.ContainsKey(decorationId) ? this.DecorationDictById[decorationId] : null);
	}

	public Decoration GetDecorationDetailsByName(string decorationName)
	{
		return (this.DecorationDictByName.ContainsKey(decorationName) ? this.DecorationDictByName[decorationName] : null);
	}

	public List<Decoration> GetSkillRequiredDecorations(Skill aSkill)
	{
		return this.DecorationList.FindAll(aDecoration => aDecoration.ItemInfo.HasRequiredSkill(aSkill));
	}

	public void PostRead()
	{
		foreach (Decoration decoration in this.DecorationList)
		{
			try
			{
				// Id is added before name, so if only the name repeats, the id entry stays and the
				// name still maps to the earlier decoration; a repeated id skips both.
				this.DecorationDictById.Add(decoration.ItemInfo.Id, decoration);
				this.DecorationDictByName.Add(decoration.ItemInfo.Name, decoration);
			}
			catch (Exception)
			{
				// Each collision is logged with the item's name, and the loop goes on.
				SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[]
				{
					"Same Key :", 
					decoration.ItemInfo.Name
				}), LogPriority.Critical, "DecorationCollection", "PostRead");
			}
		}
	}

	public void PrintAll()
	{
		int decorationCount = this.DecorationList.Count;
		// Debug output: the total count, then one line per decoration with its id and name.
		UnityEngine.Debug.Log("Total DecorationCount -->" + decorationCount);
		for (int i = 0; i < decorationCount; i++)
		{
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				"DecorationId -->",
				this.DecorationList[i].ItemInfo.Id,
				"DecorationName -->",
				this.DecorationList[i].ItemInfo.Name
			}));
		}
	}

	#endregion
}
