/*
 * Drives one decoration menu button. It fills the thumbnail, the count text and the need and skill
 * indicators from the item in itemBase, then picks one of three visual states (Normal, MaxBought,
 * Lock) from the item's outstanding requirements and its stack limit. The delegates registered in
 * Subscribe re-run CheckButtonState when the inventory, the "Level" preference or this
 * decoration's owned count changes, and CancelSubscription removes them. ChangeState is overridden
 * so every state change also updates the thumbnail mask and the idle tween. Clicks either start a
 * tiled-item trial on a background generator or, after a drag to the right, spawn a trial
 * decoration and pass it a touch one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using SyviTec;
using UnityEngine;
using com.calnero.managers.rewardManager;
using com.calnero.requirements;
using com.calnero.tracer;
using com.calnero.xml;
using com.calnero.sounds;
using FluxCore;

/// <summary>
/// This class is used for decoration panel button info currently managed by Decoration Tab. It initializes itself from the given
/// Decoration item data managed by InventoryManager.
/// </summary>
public class DecorationButtonUI : MenuItemBaseUI, IOwnedDecorationSubscriber, IInventorySubscriber, ILevelSubscriber, ISubscriber
{
    /// <summary>
    /// The arrow is shown only while the button is selected in the Normal state, and
    /// InitializeArrow points its tween 60 units to the right of its layout position.
    /// </summary>
    public GameObject arrow;
    public UISprite itemMask;
    /// <summary>
    /// Its text key is switched in CheckButtonState depending on whether any copies of the item are
    /// reserved.
    /// </summary>
    public LocalizedLabelUI maxBoughtLabel;
    /// <summary>
    /// Mirrors quantityLabel, so the "owned/limit" text is also visible while the MaxBought group
    /// is shown.
    /// </summary>
    public UILabel maxQuantityLabel;
    /// <summary>
    /// Holds the indicator children that InitializeNeedIndicators destroys and rebuilds on every
    /// reset.
    /// </summary>
    public UITable needContainer;
    public UILabel quantityLabel;

    /// <summary>
    /// Set by ShowArrow and cleared by HideArrow or by a drag-out, and
    /// GenericDecorationMenuItemClicked acts only while it is true.
    /// </summary>
    private bool isSelected;
    /// <summary>
    /// The TweenPosition on the parent DecorationPanelController object, played in reverse to slide
    /// the panel away before a trial item is placed.
    /// </summary>
    private TweenPosition panelTween;
    private UITweener itemImageArrowEffect;
    private UITweener itemImageEffect;

    /// <summary>
    /// Picks the two tweeners on the item image by tween group: 5 is the idle effect and 3 is the
    /// arrow effect.
    /// </summary>
    private void Awake()
    {
        List<UITweener> tweeners = itemImage.GetComponents<UITweener>().ToList();
        itemImageEffect = tweeners.Find(t => t.tweenGroup == 5);
        itemImageArrowEffect = tweeners.Find(t => t.tweenGroup == 3);
        EventDelegate.Add(itemImageArrowEffect.onFinished, () =>
        {
            // UITweener.current is the tweener whose callback is running, so only the reverse run
            // started by HideArrow restarts the idle effect, and the forward run from ShowArrow
            // does not.
            if (UITweener.current.direction == AnimationOrTween.Direction.Reverse)
            {
                itemImageEffect.PlayForward();
            }
        });
    }

    /// <summary>
    /// Init runs first, and the fallback list adds the Normal, MaxBought and Lock groups in that
    /// order because the code indexes conditionalGroups with (int)DecorationButtonState casts, so
    /// the order has to match the enum's numbers.
    /// </summary>
    private void Start()
    {
        Init();
        if (conditionalGroups == null || conditionalGroups.Count == 0)
        {
            conditionalGroups.Add(this.FindChildWithName("Normal"));
            conditionalGroups.Add(this.FindChildWithName("MaxBought"));
            conditionalGroups.Add(this.FindChildWithName("Lock"));
        }
        // The button has to sit under a DecorationPanelController whose object carries a
        // TweenPosition, or later panelTween calls have nothing to play.
        panelTween = gameObject.GetComponentInParent<DecorationPanelController>().gameObject.GetComponent<TweenPosition>();
        ResetInformation();
    }
    /// <summary>
    /// itemMask receives the same thumbnail as itemImage in SetMenuItemSprite, so its atlas is
    /// released here as well as whatever the base releases.
    /// </summary>
    public override void PrepareForPool()
    {
        base.PrepareForPool();
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(itemMask);
    }

    /// <summary>
    /// Resets given Decoration Item info.
    /// </summary>
    public override void ResetInformation()
    {
        // Reapplies the current state first so the thumbnail mask and effect match it before the
        // item-specific parts are rebuilt, and CheckButtonState then settles the final state.
        Refresh();
        ChangeState(currentState);
        RefreshQuantityLabel();
        // Tiled items have no need indicators or arrow setup, and InitializeNeedIndicators also
        // casts itemBase to Decoration.
        if (itemBase.ItemInfo.Type != GeneralItemType.TiledItem)
        {
            InitializeNeedIndicators();
            InitializeArrow();
        }
        SetItemLevel(itemBase.ItemInfo.GetRequiredLevel());
        // Only the first skill requirement in the list is shown; with two skill requirements, only
        // requirements[0] reaches the label.
        List<Requirement> requirements = itemBase.ItemInfo.CheckRequirements().FindAll((Requirement aRequirement) => { return aRequirement.Type == RequirementType.Skill; });
        if (requirements.Count > 0)
        {
            SetSkillRequirement(requirements[0]);
        }
        CheckButtonState();
    }

    /// <summary>
    /// Each manager is checked with IsManagerActive first, so teardown still works when a manager
    /// is already gone, while Subscribe assumes all four exist.
    /// </summary>
    public void CancelSubscription()
    {
        if (ManagerBase<InventoryManager>.IsManagerActive())
        {
            ManagerBase<InventoryManager>.Instance.RemoveDelegate(this);
        }

        if (ManagerBase<LevelManager>.IsManagerActive())
        {
            ManagerBase<LevelManager>.Instance.RemoveDelegate(this);
        }

        if (ManagerBase<StorageManager>.IsManagerActive())
        {
            ManagerBase<StorageManager>.Instance.RemoveDelegate(this);
        }

        if (ManagerBase<HouseManager>.IsManagerActive())
        {
            // Casts to IOwnedDecorationSubscriber, matching the cast used in Subscribe.
            ManagerBase<HouseManager>.Instance.RemoveDelegate(this as IOwnedDecorationSubscriber);
        }
    }

    public void InventoryRefreshed(CurrencyTypes currencyType, int oldValue, int newValue)
    {
        CheckButtonState();
    }

    public void Subscribe()
    {
        ManagerBase<InventoryManager>.Instance.AddDelegate(this);
        ManagerBase<LevelManager>.Instance.AddDelegate(this);
        ManagerBase<StorageManager>.Instance.AddDelegate(this);
        ManagerBase<HouseManager>.Instance.AddDelegate(this as IOwnedDecorationSubscriber);
    }

    public void LevelRefreshed(string prefName, int oldValue, int newValue)
    {
        // Other preference names are ignored, so only a level change re-evaluates the lock state.
        if (prefName == "Level")
        {
            CheckButtonState();
        }
    }

    public void OwnedDecorationRefreshed(int decorationId, int generatedId, bool isBought)
    {
        // Notifications for other decorations are ignored, and only a matching id refreshes the
        // count text and the state.
        if (itemBase.ItemInfo.Id == decorationId)
        {
            RefreshQuantityLabel();
            CheckButtonState();
        }
    }

    /// <summary>
    /// Decides the state in priority order: any outstanding requirement means Lock, otherwise a
    /// reached stack limit means MaxBought, otherwise Normal. With a limit of 3, an owned count of
    /// 3 gives MaxBought and 2 gives Normal.
    /// </summary>
    public void CheckButtonState()
    {
        if (itemBase != null)
        {
            if (gameObject == null)
            {
                SingletonComponent<LogManager>.Instance.logError(new string[] { "Gameobject is null :", itemBase.ItemInfo.Name }.stringArrayToString(), LogPriority.High, "DecorationButtonUI", "CheckButtonState", null);
            }
            // Check if it's locked!
            List<Requirement> lockRequirements = itemBase.ItemInfo.CheckRequirements();
            if (lockRequirements.Count > 0)
            {
                ChangeState((int)DecorationButtonState.Lock);

                // Hides every lock reason first so that at most one sub-group (Quest, Level or
                // Skill) is visible afterwards.
                foreach (Transform requirementGroup in conditionalGroups[(int)DecorationButtonState.Lock].transform)
                {
                    requirementGroup.gameObject.SetActive(false);
                }

                // Quest or mission requirements win over level requirements, which win over skill
                // requirements, so an item needing both a quest and a level shows only the quest
                // reason.
                if (lockRequirements.Find(r => r.Type == RequirementType.Quest || r.Type == RequirementType.Mission) != null)
                {
                    conditionalGroups[(int)DecorationButtonState.Lock].transform.Find("Quest").gameObject.SetActive(true);
                }
                else if (lockRequirements.Find(r => r.Type == RequirementType.Level) != null)
                {
                    conditionalGroups[(int)DecorationButtonState.Lock].transform.Find("Level").gameObject.SetActive(true);
                }
                else if (lockRequirements.Find(r => r.Type == RequirementType.Skill) != null)
                {
                    conditionalGroups[(int)DecorationButtonState.Lock].transform.Find("Skill").gameObject.SetActive(true);
                }
                else
                {
                    // For any other requirement type, the lock group stays with all its reason
                    // children hidden.
                    SingletonComponent<LogManager>.Instance.logError("New requirement for items?", LogPriority.Fatal, "DecorationButtonUI", "CheckButtonState", null);
                }
            }
            else
            {
                // The quota is reached only when the item has a stack limit and the count in the
                // house is at or above it; items without a limit never become MaxBought.
                bool hasQuota = itemBase.ItemInfo.HasStackLimit() && ManagerBase<HouseManager>.Instance.GetItemQuantity(itemBase.ItemInfo.Name) >= itemBase.ItemInfo.GetStackLimit();

                if (hasQuota)
                {
                    maxBoughtLabel.SetLocalizationTextKey(
                        ManagerBase<HouseManager>.Instance.GetReservedItemCount(itemBase.ItemInfo.Id) > 0
                            ? "ui.menu.decorationpanel.decortab.decoritembutton.maxbought.havereserved"
                            : "ui.menu.decorationpanel.decortab.decoritembutton.maxbought");
                    ChangeState((int)DecorationButtonState.MaxBought);
                }
                else
                {
                    // Reports an unlock to the task trace only on the Lock-to-Normal transition,
                    // so ordinary refreshes of an unlocked button do not report again.
                    if (currentState == (int)DecorationButtonState.Lock)
                    {
                        SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.DECORATION_ITEM_UNLOCKED, new[] { "ItemName", itemBase.ItemInfo.Name, "StoreName", "store.decoration" });
                    }
                    ChangeState((int)DecorationButtonState.Normal);
                }
            }
        }
    }

    /// <summary>
    /// Playing the arrow effect in reverse triggers the Awake callback, which restarts the idle
    /// effect once the reverse run finishes.
    /// </summary>
    public void HideArrow()
    {
        isSelected = false;
        ActivateArrow(false);
        itemImageArrowEffect.PlayReverse();
    }

    /// <summary>
    /// Passing true includes inactive children, since the lock reason groups may be hidden, and the
    /// text goes to whichever LocalizedLabelUI comes first in the lock group's hierarchy.
    /// </summary>
    public void SetItemLevel(int level)
    {
        conditionalGroups[(int)DecorationButtonState.Lock].GetComponentsInChildren<LocalizedLabelUI>(true)[0].SetLocalizationTextKey("ui.menu.decorationpanel.decortab.decoritembutton.levelrequirement", "levelrequirement", level.ToString());
    }

    /// <summary>
    /// Logs and returns early when the requirement is null, is not a skill, or names a skill the
    /// SkillManager does not know; otherwise it writes the required value and the skill name into
    /// the label under the lock group's "Skill" child.
    /// </summary>
    public void SetSkillRequirement(Requirement skillRequirement)
    {
        if (skillRequirement == null || skillRequirement.Type != RequirementType.Skill)
        {
            SingletonComponent<LogManager>.Instance.logError(
                new string[] { "Given SkillRequirement is not type of skill but: ", skillRequirement == null ? "null" : skillRequirement.Type.ToString() }.stringArrayToString(),
                LogPriority.High,
                "DecorationButtonUI",
                "SetSkillRequirement",
                null);
            return;
        }
        ActiveSkill skillDetail = ManagerBase<SkillManager>.Instance.GetSkillDetails(skillRequirement.SubType);
        if (skillDetail == null)
        {
            SingletonComponent<LogManager>.Instance.logError(
                new string[] { "ErrorOnItem: ", itemBase.ItemInfo.Name, " Requirement subtype is not a skill: ", skillRequirement.SubType.ToString() }.stringArrayToString(),
                LogPriority.High,
                "DecorationButtonUI",
                "SetSkillRequirement",
                null);
            return;
        }
        conditionalGroups[(int)DecorationButtonState.Lock].transform.FindChild("Skill")
            .GetComponentsInChildren<LocalizedLabelUI>(true)[0]
            .SetLocalizationTextKey("ui.menu.decorationpanel.decortab.decoritembutton.skillrequirement",
                                        "skillrequirement", skillRequirement.Value.ToString(),
                                        "skillname", ManagerBase<SkillManager>.Instance.GetSkillDetails(skillRequirement.SubType).SkillInfo.Name);
    }

    /// <summary>
    /// Does nothing unless the button is in the Normal state; it stops the idle effect and plays
    /// the arrow effect forward so that the two do not run together.
    /// </summary>
    public void ShowArrow()
    {
        if (currentState == (int)DecorationButtonState.Normal)
        {
            isSelected = true;

            //Set original image effect to false
            itemImageEffect.enabled = false;

            //Refresh arrow effect
            itemImageArrowEffect.PlayForward();
            ActivateArrow(true);
        }
    }

    private void ActivateArrow(bool activate)
    {
        if (arrow != null)
        {
            arrow.SetActive(activate);
        }
    }

    /// <summary>
    /// Instantiates the shared indicator prefab under parent, names it by need id and sets its
    /// sprite and fill ratio from the need's impact; it returns quietly if the prefab has no
    /// DecorationPanelEffectIndicatorUI.
    /// </summary>
    private void AddNeedIndicator(NeedParameter needParam, GameObject parent)
    {
        DecorationPanelEffectIndicatorUI indicator = parent.AddChild("Prefabs/Menu/Decoration/DecorationPanelEffectIndicator").GetComponent<DecorationPanelEffectIndicatorUI>();
        if (indicator == null)
        {
            return;
        }
        indicator.name = "DecorationPanelNeedIndicator_" + needParam.Id;
        indicator.SetInfo(Util.GetNeedSprite(needParam.Id), indicator.GetNeedEffectRatio(needParam.Impact));
    }

    /// <summary>
    /// Uses the same prefab as need indicators but takes the reward's sprite and skill ratio, and
    /// hides the indicator's inner UITable.
    /// </summary>
    private void AddSkillIndicator(RewardData skillReward, GameObject parent)
    {
        DecorationPanelEffectIndicatorUI indicator = parent.AddChild("Prefabs/Menu/Decoration/DecorationPanelEffectIndicator").GetComponent<DecorationPanelEffectIndicatorUI>();
        if (indicator == null)
        {
            return;
        }
        indicator.name = "DecorationPanelSkillIndicator_" + skillReward.SubType;
        indicator.SetInfo(skillReward.GetSpritePath(), indicator.GetSkillEffectRatio(skillReward.Value));
        indicator.GetComponentInChildren<UITable>().gameObject.SetActive(false);
    }

    /// <summary>
    /// The tween runs from the arrow's current local position to a point 60 units further along x;
    /// an arrow at (10, 5, 0) tweens to (70, 5, 0).
    /// </summary>
    private void InitializeArrow()
    {
        TweenPosition arrowTween = arrow.GetComponent<TweenPosition>();
        arrowTween.from = arrow.transform.localPosition;
        arrowTween.to = new Vector3(arrow.transform.localPosition.x + 60.0f, arrow.transform.localPosition.y, arrow.transform.localPosition.z);
        arrow.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the indicator row: the old children are destroyed, one indicator is added per
    /// positive need impact, one is added if the item is a skill item, and the table is laid out
    /// again.
    /// </summary>
    private void InitializeNeedIndicators()
    {
        //Removing children
        for (int i = needContainer.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(needContainer.transform.GetChild(i).gameObject);
        }
        // Destroy only takes effect later in the frame, so detaching the children at once keeps
        // Reposition from laying out the old indicators.
        needContainer.transform.DetachChildren();

        Decoration decoration = itemBase as Decoration;
        // Needs are read only for interactive decorations that have actions, and only positive
        // impacts are shown; impacts of 2, 0 and -1 give a single indicator.
        if (decoration.IsInteractive && decoration.ActionList.Count > 0)
        {
            foreach (NeedParameter needEntry in decoration.GetActionParameter().NeedParameters)
            {
                if (needEntry.Impact > 0)
                {
                    AddNeedIndicator(needEntry, needContainer.gameObject);
                }
            }
        }

        if (decoration.IsSkillItem())
        {
            SkillItem skillItem = ManagerBase<SkillManager>.Instance.GetSkillItemByDecorationId(itemBase.ItemInfo.Id);
            // The skill indicator is built from a RewardData with value 0, using the skill id of
            // the item's skill type.
            AddSkillIndicator(new RewardData((int)RewardType.Skill, ManagerBase<SkillManager>.Instance.GetSkillDetails(skillItem.SkillType).Id, 0), needContainer.gameObject);
        }

        needContainer.Reposition();
    }

    /// <summary>
    /// Writes "owned/limit", such as "2/5", to both labels, or empty text when the item has no
    /// stack limit, and skips everything when quantityLabel is not assigned.
    /// </summary>
    private void RefreshQuantityLabel()
    {
        if (quantityLabel != null)
        {
            if (itemBase.ItemInfo.HasStackLimit())
            {
                quantityLabel.text = ManagerBase<HouseManager>.Instance.GetItemQuantity(itemBase.ItemInfo.Name) + "/" + itemBase.ItemInfo.GetStackLimit();
                maxQuantityLabel.text = quantityLabel.text;
            }
            else
            {
                quantityLabel.text = string.Empty;
                maxQuantityLabel.text = quantityLabel.text;
            }
        }
    }

    /// <summary>
    /// Lock and MaxBought show the mask, and Lock also resets the image's scale and rotation so
    /// that a halted idle tween does not leave it tilted. Normal hides the mask and restarts the
    /// idle effect, and only GenericDecoration items use the idle effect.
    /// </summary>
    private void SetThumbnailState(DecorationButtonState state)
    {
        switch (state)
        {
            case DecorationButtonState.Lock:
                itemMask.gameObject.SetActive(true);
                itemImage.transform.localScale = Vector3.one;
                itemImage.transform.localEulerAngles = Vector3.zero;
                if (itemBase.ItemInfo.Type == GeneralItemType.GenericDecoration)
                {
                    itemImageEffect.enabled = false;
                }
                break;
            case DecorationButtonState.MaxBought:
                itemMask.gameObject.SetActive(true);
                if (itemBase.ItemInfo.Type == GeneralItemType.GenericDecoration)
                {
                    itemImageEffect.enabled = false;
                }
                break;
            case DecorationButtonState.Normal:
                itemImage.gameObject.SetActive(true);
                itemMask.gameObject.SetActive(false);
                if (itemBase.ItemInfo.Type == GeneralItemType.GenericDecoration)
                {
                    itemImageEffect.PlayForward();
                }
                break;
        }
    }

    protected override void SetMenuItemSprite(System.Action<UIAtlas, SpritePath> callback = null)
    {
        // The mask and the image get the same thumbnail, and the optional callback runs after the
        // sprites are set, receiving the image's atlas.
        ManagerBase<AtlasManager>.Instance.SetSprites(new[] { itemMask, itemImage }, itemBase.ItemInfo.Thumbnail, () =>
        {
            if (callback != null)
            {
                callback.Invoke(itemImage.atlas, itemBase.ItemInfo.Thumbnail);
            }
        });
    }

    public override void ChangeState(int state)
    {
        // Every state change, including the one at reset, also updates the thumbnail through
        // SetThumbnailState.
        base.ChangeState(state);
        SetThumbnailState((DecorationButtonState)state);
    }

    /// <summary>
    /// Nothing happens when no generator exists for the tile type or when it already shows this
    /// item. Otherwise the panel slides away, the tile is swapped and regenerated as a trial, and
    /// an edit menu is added.
    /// </summary>
    public void CreateTiledItem()
    {
        BackgroundGenerator bgGenerator;
        bgGenerator = ManagerBase<HouseManager>.Instance.GetBackgroundGenerator((itemBase as TiledItem).Type);

        if (bgGenerator != null && bgGenerator.tiledItem.ItemInfo.Id != itemBase.ItemInfo.Id)
        {
            panelTween.PlayReverse();
            bgGenerator.SetTiledItem(itemBase as TiledItem);
            bgGenerator.Regenerate(0, 0);
            bgGenerator.isTrial = true;
            AddTrialItemEditMenu(bgGenerator);
        }
    }

    public void MaxBoughtButtonClicked()
    {
        // Shows a two-second bubble pointing 60 units below the item image, and its text key
        // depends on whether any copies are reserved.
        OneLineInfoBubble bubble = NGUITools.AddChild(itemImage.gameObject, Resources.Load<GameObject>("Prefabs/Menu/InformationBubble"))
                                            .GetComponent<OneLineInfoBubble>();
        bool hasMaxReserved = ManagerBase<HouseManager>.Instance.GetReservedItemCount(itemBase.ItemInfo.Id) > 0;
        bubble.ShiftBodyBy(0)
              .SetDuration(2f)
              .PointTo(Vector3.down * 60f, OneLineInfoBubble.InfoBubbleDirection.Down)
              .SetTextTo(hasMaxReserved ? "ui.menu.decorationpanel.decortab.decoritembutton.maxboughtinfobubble.havereserved" : "ui.menu.decorationpanel.decortab.decoritembutton.maxboughtinfobubble");
    }

    public void TiledMenuItemClicked()
    {
        // Tiled items can be tried only in the Decoration game state and only when the button is
        // unlocked and below its quota.
        if (ManagerBase<GameManager>.Instance.GameState == GameStateKeys.Decoration && currentState == (int)DecorationButtonState.Normal)
        {
            CreateTiledItem();
        }
    }

    private void AddTrialItemEditMenu(BackgroundGenerator bgGenerator)
    {
        // Only one TiledItemUI is created at a time, and a second click reuses the existing one
        // without rebinding its generator.
        if (FindObjectOfType<TiledItemUI>() == null)
        {
            GameObject tiledItemUIGO = MenuPrefabs.TiledItemEditMenu();
            UIAnchor targetAnchor = Util.FindAnchor(UIAnchor.Side.Center);
            if (targetAnchor == null)
            {
                return;
            }

            tiledItemUIGO.transform.parent = targetAnchor.transform;
            UIAnchor side;
            if ((itemBase as TiledItem).Type == TiledItemType.FloorTile)
            {
                side = Util.FindAnchor(UIAnchor.Side.Bottom);
            }
            else
            {
                side = Util.FindAnchor(UIAnchor.Side.Top);
            }

            // Places the menu halfway between the center anchor and the bottom anchor for floor
            // tiles, or the top anchor for others; a center y of 0 and a bottom y of -300 give
            // -150.
            tiledItemUIGO.transform.localPosition = new Vector3(0f, (targetAnchor.transform.localPosition.y + side.transform.localPosition.y) / 2, 0f);
            tiledItemUIGO.transform.localScale = Vector3.one;
            tiledItemUIGO.GetComponent<TiledItemUI>().bgGenerator = bgGenerator;
        }
    }

    public void GenericDecorationMenuItemClicked()
    {
        // The press counts only for a selected button in the Normal state, in decoration mode, and
        // when it ends with a drag out to the right.
        if (isSelected
            && ManagerBase<GameManager>.Instance.GameState == GameStateKeys.Decoration
            && currentState == (int)DecorationButtonState.Normal
            && Util.CheckDragOutDirection(gameObject, DirectionType.Right))
        {
            // Clearing isSelected before the coroutine starts stops a second drag from creating
            // another copy.
            isSelected = false;
            panelTween.PlayReverse();
            // Once StorageManager creates the object, the callback marks it as an unbought trial,
            // opens its edit menu, adds it to unboughtDecorationItems and tells the ribbon to
            // reopen the panel on exit.
            StartCoroutine(ManagerBase<StorageManager>.Instance.CreateDecoration(itemBase as Decoration, null, false, null, decorationItem =>
            {
                DecorationItemController diController = decorationItem.GetComponent<DecorationItemController>();
                diController.isTrialDecoration = true;
                diController.AddDecorationEditMenu(true);
                StartCoroutine(SendTouchEventToDecoration(decorationItem));
                ManagerBase<HouseManager>.Instance.unboughtDecorationItems.Add(diController);
                SingletonComponent<SoundManager>.Instance.PlaySound("sfx_decorationitem_select_from_menu", false);
                DecorationModeRibbonUI.Instance.openPanelOnExit = true;
            }));
        }
    }

    private IEnumerator SendTouchEventToDecoration(GameObject decorationItem)
    {
        // Waits until the end of the frame so the new decoration exists before the TouchManager
        // makes it the active object and triggers its receiver.
        yield return new WaitForEndOfFrame();
        ManagerBase<TouchManager>.Instance.activeGameObject = decorationItem;
        ManagerBase<TouchManager>.Instance.TriggerReceiver();
    }
}
