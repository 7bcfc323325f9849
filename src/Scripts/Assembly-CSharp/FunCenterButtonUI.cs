/*
 * Button for one minigame in the fun center popup. On Start it fills its title, skill name, skill
 * icon and preview sprite from the minigame it is set to, points the attached MiniGameButton at
 * that minigame and enables itself. OnDestroy releases the preview atlas again.
 */
using Evlevo.MiniGames;
using UnityEngine;

public class FunCenterButtonUI : BaseUI
{
  public enum Status
  {
    Locked,
    Unlocked,
  }

  private UIButton selfButton;

  public ConditionalButtonUI ConditionalDescriptions;

  public LocalizedLabelUI SkillDescription;

  public LocalizedLabelUI TitleLabel;

  public Minigame RelatedMinigame;

  public UISprite PreviewSprite;

  public UISprite SkillIcon;

  private void ChangeState(Status status)
  {
    // Locked disables the button; the enum value cast to int picks the conditional description
    // state, so Locked is 0 and Unlocked is 1.
    this.selfButton.isEnabled = status == Status.Unlocked;
    this.ConditionalDescriptions.ChangeState((int) status);
  }

    private void Start()
    {
        this.Init();
        this.TitleLabel.SetLocalizationTextKey("ui.popup.funcenter.title." + this.RelatedMinigame.ToString().ToLowerInvariant());
        this.SkillDescription.SetReplacementList("SkillName", ManagerBase<SkillManager>.Instance.GetLocalizedSkillName(ManagerBase<MiniGameManager>.Instance.Metas[this.RelatedMinigame].skillType));
        this.SkillIcon.gameObject.AddComponent<SkillIconSprite>().skillType = ManagerBase<MiniGameManager>.Instance.Metas[this.RelatedMinigame].skillType;
        ManagerBase<AtlasManager>.Instance.SetSprite(this.PreviewSprite, this.RelatedMinigame.GetPreview());
        // ChangeState reads selfButton, so it must be assigned before the call below.
        this.selfButton = this.GetComponent<UIButton>();
        this.GetComponent<MiniGameButton>().game = this.RelatedMinigame;
        this.ChangeState(Status.Unlocked);
    }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    ManagerBase<AtlasManager>.Instance.ReleaseAtlas(this.PreviewSprite);
  }
}
