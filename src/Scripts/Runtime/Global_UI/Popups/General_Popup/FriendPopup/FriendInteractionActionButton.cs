/*
 * One button in a friend interaction list that shows an Interaction's icon and name and passes
 * clicks to the FriendInteractionUI above it. Because it is poolable, it releases its icon atlas
 * both when returned to the pool and when destroyed.
 */
using FluxCore;
using FluxCore.Adaptors;
using UnityEngine;

public class FriendInteractionActionButton : ConditionalButtonUI, IPoolable
{
    public UISprite actionIcon;

    public LocalizedLabelUI nameLabel;

    public Interaction interaction;

    public void ButtonClicked()
    {
        GetComponentInParent<FriendInteractionUI>().InteractionButtonClicked(interaction);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(actionIcon);
    }

    public void PrepareForPool()
    {
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(actionIcon);
    }

    public void ResetInformation()
    {
        // The relation type is turned into a state index by subtracting one, so a relation value
        // of 1 selects state 0.
        ChangeState((int)interaction.RelationType - 1);

        if (actionIcon != null)
            ManagerBase<AtlasManager>.Instance.SetSprite(actionIcon, interaction.Thumbnail, null);

        if (nameLabel != null)
            nameLabel.SetLocalizationTextKey(interaction.Name);
    }
}
