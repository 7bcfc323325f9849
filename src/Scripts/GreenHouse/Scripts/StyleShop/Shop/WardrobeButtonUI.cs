/*
 * Drives one wardrobe item button between a normal state (0) and a tried-on state (1), keeping it
 * in step with the character and with wardrobe events. A click selects the item on the character,
 * and the cross button removes it; both are ignored while the character is busy. Wardrobe manager
 * notifications for select, buy and deselect update the state. A selection elsewhere in the same
 * subcategory resets this button to normal.
 */
using UnityEngine;
using System.Collections.Generic;
using FluxCore;
using com.calnero.sounds;

public class WardrobeButtonUI : MenuItemBaseUI, ICustomizableItemSubscriber
{
    public string animName;

    //cross buttonun referenceini buraya atıyoruz
    public GameObject crossButton;

    void Start()
    {
        Init();

        // State 0 is the "Normal" child group and state 1 the "Tried" group, by the order they are
        // added here.
        if (conditionalGroups == null || conditionalGroups.Count == 0)
        {
            conditionalGroups.Add(FindChildWithName("Normal"));
            conditionalGroups.Add(FindChildWithName("Tried"));
        }

        // Lets dragging on the normal group scroll the parent list's scroll view.
        conditionalGroups[0].GetComponent<UIDragScrollView>().scrollView = transform.parent.GetComponent<UIScrollView>();
    }

    public override void ResetInformation()
    {
        Refresh();

        // The cross button is hidden only when the item is both owned by the player and a default
        // item; in every other case it is shown.
        if (crossButton != null && ManagerBase<WardrobeManager>.Instance.DoesPlayerHaveCustomizableItem(itemBase as CustomizableItem) && ManagerBase<WardrobeManager>.Instance.IsDefaultCustomizableItem(itemBase as CustomizableItem))
        {
            crossButton.SetActive(false);
        }
        else if (crossButton != null)
        {
            crossButton.SetActive(true);
        }

        RefreshItemState();

        // Turning the object off and on runs OnDisable and OnEnable on it and its children after
        // the state has been set.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    #region BUTTON PRESS :: CROSS/REMOVE BUTTON

    public void CrossButtonClicked()
    {
        if (ManagerBase<CharacterManager>.Instance.IsCharacterBusy())
            return;

        ChangeState(0);
        ManagerBase<WardrobeManager>.Instance.DeselectCustomizableItem(itemBase as CustomizableItem, false);
    }
    #endregion

    #region NGUI EVENTS :: A ITEM IN WARDROBE IS CLICKED

    public void RefreshItemState()
    {
        if (ManagerBase<CharacterManager>.Instance.charConfigController.DoesCustomizableItemOnCharacter(itemBase as CustomizableItem))
        {
            ChangeState(1);
        }
        else
        {
            ChangeState(0);
        }
    }

    public void WardrobeItemSelected()
    {
        if (ManagerBase<CharacterManager>.Instance.IsCharacterBusy())
            return;

        ChangeState(1);
        ManagerBase<WardrobeManager>.Instance.SelectCustomizableItem(itemBase as CustomizableItem);
        ManagerBase<WardrobeManager>.Instance.WearQuestInputs(itemBase as CustomizableItem);

        SoundManager.Instance.PlaySound("sfx_wear_item");

        DynamicAnimationController animController = ManagerBase<CharacterManager>.Instance.character.GetComponent<DynamicAnimationController>();
        if (animController != null && animController.gameObject.GetComponent<Animation>() != null)
        {
            Animation anim = animController.gameObject.GetComponent<Animation>();
            // The category animation is queued, followed by idle_default, unless the current clip
            // already has that name. This means re-selecting items in the same category does not
            // restart it.
            if (anim.clip == null || anim.clip.name != animName)
            {
                animController.PlayAnimations(new string[] { animName, "idle_default" });
            }
        }
    }
    #endregion

    #region OBSERVER :: ICustomizableItemSubscriber

    public void Subscribe()
    {
        // Registers for exactly the three events handled below; CancelSubscription removes the
        // same list.
        ManagerBase<WardrobeManager>.Instance.AddDelegate(this, new List<WardrobeEventType>() { WardrobeEventType.CustomizableItemSelected, WardrobeEventType.CustomizableItemBought, WardrobeEventType.CustomizableItemDeselected });
    }
    public void CancelSubscription()
    {
        // Removal is skipped when the manager is not active.
        if (ManagerBase<WardrobeManager>.IsManagerActive())
            ManagerBase<WardrobeManager>.Instance.RemoveDelegate(this, new List<WardrobeEventType>() { WardrobeEventType.CustomizableItemSelected, WardrobeEventType.CustomizableItemBought, WardrobeEventType.CustomizableItemDeselected });
    }

    public void CustomizableItemBought(CustomizableItem cItem)
    {
        if (cItem == null)
        {
            LogManager.Instance.logError("cItem cannot be null", LogPriority.VeryHigh, "WardrobeButtonUI", "CustomizableItemBought");
            return;
        }

        // A bought item is treated as a selection, so its button shows as tried on.
        CustomizableItemSelected(cItem);
    }

    public void CustomizableItemDeselected(CustomizableItem cItem, bool onlyRefresh)
    {
        if (cItem == null)
        {
            LogManager.Instance.logError("cItem cannot be null", LogPriority.VeryHigh, "WardrobeButtonUI", "CustomizableItemDeselected");
            return;
        }

        // Only a button that shows the tried state for the same item id goes back to normal.
        if (cItem.ItemInfo.Id == itemBase.ItemInfo.Id && currentState == 1)
        {
            ChangeState(0);
        }
    }

    public void CustomizableItemSelected(CustomizableItem cItem)
    {
        if (cItem == null)
        {
            LogManager.Instance.logError("cItem cannot be null", LogPriority.VeryHigh, "WardrobeButtonUI", "CustomizableItemSelected");
            return;
        }

        // Any other state value leaves the button unchanged.
        if (currentState == 0 || currentState == 1)
        {
            // If selected item is same as this button item , change state to selected
            if (itemBase.ItemInfo.Id == cItem.ItemInfo.Id)
            {
                ChangeState(1);
            }
            // If selected item is not same as this button item but
            // has same sub category , change state to normal
            else
            {
                if (ManagerBase<WardrobeManager>.Instance.CheckItemSubCategories(cItem, itemBase as CustomizableItem))
                {
                    ChangeState(0);
                }
            }
        }
    }
    #endregion
}
