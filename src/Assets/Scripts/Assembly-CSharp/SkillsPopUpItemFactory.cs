/*
 * Spawns skill pop-up rows from two prefab paths. Each loaded template is cached in a static
 * dictionary keyed by path, so Resources.Load runs once per path for the life of the app. A row
 * comes from the object pool when the template loaded, and is otherwise added as a child by path.
 * The row component is then attached if the object lacks it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SkillsPopUpItemFactory
{
	private static readonly Dictionary<string, GameObject> CachedTemplates = new Dictionary<string, GameObject>();

	public static SkillsPopUpItemDecoration GetDecorationItemTemplate(GameObject parent)
	{
		// A null load result is cached as well, so later calls go straight to the path fallback
		// without trying the load again.
		if (!CachedTemplates.TryGetValue("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemDecoration", out var template))
		{
			template = Resources.Load<GameObject>("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemDecoration");
			CachedTemplates.Add("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemDecoration", template);
		}
		GameObject item = template != null ? ObjectPool.SpawnUi(template, parent) : parent.AddChild("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemDecoration");
		return NGUITools.AddMissingComponent<SkillsPopUpItemDecoration>(item);
	}

	public static SkillsPopUpItemMiniGame GetMinigameItemTemplate(GameObject parent)
	{
		if (!CachedTemplates.TryGetValue("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemMiniGame", out var template))
		{
			template = Resources.Load<GameObject>("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemMiniGame");
			CachedTemplates.Add("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemMiniGame", template);
		}
		GameObject item = template != null ? ObjectPool.SpawnUi(template, parent) : parent.AddChild("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemMiniGame");
		return NGUITools.AddMissingComponent<SkillsPopUpItemMiniGame>(item);
	}
}
