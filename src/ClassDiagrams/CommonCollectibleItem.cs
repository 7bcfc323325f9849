/*
 * Represents an item the player can own, sort and use. CompareTo orders items by Type, then by how
 * many the player holds (most first, read from CollectibleItemManager), then by name. UseItem runs
 * the item's UseAction, may play a booster animation on the main character, takes one unit from
 * the player's stock and reports the use to the active task tracer.
 */
using System;
using UnityEngine;
using FluxCore;
using com.calnero.tracer;

public class CollectibleItem : System.IComparable
{
    public string Description;
    public ItemInfo ItemInfo;
    public string ShortDescription;
    public int Type;
    public ActionParameter UseAction;

    public CollectibleItem(int id, string itemName)
    {
        ItemInfo = new ItemInfo(id, itemName);
    }

    /// <summary>
    /// Leaves ItemInfo null until something else sets it.
    /// </summary>
    public CollectibleItem() { }

    public int CompareTo(object obj)
    {
        if (obj == null)
            return 1;

        var otherItem = obj as CollectibleItem;
        if (otherItem != null)
        {
            var result = Type.CompareTo(otherItem.Type);
            if (result != 0)
                return result;

            var quantity = ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(this);
            // The arguments are swapped so higher quantities sort first. If this item has 5 and
            // the other has 2, 2.CompareTo(5) gives -1 and this item comes first. Ties fall back
            // to an ordinal name compare.
            result = ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(otherItem).CompareTo(quantity);
            return result != 0 ? result : string.Compare(ItemInfo.Name, otherItem.ItemInfo.Name, StringComparison.Ordinal);
        }

        // A non-null object that isn't a CollectibleItem throws instead of being ordered.
        throw new ArgumentException("Object is not an Item");
    }

    public void UseItem(bool instantUse, int reasonId = 0, int reasonItemId = 0)
    {
        if (UseAction == null)
        {
            LogManager.Instance.logError(FluxUtils.stringArrayToString(ItemInfo.Name, " doesn't have a UseAction"), LogPriority.Normal, "CollectibleItem", "UseItem");
            return;
        }

        UseAction.AffectAll(instantUse, reasonId, reasonItemId);

        // With instantUse the effect still applies, but no animation plays.
        if (!instantUse)
        {
            BoosterAnimation();
        }

        // One unit is deducted only after the action has run, and the same reason ids are passed
        // through.
        ManagerBase<CollectibleItemManager>.Instance.SubtractPlayerItemQuantityBy(this, 1, reasonId, reasonItemId);
        SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.USE_POTION, new string[] { "PotionName", ItemInfo.Name });
    }

    private void BoosterAnimation()
    {
        // Uses the first animation whose type is MainCharacter. Without one, or with an empty
        // name, nothing plays.
        var animationInfo = UseAction.Action.AnimationList.Find(a => a.Type == AnimationType.MainCharacter);
        if (animationInfo != null && !string.IsNullOrEmpty(animationInfo.Name))
        {
            var playerController = ManagerBase<CharacterManager>.Instance.character.GetComponent<PlayerController>();
            if (playerController != null)
            {
                playerController.PlayCharacterAnimation(animationInfo.Name);
                var boosterPrefab = Resources.Load("Prefabs/Particles/BoosterAnim");
                // If the prefab is missing, the character animation still plays and only the
                // particle effect is skipped.
                if (boosterPrefab == null)
                    return;
                var boosterAnim = UnityEngine.Object.Instantiate(boosterPrefab) as GameObject;
                // Parented to the character at local zero so it follows them, then removed after
                // 1.75 seconds.
                boosterAnim.transform.SetParent(ManagerBase<CharacterManager>.Instance.character.transform);
                boosterAnim.transform.localPosition = Vector3.zero;
                UnityEngine.Object.Destroy(boosterAnim, 1.75f);
            }
        }
    }
}
