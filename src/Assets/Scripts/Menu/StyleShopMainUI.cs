/*
 * Runs the style shop screen: the avatar name, the gender toggles and two exits, the back button
 * and the first-time done button. Start loads name and gender from Flux common data, applies the
 * gender to the shop and toggles, and keeps a copy of the character config so that leaving can
 * tell whether anything changed. Both exits end in ChangeRoom, which saves the name, refreshes the
 * character, saves the wardrobe, writes name and gender back to Flux data and moves to the map
 * room. The name is also kept in PlayerPrefs under EvlevoName.
 */
using FluxCore;
using FluxCore.DataGenerator;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class StyleShopMainUI : MonoBehaviour
{
    private bool _isFirstScene;

    /// <summary>
    /// Copy taken in Start; BackToMapButtonClicked compares the live config against it.
    /// </summary>
    private CharacterConfig entryCharacterConfig;
    private GenderType gender;
    private string evlevoName;
    private StyleShop shop;
    public CharacterConfigController charConfigController;
    public UILabel nameLabel;
    public UILabel savedLabel;
    public UISprite editSprite;
    public UIToggle FemaleToggle;
    public UIToggle MaleToggle;

    private void Awake()
    {
        _isFirstScene = GameManager.IsActiveScene("StyleShop_FirstTime");
    }

    /// <summary>
    /// Has three outcomes. Unbought items open a pop-up that receives this screen and the list.
    /// Otherwise a changed config asks for confirmation and leaves only on accept. Otherwise the
    /// character is synced with the wardrobe and the screen is left at once.
    /// </summary>
    public void BackToMapButtonClicked()
    {
        SingletonComponent<LogManager>.Instance.logAction(2202000);

        RefreshConfigController();

        //check if user has set any unbought items.
        var unboughtItems = charConfigController.GetUnboughtCustomizableItems();
        if (unboughtItems.Count > 0)
        {
            var popUpMeta = new PopUpMeta
            {
                Data = new UnboughtItemsPopUp.PopUpData
                {
                    StyleShopUi = this,
                    UnboughtItems = unboughtItems
                }
            };
            ManagerBase<PopUpManager>.Instance.CreatePopUp("UnboughtItemsPopUp", popUpMeta);
        }
        else if (!entryCharacterConfig.IsEqual(charConfigController.charConfig))
        {
            //show confirm change popup if anything changes.
            var popUpMeta = new PopUpMeta
            {
                Data = new ConfirmationPopUp.PopUpData
                {
                    Title = "ui.popup.styleshop.confirm.title",
                    Message = "ui.popup.styleshop.confirm.description",
                    AcceptText = "ui.popup.styleshop.confirm.acceptbutton.label",
                    AcceptDelegate = new EventDelegate(() =>
                    {
                        charConfigController.SyncCharacterWithWardrobe();
                        StartCoroutine(ChangeRoom());
                    }),
                    DeclineText = "ui.popup.styleshop.confirm.declinebutton.label"
                }
            };
            ConfirmationPopUp.CreatePopUp(popUpMeta);
        }
        else
        {
            charConfigController.SyncCharacterWithWardrobe();
            StartCoroutine(ChangeRoom());
        }
    }

    /// <summary>
    /// Each unbought item is added to the wardrobe and awards style points equal to its price
    /// converted to gems. The character is then synced and marked as base, and the
    /// FirstCustomization preference is set to 1 before leaving.
    /// </summary>
    public void DoneAcceptCallback()
    {
        var unboughtItems = charConfigController.GetUnboughtCustomizableItems();
        foreach (var item in unboughtItems)
        {
            ManagerBase<WardrobeManager>.Instance.AddWardrobeElement(item, 3107030, item.ItemInfo.Id, true, false);
            var convertedAmount = ManagerBase<InventoryManager>.Instance.ConvertCurrency(item.ItemInfo.Price, CurrencyTypes.GEM).Amount;
            ManagerBase<ScoreManager>.Instance.AddScore(ScoreType.StylePoint, convertedAmount, 3107030, item.ItemInfo.Id);
        }

        charConfigController.SyncCharacterWithWardrobe();
        charConfigController.isBaseCharacter = true;
        PlayerPrefs.SetInt("FirstCustomization", 1);
        SingletonComponent<LogManager>.Instance.logAction(3107030);
        StartCoroutine(ChangeRoom());
    }

    /// <summary>
    /// Ignored while the character is busy or the shop platform is not ready. The StylePanel slides
    /// back while the pop-up is open, and declining slides it forward again; the pop-up stays open
    /// after accept.
    /// </summary>
    public void DoneButtonClicked()
    {
        if (ManagerBase<CharacterManager>.Instance.IsCharacterBusy() || !shop.IsPlatformReady())
        {
            return;
        }

        SingletonComponent<TutorialManager>.Instance.Endtutorial();

        SingletonComponent<LogManager>.Instance.logAction(3107000);
        RefreshConfigController();

        var firstTimeConfirmationwPanel = GameObject.Find("StylePanel");
        var tweenPos = firstTimeConfirmationwPanel.GetComponent<TweenPosition>();
        tweenPos.PlayReverse();

        var popUpMeta = new PopUpMeta
        {
            Data = new ConfirmationPopUp.PopUpData
            {
                ShowCrossButton = false,
                Title = "ui.popup.firsttimestyleconfirmation.title",
                Message = "ui.popup.firsttimestyleconfirmation.description",
                AcceptText = "ui.popup.firsttimestyleconfirmation.okbutton.label",
                AcceptDelegate = new EventDelegate(() =>
                {
                    SingletonComponent<LogManager>.Instance
                        .logAction(3107010);
                    DoneAcceptCallback();
                }),
                CloseOnAccept = false,
                DeclineText = "ui.popup.firsttimestyleconfirmation.declinebutton.label",
                DeclineDelegate = new EventDelegate(() =>
                {
                    SingletonComponent<LogManager>.Instance
                        .logAction(3107020);
                    tweenPos.PlayForward();
                })
            }
        };
        ConfirmationPopUp.CreatePopUp(popUpMeta);
    }

    /// <summary>
    /// UIToggle.current is the toggle that raised the event. Switching a toggle off is ignored, and
    /// any toggle other than MaleToggle means female. The log code depends on whether this is the
    /// first-time scene.
    /// </summary>
    public void GenderChange()
    {
        if (UIToggle.current.value)
        {
            if (MaleToggle == UIToggle.current)
            {
                gender = GenderType.Male;
            }
            else
            {
                gender = GenderType.Female;
            }

            var logAction = _isFirstScene ? 3106000 : 2210010;
            SingletonComponent<LogManager>.Instance.logAction(logAction);
            if (shop != null)
            {
                shop.SetGender(gender);
            }
        }
    }

    /// <summary>
    /// The random name is shown in the label and saved at once.
    /// </summary>
    public void RandomNameButtonClicked()
    {
        var logAction = _isFirstScene ? 3101020 : 2209030;
        SingletonComponent<LogManager>.Instance.logAction(logAction);
        var tempName = GenerateRandomName();
        nameLabel.text = tempName;
        SaveName(tempName);
    }

    /// <summary>
    /// Empty names are not saved. The text is also passed to ActivateCheat, and a name equal to the
    /// CheatKey setting is replaced by a random name instead of being kept.
    /// </summary>
    public void SaveEvlevoName()
    {
        if (nameLabel != null && !string.IsNullOrEmpty(nameLabel.text))
        {
            var logAction = _isFirstScene ? 3101030 : 2209020;
            SingletonComponent<LogManager>.Instance.logAction(logAction);

            ManagerBase<GameManager>.Instance.ActivateCheat(nameLabel.text, true);

            if (nameLabel.text == ManagerBase<GameManager>.Instance.GetGameSettingString("CheatKey"))
            {
                RandomNameButtonClicked();
            }
            else
            {
                SaveName(nameLabel.text);
            }
        }
    }

    /// <summary>
    /// The name is saved before SaveFluxData runs, so the written data holds it, and the room
    /// change waits for RefreshEvlevo to finish.
    /// </summary>
    private IEnumerator ChangeRoom()
    {
        SaveEvlevoName();
        yield return StartCoroutine(charConfigController.RefreshEvlevo());

        //save wardrobe.
        ManagerBase<WardrobeManager>.Instance.Save();
        //save flux data for any name changes.
        SaveFluxData();

        //go to map.
        ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, true, true);
    }

    /// <summary>
    /// Joins two entries from nameList with a space, drawing the second again until it differs from
    /// the first.
    /// </summary>
    private string GenerateRandomName()
    {
        string tempName;
        var rand = DressUpConstants.nameList.GetRandomElement();
        var lead = DressUpConstants.nameList.GetRandomElement();
        tempName = rand + " " + lead;
        while (rand == lead)
        {
            lead = DressUpConstants.nameList.GetRandomElement();
            tempName = rand + " " + lead;
        }

        return tempName;
    }

    /// <summary>
    /// When LoadFluxData gave no name, the EvlevoName preference is read and saved again through
    /// SaveName. Without that preference, a random name is made but not stored here.
    /// </summary>
    private string GetEvlevoName()
    {
        if (evlevoName == null)
        {
            if (PlayerPrefs.HasKey("EvlevoName"))
            {
                SaveName(PlayerPrefs.GetString("EvlevoName"));
            }
            else
            {
                evlevoName = GenerateRandomName();
            }
        }

        return evlevoName;
    }

    /// <summary>
    /// Falls back to the CharacterManager's controller when none was assigned in the inspector.
    /// </summary>
    private void RefreshConfigController()
    {
        if (charConfigController == null)
        {
            charConfigController = ManagerBase<CharacterManager>.Instance.charConfigController;
        }
    }

    /// <summary>
    /// Besides storing the name, this shows the saved label for 0.9 seconds and hides the edit
    /// sprite for 1.2 seconds when savedLabel is assigned. It also marks the UIInput's current
    /// value as saved.
    /// </summary>
    private void SaveName(string name)
    {
        evlevoName = name;
        PlayerPrefs.SetString("EvlevoName", evlevoName);
        PlayerPrefs.Save();

        if (savedLabel != null)
        {
            savedLabel.GetComponent<LabelFadeInOut>().ShowLabelFor(0.9f);
            editSprite.GetComponent<SpriteFadeInOut>().HideSpriteFor(1.2f);
        }

        var uInput = gameObject.GetComponent<UIInput>();
        if (uInput != null)
        {
            uInput.savedAs = uInput.value;
        }
    }

    /// <summary>
    /// LoadFluxData must run before the shop and toggles get the gender. The tutorial starts after
    /// a one-second wait.
    /// </summary>
    private IEnumerator Start()
    {
        LoadFluxData(); //load away name.

        shop = FindObjectOfType<StyleShop>();
        shop.SetGender(gender);
        MaleToggle.Set(gender == GenderType.Male);
        FemaleToggle.Set(gender == GenderType.Female);

        RefreshConfigController();

        // save a deep copy of character config.
        entryCharacterConfig = new CharacterConfig(charConfigController.charConfig);

        if (nameLabel != null)
        {
            nameLabel.text = GetEvlevoName();
            SaveEvlevoName();
        }

        yield return new WaitForSeconds(1f);

        // Tutorial
        SingletonComponent<TutorialManager>.Instance.StartTutorial(TutorialType.StyleShopTutorial);
    }

    /// <summary>
    /// Without common data, the name and gender keep their current values.
    /// </summary>
    private void LoadFluxData()
    {
        var commonData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>("Common");
        if (commonData != null)
        {
            evlevoName = commonData.EvlevoName;
            gender = (GenderType)commonData.Gender;
        }
    }

    /// <summary>
    /// Gender is always written, the name only when one is set, and the data is then synced under
    /// Common.
    /// </summary>
    private void SaveFluxData()
    {
        var commonData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>("Common");
        if (commonData != null)
        {
            if (evlevoName != null)
            {
                commonData.EvlevoName = evlevoName;
            }

            commonData.Gender = (int)gender;
            SingletonComponent<DataManager>.Instance.SyncFluxData("Common", commonData, false);
        }
    }
}
