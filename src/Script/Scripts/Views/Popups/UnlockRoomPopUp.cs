/*
 * Popup for unlocking a room. Start takes RoomInfo from PopUpData or from the serialized field. It
 * builds one row for each requirement that is not a price cost, plus a coin price row, sizes the
 * background to the grid and picks the buy button. Each buy method asks HouseManager to unlock by
 * FileName; on success it refreshes the room buttons under the bottom anchor, closes this popup,
 * opens UnlockedPopUp and plays a sound. PrerequisitesAreUpdated reruns the button choice.
 */
using System;
using com.calnero.sounds;
using com.calnero.xml;
using FluxCore;
using UnityEngine;

/// <summary>
///   This PopUp appears when we want to buy a new room. It shows
///   the prices, requirements and buying current again.
/// </summary>
public class UnlockRoomPopUp : PopUpBase, IHavePrerequisites
{
    public UIButton closeButton;
    /// <summary>
    /// Can be set in the inspector; PopUpData replaces it when present.
    /// </summary>
    public RoomInfo roomInfo;

    [SerializeField]
    private GameObject coinBuyButton;
    
    [SerializeField]
    private GameObject gemBuyButton;

    [SerializeField]
    private UILabel gemQuantityLabel;

    [SerializeField]
    private UISprite innerBackground;
    
    [SerializeField]
    private GameObject priceCostTemplate;

    [SerializeField]
    private UIGrid requirementGrid;

    [SerializeField]
    private GameObject requirementTemplate;

    /// <summary>
    ///   When user wants to buy via gems, after hitting on the button this method  will be called.
    /// </summary>
    public void buyViaCashButton()
    {
        // When the unlock fails, nothing changes and the popup stays open.
        bool unlocked = ManagerBase<HouseManager>.Instance.UnlockRoomViaGem(roomInfo.FileName);
        if (unlocked)
        {
            // Including inactive children means hidden room buttons are refreshed as well.
            foreach (HousePopUpRoomButtonUI each in Util
                .FindAnchor(UIAnchor.Side.Bottom)
                .GetComponentsInChildren<HousePopUpRoomButtonUI>(true))
            {
                each.RefreshState();
            }

            // This popup is destroyed before UnlockedPopUp is requested.
            DestroyPopup();
            UnlockedPopUp.Create("unlockroom.newroom", "unlockroom.newroom.description",
                new SpritePath("UncompressedThumbnails", "HouseUnlockedIcon"));

            SingletonComponent<SoundManager>.Instance.PlaySound("sfx_room_unlock", false);
        }
    }

    /// <summary>
    ///   When user wants to buy via requirements, after hitting on the button this method will be called.
    /// </summary>
    public void buyViaRequirementsButton()
    {
        // Same success path as the gem purchase, but the unlock goes through requirements.
        bool unlocked = ManagerBase<HouseManager>.Instance.UnlockRoomViaRequirements(roomInfo.FileName);
        if (unlocked)
        {
            foreach (
                HousePopUpRoomButtonUI each in
                    Util.FindAnchor(UIAnchor.Side.Bottom).GetComponentsInChildren<HousePopUpRoomButtonUI>(true))
            {
                each.RefreshState();
            }

			DestroyPopup();
			UnlockedPopUp.Create("unlockroom.newroom", "unlockroom.newroom.description",
				new SpritePath("UncompressedThumbnails", "HouseUnlockedIcon"));

			SingletonComponent<SoundManager>.Instance.PlaySound("sfx_room_unlock", false);
        }
    }

    public void PrerequisitesAreUpdated()
    {
        DecideButtonState();
    }

    /// <summary>
    ///   After hitting on the close buton DestroyPopup is called.
    /// </summary>
    private void CloseButtonClicked()
    {
        DestroyPopup();
    }

    private void DecideButtonState()
    {
        // canBeUnlocked stays true only if every requirement that is not a price cost passes;
        // after the first failure, the flag stops further checks. Price costs are not checked
        // here.
        bool canBeUnlocked = true;
        roomInfo.Requirements.FindAll(r => r.Type != RequirementType.PriceCost).ForEach(r =>
        {
            if (canBeUnlocked && !r.CheckRequirement())
            {
                canBeUnlocked = false;
            }
        });

        // Resetting both buttons and re-enabling the coin collider keeps an earlier disabled state
        // from carrying over between calls.
        gemBuyButton.SetActive(false);
        coinBuyButton.SetActive(false);
        coinBuyButton.GetComponent<Collider>().enabled = true;

        // All met shows the coin button; unmet but cash-unlockable shows only the gem button;
        // otherwise the coin button shows with its collider off, so it can't be pressed.
        if (canBeUnlocked)
        {
            coinBuyButton.SetActive(true);
        }
        else
        {
            var isUnlockable = roomInfo.IsCashUnlockable();
            if (isUnlockable)
            {
                gemBuyButton.SetActive(true);
            }
            else
            {
                coinBuyButton.SetActive(true);
                coinBuyButton.GetComponent<Collider>().enabled = false;
            }
        }
    }

    /// <summary>
    ///   The little plus icon in cash buying grid will be crated with the two following methods.
    /// </summary>
    private GameObject GetPlusIcon(GameObject parent)
    {
        // A new UISprite object is parented to the given object, its scale reset to one, given the
        // plus sprite and sized pixel-perfect.
        var plusIcon = new GameObject("PlusIcon", typeof(UISprite));
        plusIcon.transform.parent = parent.transform;
        plusIcon.transform.localScale = Vector3.one;
        ManagerBase<AtlasManager>.Instance.SetSprite(plusIcon.GetComponent<UISprite>(),
            new SpritePath("MainUI", "Scoreboard/PlusIconBorderless"));
        plusIcon.GetComponent<UISprite>().MakePixelPerfect();

        return plusIcon;
    }

    private GameObject GetPlusIcon(GameObject parent, Vector2 size)
    {
        GameObject plusIcon = GetPlusIcon(parent);
        // Overrides the pixel-perfect size and truncates the floats, so 24.7 × 24.7 becomes 24 ×
        // 24.
        plusIcon.GetComponent<UISprite>().SetDimensions((int)size.x, (int)size.y);

        return plusIcon;
    }

    private void Start()
    {
        Init();
        // The close tween plays on this popup, and CloseButtonClicked runs when it finishes, so
        // the popup is destroyed after its close animation.
        closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
        EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, CloseButtonClicked);

        var data = popUpData as PopUpData;
        if (data != null)
        {
            roomInfo = data.RoomInformation;
        }

        // With neither data nor a serialized room, setup stops and the buttons keep their prefab
        // state.
        if (roomInfo == null)
        {
            SingletonComponent<LogManager>.Instance.logError("No room info provided");
            return;
        }

        roomInfo.Requirements.FindAll(r => r.Type != RequirementType.PriceCost).ForEach(r =>
        {
            var requirementUI = NGUITools.AddChild(requirementGrid.gameObject, requirementTemplate)
                .GetComponent<RequirementUI>();
            // Rows are named after their requirement type.
            requirementUI.gameObject.name = "Requirement_" + r.Type;
            requirementUI.requirement = r;
            requirementUI.TranslationPrefix = "ui.popup.unlockroom.requirement.";
        });

        // A price row is added only when the room has a coin cost.
        if (roomInfo.HasCoinCost())
        {
            var priceCostUI = NGUITools.AddChild(requirementGrid.gameObject, priceCostTemplate)
                .GetComponent<PriceCostUI>();
            priceCostUI.currencyCost = roomInfo.GetPriceCurrency(CurrencyTypes.Coin);
            priceCostUI.TranslationPrefix = "ui.popup.unlockroom.pricecost.";
        }

        // Repositioning first means the bounds are measured on the laid-out grid.
        requirementGrid.Reposition();

        var bounds = NGUIMath.CalculateRelativeWidgetBounds(Util.FindRoot(false).transform, requirementGrid.transform);
        // Pads the grid bounds, 40 in width and 130 in height: bounds of 300.2 × 200 give 341 ×
        // 330.
        innerBackground.width = Mathf.CeilToInt(bounds.size.x + 40f);
        innerBackground.height = Mathf.CeilToInt(bounds.size.y + 130f);

        // The gem label shows the room's cash price.
        gemQuantityLabel.text = roomInfo.GetCashPrice().ToString();
        DecideButtonState();
    }

    public class PopUpData : PopUpDataBase
    {
        public RoomInfo RoomInformation;
    }
}
