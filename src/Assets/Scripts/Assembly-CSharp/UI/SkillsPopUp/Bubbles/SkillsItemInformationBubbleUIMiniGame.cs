/*
 * Creates a mini-game information bubble under the given pop-up item. It points the bubble's
 * button at that mini-game, fills the text with the mini-game's name key, and gives the bubble a
 * 5-second lifespan.
 */
using Evlevo.MiniGames;

public class SkillsItemInformationBubbleUIMiniGame : SkillsItemInformationBubbleUIBase
{
	public static SkillsItemInformationBubbleUIMiniGame Create(SkillsPopUpItemMiniGame skillsPopUpItemMiniGame)
	{
		SkillsItemInformationBubbleUIMiniGame skillsItemInformationBubbleUIMiniGame = Create(PrefabType.MiniGame, skillsPopUpItemMiniGame.gameObject) as SkillsItemInformationBubbleUIMiniGame;
		skillsItemInformationBubbleUIMiniGame.DecideOrientation();
		// The first UIButton in the bubble gets a MiniGameButton whose game is the mini-game's
		// selfName.
		NGUITools.AddMissingComponent<MiniGameButton>(skillsItemInformationBubbleUIMiniGame.GetComponentInChildren<UIButton>().gameObject).game = skillsPopUpItemMiniGame.MiniGameMeta.selfName;
		if (skillsItemInformationBubbleUIMiniGame.informationLabel != null)
			skillsItemInformationBubbleUIMiniGame.LocalizedLabelUI.SetLocalizationTextKey("popup.skills.item.minigame.bubble", "minigamename", skillsPopUpItemMiniGame.MiniGameMeta.selfName.GetKey());
		skillsItemInformationBubbleUIMiniGame.LifeSpanLeft = 5f;
		return skillsItemInformationBubbleUIMiniGame;
	}
}
