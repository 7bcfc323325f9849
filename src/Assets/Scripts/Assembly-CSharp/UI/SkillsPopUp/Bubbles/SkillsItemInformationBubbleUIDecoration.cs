/*
 * Creates a decoration information bubble as a child of the given pop-up item, then mirrors it if
 * it sits on the left half of the view. It has no lifespan, so it stays until another bubble opens
 * or it is disabled.
 */
using Evlevo.MiniGames;
using UnityEngine;

public class SkillsItemInformationBubbleUIDecoration : SkillsItemInformationBubbleUIBase
{
	public static SkillsItemInformationBubbleUIDecoration Create(SkillsPopUpItemDecoration skillsPopUpItemDecoration)
	{
		SkillsItemInformationBubbleUIDecoration skillsItemInformationBubbleUIDecoration = Create(PrefabType.DecorationItem, skillsPopUpItemDecoration.gameObject) as SkillsItemInformationBubbleUIDecoration;
		skillsItemInformationBubbleUIDecoration.DecideOrientation();
		return skillsItemInformationBubbleUIDecoration;
	}
}
