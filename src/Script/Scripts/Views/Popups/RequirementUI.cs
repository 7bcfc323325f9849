/*
 * Shows a requirement as a prerequisite, met when the requirement checks true. It also listens to
 * ScoreManager, so a score change makes Refresh check it again and tell the holding screen if it
 * became met or unmet.
 */
using com.calnero.requirements;
using com.calnero.xml;

/// <summary>
/// A requirement in a list of prerequisites (TranslationPrefix + its type, with [[RequirementValue]]); besides the
/// balance it checks again when the player's scores change.
/// </summary>
public class RequirementUI : PrerequisiteUI, IScoreSubscriber
{
    public Requirement requirement;

    protected override bool HasPrerequisite
    {
        get { return requirement != null; }
    }

    protected override bool IsMet
    {
        get { return requirement != null && requirement.CheckRequirement(); }
    }

    /// <summary>
    /// Refresh reads this only after HasPrerequisite is true, so requirement is not null here.
    /// </summary>
    protected override string Kind
    {
        get { return requirement.Type.ToString(); }
    }

    protected override string ValueName
    {
        get { return "RequirementValue"; }
    }

    protected override int Value
    {
        get { return requirement.Value; }
    }

    protected override SpritePath Thumbnail
    {
        get { return requirement.GetThumbnail(); }
    }

    public void ScoreRefreshed(ScoreBase score)
    {
        Refresh();
    }

    public override void Subscribe()
    {
        ManagerBase<ScoreManager>.Instance.AddDelegate(this);
        base.Subscribe();
    }

    public override void CancelSubscription()
    {
        // ScoreManager is skipped once it is no longer active; the base then drops the inventory
        // subscription with its own check.
        if (ManagerBase<ScoreManager>.IsManagerActive())
        {
            ManagerBase<ScoreManager>.Instance.RemoveDelegate(this);
        }
        base.CancelSubscription();
    }
}
