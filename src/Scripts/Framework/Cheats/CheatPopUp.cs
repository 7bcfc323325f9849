/*
 * Builds a three-level cheat menu. Start fills categoryGrid, a category click fills cheatGrid with
 * its cheats and empties actionGrid, and a cheat click fills actionGrid with the keys of its
 * cheatActions. The chosen category, cheat and action name are kept in fields so that each later
 * click and the do button know what they apply to. The do button acts only once both a cheat and
 * an action have been chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The cheat menu that CheatHelper opens: a button for each cheat category, then for each cheat of the chosen category
/// and each of its actions, made from the button template; a chosen action sets up the input field, and the do button
/// runs it on the field's value.
/// </summary>
public class CheatPopUp : PopUpBase
{
    public UIGrid categoryGrid;
    public UIGrid cheatGrid;
    public UIGrid actionGrid;
    public GameObject buttonTemplate;
    public UIInput inputField;
    public UIButton doButton;

    private List<CheatCategory> categories;
    private CheatCategory selectedCategory;
    private CheatEntityBase selectedCheat;
    private string selectedActionName;

    private static List<CheatCategory> CreateCategories()
    {
        // Rebuilt on each Start; the Tutorial category gets one TutorialResetCheat for each
        // TutorialType value.
        return new List<CheatCategory>
        {
            new CheatCategory("General", new CoinCheat(), new CharacterCheat(), new CommunityCheat(), new TimerCheat(), new ShowMenuItemsCheat(), new CloseUICheat()),
            new CheatCategory("Room", new EmptyRoomCheat(), new ShowRoomCheat(), new TestRoomCheat()),
            new CheatCategory("Item", CheatAll.CreateAll(CollectibleItemCheat.CreateItemCheatList())),
            new CheatCategory("Skill", CheatAll.CreateAll(SkillCheat.CreateSkillCheatList())),
            new CheatCategory("Animation", AnimationCheat.CreateAnimationCheatList()),
            new CheatCategory("Tutorial", CheatAll.CreateAll(Enum.GetValues(typeof(TutorialType)).Cast<TutorialType>().Select(t => (CheatEntityBase)new TutorialResetCheat(t)).ToList())),
            new CheatCategory("Settings", CheatAll.CreateAll(SettingsCheat.CreateCheatList())),
            new CheatCategory("Server", ServerCheat.CreateCheatList())
        };
    }

    private void Start()
    {
        Init();
        categories = CreateCategories();
        // Category buttons are labelled with the category names, which CategoryClicked then looks
        // up again.
        ShowButtons(categoryGrid, categories.ConvertAll(category => category.Name), CategoryClicked);
        EventDelegate.Add(doButton.onClick, DoButtonClicked);
    }

    private void CategoryClicked(string categoryName)
    {
        selectedCategory = categories.Find(category => category.Name == categoryName);
        ShowButtons(cheatGrid, selectedCategory.GetCheatNames(), CheatClicked);
        // Passing an empty list clears the action buttons left from the previous cheat.
        ShowButtons(actionGrid, new List<string>(), ActionClicked);
    }

    private void CheatClicked(string cheatName)
    {
        selectedCheat = selectedCategory.GetCheatByName(cheatName);
        ShowButtons(actionGrid, new List<string>(selectedCheat.cheatActions.Keys), ActionClicked);
    }

    private void ActionClicked(string actionName)
    {
        selectedActionName = actionName;
        // Lets the action prepare the input field for the value it expects; the value itself is
        // read only when the do button is pressed.
        selectedCheat.cheatActions[actionName].ProcessInputField(inputField);
    }

    private void DoButtonClicked()
    {
        if (selectedCheat != null && selectedActionName != null)
        {
            selectedCheat.DoAction(selectedActionName, inputField.value);
        }
    }

    private void ShowButtons(UIGrid grid, List<string> names, Action<string> onClick)
    {
        // Old buttons are destroyed first so each grid shows only the current list.
        foreach (Transform child in grid.GetChildList())
        {
            NGUITools.Destroy(child.gameObject);
        }

        foreach (string buttonName in names)
        {
            GameObject button = NGUITools.AddChild(grid.gameObject, buttonTemplate);
            button.name = buttonName;
            // Activated because the clone takes the template's active state.
            button.SetActive(true);
            button.GetComponentInChildren<UILabel>().text = buttonName;
            // The lambda captures this iteration's name, so each button passes its own label to
            // onClick.
            EventDelegate.Add(button.GetComponent<UIButton>().onClick, () => onClick(buttonName));
        }
        // Lays out the new children in the grid.
        grid.Reposition();
    }
}
