using FluxCore;
using UnityEngine;

/// <summary>
/// An interaction a relation level has unlocked, as the level-up pop-up lists it beside its rewards: the
/// interaction's thumbnail and name, and the divider that follows the last item of the list.
/// </summary>
public class UnlockedInteractionUI : MonoBehaviour
{
    public UISprite icon;
    public LocalizedLabelUI nameLabel;
    public GameObject divider;

    public void SetInteraction(Interaction interaction, bool activateDivider)
    {
        if (interaction == null)
        {
            SingletonComponent<LogManager>.Instance.logError("interaction cannot be null", LogPriority.High, "UnlockedInteractionUI", "SetInteraction");
            return;
        }

        if (icon != null)
        {
            ManagerBase<AtlasManager>.Instance.SetSprite(icon, interaction.Thumbnail);
        }
        if (nameLabel != null)
        {
            nameLabel.SetLocalizationTextKey(interaction.Name);
        }
        if (divider != null)
        {
            divider.SetActive(activateDivider);
        }
    }
}
