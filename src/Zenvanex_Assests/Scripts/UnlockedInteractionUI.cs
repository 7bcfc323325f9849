using UnityEngine;

/// <summary>
/// An interaction a relation level unlocks, as the level-up pop-up lists it beside the level's rewards: its
/// thumbnail and name, and the divider RewardUI also shows.
/// </summary>
public class UnlockedInteractionUI : MonoBehaviour
{
    public UISprite interactionIcon;
    public LocalizedLabelUI nameLabel;
    public UISprite divider;

    public void SetInteraction(Interaction interaction, bool activateDivider)
    {
        ManagerBase<AtlasManager>.Instance.SetSprite(interactionIcon, interaction.Thumbnail);
        nameLabel.SetLocalizationTextKey(interaction.Name);
        if (divider != null)
        {
            divider.gameObject.SetActive(activateDivider);
        }
    }

    private void OnDestroy()
    {
        if (ManagerBase<AtlasManager>.IsManagerActive())
        {
            ManagerBase<AtlasManager>.Instance.ReleaseAtlas(interactionIcon);
        }
    }
}
