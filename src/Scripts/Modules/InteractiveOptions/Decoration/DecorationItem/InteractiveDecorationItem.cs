/*
 * Drives the scene side of interacting with a decoration. Start waits for the player and the
 * DecorationItemController, then caches the player and a LocatorController. ActivateLocator picks
 * a spot from the item's locators, sends the player there and enables the items its animation
 * needs. InteractionFinished undoes this by restoring LastPosition and the Normal state.
 * InteractWithItem and InteractionExit pass the work to the ItemController on the same object,
 * which may be a Need or Skill subclass. Component lookups are cached lazily in the properties.
 */
using UnityEngine;
using System.Collections;
using FluxCore;
using com.calnero.managers.rewardManager;
using System.Collections.Generic;
using com.calnero.tracer;
using System;

public class InteractiveDecorationItem : MonoBehaviour 
{
    #region SerializeFields & Public Variables
    /// <summary>
    /// Start only checks that its SegmentedAction is set, and logs a high-priority error if it is
    /// not.
    /// </summary>
    public ActionParameter activeActionParam;

    /// <summary>
    /// Set in Start and on each ActivateLocator call. InteractionFinished moves the item back here,
    /// and SkillItemController uses it as the origin for its finish drops.
    /// </summary>
    [field: HideInInspector]
    public Vector3 LastPosition { get; private set; }
    #endregion

    #region Private Variables
    private DecorationItemController decorController;
    private ItemController itemController;
    private LocatorController locatorController;
    private GameObject player;
    private PlayerController playerController;
    private Vector3 targetPosition;
    #endregion

    #region Properties
    public DecorationItemController DecorController 
    {
        get 
        {
            if(decorController == null)
            {
                decorController = this.gameObject.GetComponent<DecorationItemController>();
            }
            return decorController;
        }
    }

    public ItemController ItemController 
    {
        get 
        {
            if (itemController == null)
            {
                itemController = this.gameObject.GetComponent<ItemController>();
            }
            return itemController;
        }
    }

    public PlayerController PlayerController 
    {
        get 
        {
            if (playerController == null) 
            {
                // Resolved from CharacterManager's character on first use. Unlike the two
                // properties above, this is not a component of this object.
                playerController = ManagerBase<CharacterManager>.Instance.character.GetComponent<PlayerController>();
            }

            return playerController;
        }
    }
    #endregion

    #region Unity Operations

    /// <summary>
    /// Does nothing until Start has assigned player. Locators are reloaded on each call, and the
    /// main-character animation of the given action decides which one is used; with no such
    /// animation nothing happens.
    /// </summary>
    public void ActivateLocator (int activeActionParamId) 
    {
        if (player != null) 
        {
            locatorController.ReloadLocators();

            IngameAction ingameAction = ManagerBase<CharacterManager>.Instance.actionCollection.GetAction(activeActionParamId);
            AnimationInfo animInfo = ingameAction.AnimationList.Find(a => a.Type == AnimationType.MainCharacter);
            if (animInfo != null) 
            {   
                // Example: an asset named "Sit_Chair" gives "locator_sit_chair". This id is passed
                // to the player even when the default locator or the collider fallback supplies
                // the position.
                string locatorId = "locator_" + animInfo.AssetName.ToLowerInvariant();
                if (locatorController.HasLocator(locatorId)) 
                {
                    targetPosition = locatorController.GetLocator(locatorId).position;
                }
                else if (locatorController.HasLocator("locator_default")) 
                {
                    targetPosition = locatorController.GetLocator("locator_default").position;
                }
                else
                {
                    // With no matching locator, the target is the item's own x and y and the
                    // lowest z of its BoxCollider bounds.
                    targetPosition.x = transform.position.x;
                    targetPosition.y = transform.position.y;
                    targetPosition.z = gameObject.GetComponent<BoxCollider>().bounds.min.z;
                }
                // Removes any vertical offset the item has from DecorController.InitialPosition.
                // For example, an item at y 2.5 with initial y 2 lowers the target by 0.5.
                targetPosition.y -= transform.position.y - DecorController.InitialPosition.y;

                StartCoroutine(PlayerController.ActivateLocator(targetPosition, locatorId));
                // Recorded before the item may be hidden below, so InteractionFinished can put it
                // back.
                LastPosition = transform.position;

                // The animation info is looked up again by name in the shared animInfoCollection
                // to get its RequiredItemList.
                string animInfoName = ingameAction.GetAnimationInfo(AnimationType.MainCharacter).Name;
                animInfo = ManagerBase<CharacterManager>.Instance.animInfoCollection.GetAnimationInfo(animInfoName);
                if (animInfo != null)
                {
                    StartCoroutine(player.GetComponent<CharacterConfigController>().ActivateAnimatableItems(animInfo.RequiredItemList, delegate
                    {
                        if (ingameAction.DisableTarget)
                        {
                            // Runs once the animatable items are active. Moving to y -1000 takes
                            // the item out of view until InteractionFinished restores
                            // LastPosition.
                            this.transform.SetPositionY(-1000f);
                        }
                    }));
                }
            }
        }
    }

    /// <summary>
    /// FinishInteraction is virtual, so the Need or Skill controller also closes its own panel. A
    /// visit reward is requested only for a completed interaction.
    /// </summary>
    public void InteractionExit (bool isInteractionCompleted) 
    {
        ItemController.FinishInteraction(isInteractionCompleted);

        if (isInteractionCompleted) 
        {
            ManagerBase <VisitManager>.Instance.VisitRewardRequested(gameObject);
        }
    }

    public void InteractionFinished (bool isInteractionCompleted) 
    {
        player.GetComponent<CharacterConfigController>().DeactivateAllAnimatableItems();
        // Undoes the -1000 hide from ActivateLocator when the action had DisableTarget set.
        transform.position = LastPosition;

        DecorController.ChangeItemState(DecorationItemState.Normal);
    }

    public bool InteractWithItem (Decoration decorDetails) 
    {
        // The trigger is set before, and whatever the result of, the controller's checks; the
        // returned value is the controller's.
        this.gameObject.GetComponent<Animator>().SetTrigger("InteractionAnimation");
        return ItemController.InteractWithItem(decorDetails);
    }

    public void MovePlayerToDecoration () 
    {
        targetPosition.x = transform.position.x;
        targetPosition.y = transform.position.y;
        // Aims 0.25 units past the collider's lowest z, beyond the point ActivateLocator falls
        // back to.
        targetPosition.z = gameObject.GetComponent<BoxCollider>().bounds.min.z - 0.25f;
        PlayerController.MoveToPosition(targetPosition, false, true);
    }
    #endregion

    #region Visit Mode Private Methods
    private void PrepareActionWithVisitParameters () {
        if(ManagerBase<VisitManager>.Instance.IsVisitMode()) {
            GameManager gameManager = ManagerBase<GameManager>.Instance;
            int visitItemEnergyCost = gameManager.GetGameSettingInt("VisitItemEnergyCost");
            int visitItemXp = gameManager.GetGameSettingInt("VisitItemXp");
            int visitItemNeedPercent = gameManager.GetGameSettingInt("VisitItemNeedPercent");
            int visitItemCoin = gameManager.GetGameSettingInt("VisitItemCoin");

            activeActionParam.EnergyCost = visitItemEnergyCost;
            
            //Need configuration
            int need;
            NeedParameter np;
            for (int i = 0, length = activeActionParam.NeedParameters.Count; i < length; i++)
            {
                np = activeActionParam.NeedParameters[i];
                need = ManagerBase<NeedManager>.Instance.GetNeedDetails(np.Id).Need.Capacity * visitItemNeedPercent / 100;
                if (np.Impact <= 0)                
                    np.Impact = -need;
                else
                    np.Impact = need;                
            }
            
            //Reward configuration
            activeActionParam.Rewards.Clear();
            if(visitItemCoin > 0)
                activeActionParam.Rewards.Add(new RewardData((int)RewardDataTypes.Currency, (int)CurrencyTypes.Coin, visitItemCoin));
            if(visitItemXp > 0)
                activeActionParam.Rewards.Add(new RewardData((int)RewardDataTypes.Xp, 0, visitItemXp));
        }    
    }
    #endregion

    IEnumerator Start () 
    {
        // Until this wait ends, player is null and ActivateLocator does nothing.
        yield return new WaitUntil (() => GameObject.FindGameObjectWithTag("Player") != null && DecorController.isReady);

        LastPosition = this.transform.position;

        locatorController = this.gameObject.AddMissingComponent<LocatorController>();
        player = ManagerBase<CharacterManager>.Instance.character;

        if (activeActionParam.SegmentedAction == null)
            SingletonComponent<LogManager>.Instance.logError("SegmentedAction is null", LogPriority.High, "InteractiveDecorationItem", "Start");
    }
}
