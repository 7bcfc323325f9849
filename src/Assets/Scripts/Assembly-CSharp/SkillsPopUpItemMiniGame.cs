/*
 * A skills pop-up row for one mini-game of a skill. SetMiniGameMeta stores the game description
 * and the active skill, points the button at the game, and sets an NPC-type requirement carrying
 * the skill id. It must run before ResetInformation and SetThumbnail, because both read the stored
 * game. The row is never locked; a click logs an action for known games and opens an information
 * bubble.
 */
using FluxCore;
using Evlevo.MiniGames;
using UnityEngine;

public class SkillsPopUpItemMiniGame : SkillsPopUpItemBase
{
	[SerializeField]
	private MiniGameButton _miniGameButton;

	public ActiveSkill ActiveSkill { get; private set; }

	public MiniGameMeta MiniGameMeta { get; private set; }

	public override string RequirementTranslationKey => "MINIGAME";

	public override string[] RequirementTranslationReplacementDict => null;

	public void SetMiniGameMeta(MiniGameMeta miniGameMeta, ActiveSkill activeSkill)
	{
		MiniGameMeta = miniGameMeta;
		ActiveSkill = activeSkill;
		// When no button was serialized, a child object with a plain button and a mini-game button
		// is created so the game can still be assigned.
		if (_miniGameButton == null)
			_miniGameButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>().gameObject.AddComponent<MiniGameButton>();
		_miniGameButton.game = miniGameMeta.selfName;
		SetRequirement(new com.calnero.requirements.Requirement(RequirementType.NPC, activeSkill.Id, 0));
	}

	public override void ResetInformation()
	{
		base.ResetInformation();
		if (itemNameLabel != null)
			itemNameLabel.SetLocalizationTextKey(MinigameExtensions.GetKey(MiniGameMeta.selfName));
	}

	public override void PrepareForPool()
	{
		base.PrepareForPool();
		if (ManagerBase<AtlasManager>.IsManagerActive())
		{
			ManagerBase<AtlasManager>.Instance.ReleaseAtlas(thumbnail);
		}
	}

	public override bool IsLocked()
	{
		return false;
	}

	public override void OnLockedStateClick()
	{
		Debug.LogError("Clicked on locked state");
	}

	public override void OnUnlockedStateClick()
	{
		if (MiniGameMeta == null)
		{
			return;
		}
		switch (MiniGameMeta.selfName)
		{
		// Games not listed log nothing but still open the bubble below.
		case Minigame.FruitCutter:
			SingletonComponent<LogManager>.Instance.logAction(2303020);
			break;
		case Minigame.BasketBall:
			SingletonComponent<LogManager>.Instance.logAction(2303010);
			break;
		case Minigame.PianoTile:
			SingletonComponent<LogManager>.Instance.logAction(2303030);
			break;
		}
		SkillsItemInformationBubbleUIMiniGame obj = SkillsItemInformationBubbleUIMiniGame.Create(this);
		obj.transform.localPosition = Vector3.zero;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		PrepareForPool();
	}

	protected override void SetThumbnail()
	{
		if (thumbnail == null)
			return;
		// The callback makes the thumbnail pixel-perfect once the sprite is set, so it takes the
		// preview's native size.
		ManagerBase<AtlasManager>.Instance.SetSprite(thumbnail, MinigameExtensions.GetSkillPreview(MiniGameMeta.selfName), delegate
		{
			thumbnail.MakePixelPerfect();
		});
	}
}
