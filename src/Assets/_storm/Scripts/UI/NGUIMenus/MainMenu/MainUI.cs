/*
 * Drives the main menu bar. Its button handlers open pop-ups, change game state, switch scenes or
 * rooms and log actions by numeric id. RebuildMenu clears the button table and fills it with
 * copies of named template children of partsRoot, taken from the normal or visit-mode list. It
 * then sizes the background and the slide-in tween from their total width. The decoration handlers
 * slide the decoration panel in, and when its tween finishes, DecorationPanelActionFinished
 * switches NGUI state and this menu's activation through the UI manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainUI : MonoBehaviour
{
    public UISprite background;
    public GameObject decorationPanel;
    public UITable table;

    /// <summary>
    /// When set, Start builds the buttons; otherwise RebuildMenu has to be called, e.g. from the
    /// context menu.
    /// </summary>
    [SerializeField]
    private bool buildMenuButtonsAtStart = false;

    //cached components

    private UITweener cachedDecorationPanel;

    /// <summary>
    /// Template objects keyed by child name; filled on the first GetPart call, and left null if
    /// partsRoot is missing.
    /// </summary>
    private Dictionary<string, GameObject> cachedParts;

    /// <summary>
    /// Its children are the templates copied into the table, and their names must match the
    /// MainMenuButtonType names.
    /// </summary>
    [SerializeField]
    private Transform partsRoot;

    //affected uis

    private readonly List<UITypes> affectedUiList = new List<UITypes>()
    {
        UITypes.ExperinceMenu,
    };

    //button lists

    private readonly List<MainMenuButtonType> buttonList = new List<MainMenuButtonType>()
    {
        MainMenuButtonType.Decoration,
        MainMenuButtonType.DressUp,
        MainMenuButtonType.Skills,
        MainMenuButtonType.Crafting,
    };

    /// <summary>
    /// Used in place of buttonList in visit mode; in both lists each enum value's name is looked up
    /// as a part name.
    /// </summary>
    private readonly List<MainMenuButtonType> visitButtonList = new List<MainMenuButtonType>()
    {
        MainMenuButtonType.Crafting
    };

    //button events

    public void AddEnergyButtonClicked()
    {
        BoosterOfferPopUp.CreateEnergyOffer();
    }

    public void BankButtonClicked()
    {
        ManagerBase<PopUpManager>.Instance.CreatePopUp("BankPopUp");
    }

    public void ChangeModeToAction()
    {
        ManagerBase<GameManager>.Instance.ChangeGameState(GameStateKeys.Action);
    }

    public void ChangeModeToDecoration()
    {
        // While pop-ups block input, a busy tween plays and nothing else happens;
        // DressUpButtonClicked does the same.
        if (ManagerBase<PopUpManager>.Instance.ShouldBlock)
        {
            TweenHelper.CreateBusyTween();
            return;
        }
        LogManager.Instance.logAction(2100000);

        // The tagged panel's tweener is found once and cached; Unity's object check makes the
        // lookup run again if that object was destroyed.
        if (!cachedDecorationPanel)
        {
            var panel = GameObject.FindWithTag("DecorationPanel");

            if (panel)
            {
                cachedDecorationPanel = panel.GetComponent<UITweener>();
            }
        }

        // The game state changes to Decoration only when a tweener was found.
        if (cachedDecorationPanel != null)
        {
            cachedDecorationPanel.PlayForward();
            ManagerBase<GameManager>.Instance.ChangeGameState(GameStateKeys.Decoration);
        }
    }

    public void CollectionsButtonClicked()
    {
        LogManager.Instance.logAction(2400000);
        ManagerBase<PopUpManager>.Instance.CreatePopUp("CollectionPopUp");
    }

    public void DecorationPanelActionFinished()
    {
        // Runs when the decoration panel tween ends. Back in its initial position means the panel
        // closed, so NGUI state is reset and this menu is activated; otherwise the menu is
        // deactivated, with the experience menu passed as affected.
        if (decorationPanel.GetComponent<TweenPosition>().IsInInitialState())
        {
            Util.ChangeNguiActiveState();
            ManagerBase<UIManager>.Instance.ActivateUI(gameObject, null, true, affectedUiList);
        }
        else
        {
            // If a pop-up opened while the panel slid in, the panel is closed again instead.
            if (ManagerBase<PopUpManager>.Instance.ActivePopUpCount > 0)
            {
                decorationPanel.GetComponent<DecorationPanelController>().ClosePanel(true);
                return;
            }
            Util.ChangeNguiActiveState(false, null, decorationPanel);
            ManagerBase<UIManager>.Instance.ActivateUI(gameObject, null, false, affectedUiList);
        }
    }

    public void DecorationStoreButtonClicked()
    {
        LogManager.Instance.logAction(2101000);

        ChangeModeToDecoration();
    }

    public void DressUpButtonClicked()
    {
        if (ManagerBase<PopUpManager>.Instance.ShouldBlock)
        {
            TweenHelper.CreateBusyTween();
            return;
        }
        LogManager.Instance.logAction(2200000);
        ManagerBase<GameManager>.Instance.LoadNextScene("StyleShop", true, "DefaultLoading");
    }

    public void FriendsButtonClicked()
    {
        LogManager.Instance.logAction(1200000);
        ManagerBase<PopUpManager>.Instance.CreatePopUp("FriendPopUp");
    }

    public void GoToHome()
    {
        // The extra action is logged only when leaving the TownCenter scene.
        if(SceneManager.GetActiveScene().name == "TownCenter")
            LogManager.Instance.logAction(1103090);
        ManagerBase<HouseManager>.Instance.ChangeRoom(String.Empty, RoomType.Room);
    }

    public void GoToHomeFromFarm()
    {
        // An idle character goes home at once. Otherwise a confirmation asks first, and only
        // accepting stops and clears all queued commands and then changes room.
        if (FarmPlayerController.Instance.IsCharacterIdle())
        {
            ManagerBase<HouseManager>.Instance.ChangeRoom(String.Empty, RoomType.Room);
        }
        else
        {
            ConfirmationPopUp.CreatePopUp(new PopUpMeta()
            {
                Data = new ConfirmationPopUp.PopUpData()
                {
                    Title = "ui.menu.farm.queueexists.title",
                    Message = "ui.menu.farm.queueexists.description",
                    CloseOnAccept = false,
                    AcceptText = "ui.menu.farm.queueexists.acceptbutton.label",
                    AcceptDelegate = new EventDelegate(delegate
                    {
                        FarmPlayerController.Instance.StopAndClearAllCommands();
                        ManagerBase<HouseManager>.Instance.ChangeRoom(String.Empty, RoomType.Room);
                    }),
                    DeclineText = "ui.menu.farm.queueexists.declinebutton.label"
                }
            });
        }
    }

    public void HouseButtonClicked()
    {
        LogManager.Instance.logAction(1300000);
        ManagerBase<PopUpManager>.Instance.CreatePopUp("HousePopUp");
    }

    public void MapButtonClicked()
    {
        // In visit mode the map button returns to the room instead of opening the town map.
        if (!ManagerBase<VisitManager>.Instance.IsVisitMode())
        {
            LogManager.Instance.logAction(1100000);
            ManagerBase<PopUpManager>.Instance.CreatePopUp("TownMapPopUp", new PopUpMeta()
            {
                AutoHideUi = false,
            });
        }
        else
        {
            ManagerBase<HouseManager>.Instance.ChangeRoom(String.Empty, RoomType.Room);
        }
    }

    public void QuestButtonClicked()
    {
        ManagerBase<PopUpManager>.Instance.CreatePopUp("QuestBookPopUp", new PopUpMeta()
        {
            Data = new QuestBookPopUp.PopUpData()
            {
                shouldScrollAtPreviousState = false,
                selectedTab = QuestBookPopUp.QuestBookTabType.Quest
            }
        });
    }

    [ContextMenu("RebuildMenu")]    
    public void RebuildMenu()
    {
        if (table == null)
        {
            SingletonComponent<LogManager>.Instance.logError(message: "Can't rebuild MainMenu. Table is null");
            return;
        }
        //destroy childs
        var tableAstransform = table.transform;

        // Each child is detached before Destroy, which takes effect only at frame end; this lowers
        // childCount so the loop ends, and old buttons are not counted with the new ones.
        while(tableAstransform.childCount > 0)
        {
            var child = tableAstransform.GetChild(0);
            child.parent = null;
            Destroy(child.gameObject);
        }
        
        //determine which list will use
        List<MainMenuButtonType> buttons;

        if (ManagerBase<VisitManager>.Instance.IsVisitMode())
        {
            buttons = visitButtonList;
        }
        else
        {
            buttons = buttonList;
        }

        //calculate total width            
        var difference = 0f;
        //add to table
        for (int i = 0, max = buttons.Count; i < max; i++)
        {
            var button = GetPart(buttons[i].ToString());           
            button.transform.parent = tableAstransform;

            // The widths of the added buttons are summed to size the bar.
            difference += NGUIMath.CalculateRelativeWidgetBounds(button.transform).size.x;
        }
        // 135 is added as extra width. E.g. four buttons 100 wide give 400 + 135 = 535, so the
        // background becomes 535 wide and the tween starts at x = -340 - 535 = -875.
        difference += 135;
        //set button width
        background.SetDimensions((int) difference, background.height);
        //reposition table
        table.Reposition();
        //set position tween
        GetComponent<TweenPosition>().from = new Vector3(-340f - difference, 0f, 0f);
    }

    public void SettingsButtonClicked()
    {
        ManagerBase<PopUpManager>.Instance.CreatePopUp("SettingsPopUp");
    }

    public void SkillsButtonClicked()
    {
        LogManager.Instance.logAction(2300000);
        ManagerBase<PopUpManager>.Instance.CreatePopUp("SkillsPopUp");
    }    

    //privates  

    private GameObject GetPart(string partName)
    {
        // Templates load on the first call.
        if (cachedParts == null)
        {
            LoadParts();
        }

        // An unknown name is logged and null is returned.
        if (!cachedParts.ContainsKey(partName))
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[] { partName, " doesn't exists in cached parts" }));
            return null;
        }

        // The template is copied as a child of this object, and RebuildMenu then moves it under
        // the table; the copy is activated, so templates can stay inactive.
        var partGameobject = NGUITools.AddChild(gameObject, cachedParts[partName]);
        partGameobject.SetActive(true);

        return partGameobject;
    }

    private void LoadParts()
    {
        if (partsRoot == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Parts root is null. Can't cache");
            return;
        }

        cachedParts = new Dictionary<string, GameObject>();

        foreach (Transform part in partsRoot)
        {
            // Dictionary.Add throws if two children have the same name.
            cachedParts.Add(part.name, part.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Duplicates are removed while keeping first-seen order, so no button type is added twice.
        var uniqueButtonList = buttonList.Distinct().ToList();
        buttonList.Clear();
        buttonList.AddRange(uniqueButtonList);

        // The panel found by tag through UIManager replaces any value set in the inspector.
        decorationPanel = ManagerBase<UIManager>.Instance.GetPanelByTag("DecorationPanel");

        // Falls back to the first UITable in this object or its children.
        if(table == null)
            table = gameObject.GetComponentInChildren<UITable>();

        if (buildMenuButtonsAtStart)
        {
            RebuildMenu();
        }
    }
}
