/*
 * Shows one booster recipe: the produced booster's name, description, owned count and effect icon,
 * plus its ingredient list, use and craft buttons and rotating shine sprites. BoosterUICreator
 * assigns targetRecipe and then calls ResetInformation, which resolves the booster and fills every
 * widget. As a collection subscriber, OnPlayerItemChange refreshes the count and use button when
 * the booster changes, and the craft buttons when an ingredient changes. Crafting with gems fades
 * the shine in and out and punch-scales the booster image. PrepareForPool releases the sprite and
 * recycles the spawned ingredient rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers.rewardManager;
using com.calnero.sounds;
using com.calnero.xml;
using FluxCore;
using UnityEngine;

public class BoosterUI : BaseUI, ICollectionSubscriber, IPoolable, ISubscriber
{
    /// <summary>
    /// Must be set before ResetInformation; every refresh reads it.
    /// </summary>
    public CollectibleRecipe targetRecipe;

    [SerializeField] public UIButton useBotton;
    [SerializeField] public GameObject craftButton;
    [SerializeField] public GameObject craftWithGemButton;
    [SerializeField] private UILabel boosterDescriptionLabel;


    [SerializeField] private UISprite boosterImage;
    [SerializeField] private UILabel boosterNameLabel;
    [SerializeField] private UILabel boosterQuantityLabel;
    [SerializeField] private UILabel craftWithGemQuantityLabel;
    [SerializeField] private UISprite effectIcon;
    [SerializeField] private UITable infoTable;
    [SerializeField] private UIGrid ingredientGrid;
    /// <summary>
    /// Rotation in degrees per second for the first shine sprite; later sprites turn slower, as
    /// ShineEffectRoutine shows.
    /// </summary>
    [SerializeField] private float shineEffectRotationSpeed = 10f;
    [SerializeField] private UISprite[] shineEffects;

    /// <summary>
    /// Handle of the running craft shine, so a second craft can stop it and restart the fade from
    /// the current alpha.
    /// </summary>
    private Coroutine shineFadeInOutCoroutine;
    /// <summary>
    /// Resolved from targetRecipe.producedBoosterId in ResetInformation. It stays null until that
    /// succeeds, and the click handlers and refreshes dereference it.
    /// </summary>
    private CollectibleItem targetBooster;

    /// <summary>
    /// Ingredient rows spawned by ResetInformation, kept so PrepareForPool can recycle them.
    /// </summary>
    private readonly List<GameObject> recycleList = new List<GameObject>();

    public void BoosterCraftButtonClicked()
    {
        // Crafting is refused once the player already holds the stack limit, e.g. 5 owned with a
        // limit of 5.
        if (ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(targetBooster) >= targetBooster.ItemInfo.GetStackLimit())
        {
            Debug.LogError("stacklimit");
            return;
        }

        // The craft goes ahead only if the player holds at least the recipe's gem craft price;
        // otherwise the click does nothing.
        var targetGemCount = targetRecipe.getGemCraftPrice();

        if (ManagerBase<InventoryManager>.Instance.CheckCurrency(new Currency(CurrencyTypes.GEM, targetGemCount)))
        {
            // The previous shine is stopped first so two fades don't fight over the same alphas.
            if (shineFadeInOutCoroutine != null)
            {
                StopCoroutine(shineFadeInOutCoroutine);
                shineFadeInOutCoroutine = null;
            }

            shineFadeInOutCoroutine = StartCoroutine(ShineForSeconds(2f));

            targetRecipe.craft();

            // Any tween still running on the image is stopped so it doesn't combine with the new
            // punch.
            iTween.Stop(boosterImage.gameObject);

            StartCoroutine(PunchScaleAfterFrame(boosterImage.gameObject, Vector3.one * 0.2f, .5f));

            SoundManager.Instance.PlaySound("sfx_potion_craft");
        }
    }

    public void BoosterUseButtonClicked()
    {
        // Using a booster needs at least one owned; RefreshUseButton hides the button at zero, and
        // this guard only logs.
        if (ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(targetBooster) <= 0)
        {
            LogManager.Instance.logError("Can't use booster: " + targetBooster.ItemInfo.Id + " Quantity: " + ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(targetBooster));
            return;
        }

        ManagerBase<PopUpManager>.Instance.CloseActivePopUp();
        targetBooster.UseItem(false);

        SoundManager.Instance.PlaySound("sfx_potion_use");

        // The camera is centred on the character only when the main camera has a
        // CameraScrollController.
        var cameraScrollController = Camera.main.GetComponent<CameraScrollController>();

        if (cameraScrollController != null)
        {
            cameraScrollController.TweenToPosition(ManagerBase<CharacterManager>.Instance.character.transform.position, CameraScrollController.ScreenPosition.Center);
        }
    }

    private void OnDisable()
    {
        // Stopping all coroutines also ends a craft shine mid-fade, so the alphas are forced to 0
        // rather than left partly visible.
        StopAllCoroutines();
        SetAlphaToShineEffects(0f);
    }

    private void OnEnable()
    {
        // The endless rotation restarts each time the panel is enabled, and the shine stays hidden
        // until the next craft.
        StopAllCoroutines();
        StartCoroutine(ShineEffectRoutine());
        SetAlphaToShineEffects(0f);
    }

    /// <summary>
    /// Doesn't punch unless we do waitforframe
    /// </summary>
    IEnumerator PunchScaleAfterFrame(GameObject punchTarget, Vector3 punchAmount, float time)
    {
        yield return null;
        // Resetting to Vector3.one first makes each punch start from the rest scale, even when
        // iTween.Stop cut a previous punch short.
        punchTarget.transform.localScale = Vector3.one;
        iTween.PunchScale(boosterImage.gameObject, punchAmount, time);
    }

    private void RefreshAffectInfo()
    {
        // A booster without a use action keeps whatever effect icon it had, and the table is not
        // repositioned.
        if (targetBooster.UseAction == null)
        {
            return;
        }

        SpritePath spritePath = null;
        List<RewardData> rewards = new List<RewardData>();

        // Energy rewards take priority: if any exist, the first one's sprite is used and Need
        // rewards are ignored.
        if (targetBooster.UseAction.Rewards.Count > 0)
        {
            rewards.AddRange(targetBooster.UseAction.Rewards.FindAll(r => r.Type == (int)RewardType.Energy));

            if (rewards.Count > 0)
            {
                spritePath = rewards[0].GetSpritePath();
            }
            else
            {
                rewards.Clear();

                rewards.AddRange(targetBooster.UseAction.Rewards.FindAll(r => r.Type == (int)RewardType.Need));

                // Several Need rewards show the shared "All" need sprite, e.g. two Need rewards
                // give "All". Exactly one shows that need's own sprite, found by its SubType
                // through NeedManager. None leaves spritePath null and the icon untouched.
                if (rewards.Count > 1)
                {
                    spritePath = Util.GetNeedSprite("All");
                }
                else if (rewards.Count == 1)
                {
                    ActiveNeed needDetails = ManagerBase<NeedManager>.Instance.GetNeedDetails(rewards[0].SubType);

                    spritePath = Util.GetNeedSprite(needDetails.Need.Name);
                }
            }
        }

        // The icon is set only while its object is active. The callback sizes it to 70 high and
        // repositions the table again, since the loaded sprite arrives after the immediate
        // reposition below.
        if (spritePath != null && effectIcon.gameObject.activeSelf)
        {
            ManagerBase<AtlasManager>.Instance.SetSprite(effectIcon, spritePath, () =>
            {
                effectIcon.MakePixelPerfect();
                effectIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                effectIcon.height = 70;

                RepositionInfoTable();
            });
        }


        RepositionInfoTable();
    }

    private void RefreshBoosterItemQuantity()
    {
        // Shows e.g. "x3", and a count of zero or less switches the label's effect colour.
        var targetItemQuantity = ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(targetBooster);

        boosterQuantityLabel.text = "x" + targetItemQuantity;
        boosterQuantityLabel.effectColor = targetItemQuantity > 0 ? ColorHelper.HexStrToColor("581F1F") : ColorHelper.HexStrToColor("AD1010");
    }

    private void RefreshCraftButtons()
    {
        // Both buttons are hidden first so exactly one is visible afterwards: the ingredient craft
        // button when the recipe can be produced, otherwise the gem one with its price.
        craftButton.SetActive(false);
        craftWithGemButton.SetActive(false);

        if (targetRecipe.canBeProduced())
        {
            craftButton.SetActive(true);
        }
        else
        {
            craftWithGemButton.SetActive(true);
            RefreshCraftWithGemLabel();
        }
    }

    private void RefreshCraftWithGemLabel()
    {
        // Fills the "price" placeholder of the localized text with the recipe's gem price.
        craftWithGemQuantityLabel.GetComponent<LocalizedLabelUI>().SetLocalizationTextKey("ui.popup.collection.booster.gemcraftbutton.price", "price", targetRecipe.getGemCraftPrice().ToString());
    }

    private void RefreshUseButton()
    {
        // The use button is visible only while at least one booster is owned.
        if (ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(targetBooster) <= 0)
        {
            useBotton.gameObject.SetActive(false);
        }
        else
        {
            useBotton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The string argument is ignored. It lets this method be registered as the text-refreshed
    /// callback in Start and still be called with no argument elsewhere.
    /// </summary>
    private void RepositionInfoTable(string ignore = null)
    {
        infoTable.Reposition();
    }

    private void SetAlphaToShineEffects(float alphaValue)
    {
        foreach (var shineEffect in shineEffects)
        {
            shineEffect.alpha = alphaValue;
        }
    }

    private IEnumerator ShineEffectRoutine()
    {
        // The transforms are cached once so the per-frame loop doesn't fetch them on every frame.
        Transform[] shineTransforms = new Transform[shineEffects.Length];

        for (int i = 0; i < shineEffects.Length; i++)
            shineTransforms[i] = shineEffects[i].transform;

        // This loop runs until OnEnable or OnDisable stops it. Sprite i turns at speed/(i+1) with
        // alternating sign; e.g. speed 10 gives +10, -5 and +3.33 degrees per second for three
        // sprites.
        while (true)
        {
            for (int i = 0; i < shineTransforms.Length; i++)
            {
                shineTransforms[i].Rotate(Vector3.forward * Time.deltaTime * shineEffectRotationSpeed / (i + 1) * (i % 2 == 0 ? 1 : -1));
            }

            yield return null;
        }
    }

    private IEnumerator ShineForSeconds(float shineSeconds)
    {
        // Fade-in: for shineSeconds, each frame moves the alpha 10% of the way toward 1 (0, 0.1,
        // 0.19, ...), so the rate depends on frame rate. The first sprite's alpha drives all of
        // them, so shineEffects must not be empty.
        while (shineSeconds >= 0)
        {
            SetAlphaToShineEffects(Mathf.Lerp(shineEffects[0].alpha, 1f, 0.1f));
            shineSeconds -= Time.deltaTime;
            yield return null;
        }

        // Fade-out: each frame moves the alpha 10% toward 0 until it is below 0.05, and it is then
        // snapped to 0 so no faint shine remains.
        while (shineEffects[0].alpha >= .05d)
        {
            SetAlphaToShineEffects(Mathf.Lerp(shineEffects[0].alpha, 0f, 0.1f));
            yield return null;
        }

        SetAlphaToShineEffects(0f);
    }

    private void Start()
    {
        Init();

        // Whenever either label's text is refreshed, the info table is repositioned to fit it.
        boosterNameLabel.GetComponent<LocalizedLabelUI>().AddOnTextRefreshed(RepositionInfoTable);
        boosterDescriptionLabel.GetComponent<LocalizedLabelUI>().AddOnTextRefreshed(RepositionInfoTable);

        foreach (var shineEffect in shineEffects)
            shineEffect.width = 550;

        // Deactivating here triggers OnDisable, which stops the rotation started by OnEnable and
        // hides the shine.
        gameObject.SetActive(false);
    }

    #region Collection Subscriber Methods

    public void CancelSubscription()
    {
        // Removal is skipped when CollectibleItemManager is not active.
        if (ManagerBase<CollectibleItemManager>.IsManagerActive())
            ManagerBase<CollectibleItemManager>.Instance.RemoveDelegate(this);
    }

    public void OnPlayerItemChange(int itemId, int oldValue, int newValue)
    {
        // A change to the booster's own count updates its label and use button. A change to any
        // ingredient updates the craft buttons, since it can change whether the recipe can be
        // produced. Both can apply to the same item.
        if (itemId == targetBooster.ItemInfo.Id)
        {
            RefreshBoosterItemQuantity();
            RefreshUseButton();
        }

        var isCraftButtonNeedToRefresh = false;
        foreach (var ingredientIdWithQuantity in targetRecipe.requiredCollectibleItemIdWithQuantities)
        {
            if (itemId == ingredientIdWithQuantity.ItemId)
            {
                isCraftButtonNeedToRefresh = true;
                break;
            }
        }

        if (isCraftButtonNeedToRefresh)
        {
            RefreshCraftButtons();
        }
    }

    public void OnPlayerTypeStorageChange(int typeId, int oldLevel, int newLevel)
    { }

    public void Subscribe()
    {
        ManagerBase<CollectibleItemManager>.Instance.AddDelegate(this);
    }

    #endregion Collection Subscriber Methods

    #region IPoolable

    public void PrepareForPool()
    {
        // Releases the atlas held for the booster image, then recycles each spawned ingredient row
        // and forgets them, so the next ResetInformation starts from an empty list.
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(boosterImage);

        for (int i = 0; i < recycleList.Count; i++)
        {
            recycleList[i].PrepareForPool();
        }

        recycleList.Clear();
    }

    #endregion IPoolable

    public void ResetInformation()
    {
        // Without a recipe nothing is refreshed. targetBooster may still hold the booster from an
        // earlier call, which affects only the log text.
        if (targetRecipe == null)
        {
            LogManager.Instance.logError((targetBooster != null ? targetBooster.ItemInfo.Name + ": " + targetBooster.ItemInfo.Id : "Booster") + " doesn't have a recipe");
            return;
        }

        // Every later step depends on this lookup; if it returns null, the panel is left as it
        // was.
        targetBooster = ManagerBase<CollectibleItemManager>.Instance.GetItem(targetRecipe.producedBoosterId);

        if (targetBooster == null)
        {
            LogManager.Instance.logError("Provided TargetBooster is null");
            return;
        }

        boosterNameLabel.GetComponent<LocalizedLabelUI>().SetLocalizationTextKey(targetBooster.ItemInfo.Name);
        boosterDescriptionLabel.GetComponent<LocalizedLabelUI>().SetLocalizationTextKey(targetBooster.Description);

        // These refreshes all read targetBooster and targetRecipe, so they run only after both
        // checks pass.
        RefreshBoosterItemQuantity();
        RefreshUseButton();
        RefreshCraftButtons();
        RefreshAffectInfo();

        ManagerBase<AtlasManager>.Instance.SetSprite(boosterImage, targetBooster.ItemInfo.Thumbnail);

        // If the ingredient prefab can't be loaded, the grid gets no rows, but the rest of the
        // panel is already filled.
        var ingredientPrefab = Resources.Load<GameObject>("Prefabs/PopUpParts/CollectionPopUp/IngredientUI");
        if (ingredientPrefab == null)
        {
            return;
        }

        // Rows are appended to recycleList without clearing it. PrepareForPool must run before
        // another ResetInformation, or the old rows stay in the grid beside the new ones.
        foreach (var requiredIngredient in targetRecipe.requiredCollectibleItemIdWithQuantities)
        {
            var ingredientObject = ingredientPrefab.SpawnUi(ingredientGrid.gameObject);

            var ingredientUI = ingredientObject.GetComponent<IngredientUI>();
            ingredientUI.setTargetItemWithQuantity(requiredIngredient);
            ingredientUI.ResetInformation();

            recycleList.Add(ingredientObject);
        }

        // The grid is repositioned once, after all rows are spawned.
        ingredientGrid.Reposition();
    }
}
