using System.Collections.Generic;
using UnityEngine;

public static class SkillsPopUpItemFactory
{
	private static readonly Dictionary<string, GameObject> CachedTemplates = new Dictionary<string, GameObject>();

	public static SkillsPopUpItemDecoration GetDecorationItemTemplate(GameObject parent)
	{
		if (!CachedTemplates.TryGetValue("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemDecoration", out var value))
		{
			value = Resources.Load<GameObject>("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemDecoration");
			CachedTemplates.Add("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemDecoration", value);
		}
		GameObject gameObject = value != null ? ObjectPool.SpawnUi(value, parent) : parent.AddChild("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemDecoration");
		return NGUITools.AddMissingComponent<SkillsPopUpItemDecoration>(gameObject);
	}

	public static SkillsPopUpItemMiniGame GetMinigameItemTemplate(GameObject parent)
	{
		if (!CachedTemplates.TryGetValue("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemMiniGame", out var value))
		{
			value = Resources.Load<GameObject>("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemMiniGame");
			CachedTemplates.Add("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemMiniGame", value);
		}
		GameObject gameObject = value != null ? ObjectPool.SpawnUi(value, parent) : parent.AddChild("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemMiniGame");
		return NGUITools.AddMissingComponent<SkillsPopUpItemMiniGame>(gameObject);
	}
}
