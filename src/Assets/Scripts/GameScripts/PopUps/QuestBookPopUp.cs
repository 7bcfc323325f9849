/*
 * Quest book popup with quest and achievement tabs. Start wires the close tween, logs an action,
 * waits to the end of the frame and then activates the tab chosen in its data.
 */
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public class QuestBookPopUp : PopUpBase
{
    public TabButton achievementTab;
    public TabButton questTab;
    public UIButton closeButton;

    public enum QuestBookTabType
    {
        None,
        Quest,
        Achievement
    }

    public class PopUpData : PopUpDataBase
    {
        public QuestBookPopUp.QuestBookTabType selectedTab;
        public bool shouldScrollAtPreviousState;
    }

    /// <summary>
    /// Empties both list loaders, including inactive children, before the popup is destroyed.
    /// </summary>
    public void CloseButtonClicked()
    {
      gameObject.GetComponentsInChildren<QuestMenuLoader>(true)[0].DeleteQuests();
      gameObject.GetComponentsInChildren<AchievementMenuLoader>(true)[0].RemoveAllAchivements();
      DestroyPopup();
    }

    private IEnumerator Start()
    {
        Init();

        closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
        // CloseButtonClicked runs when the close tween finishes, not on the click itself.
        EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished,  CloseButtonClicked);

        SingletonComponent<LogManager>.Instance.logAction(1401000);

        yield return new WaitForEndOfFrame();

        // Achievement opens the achievement tab. Any other value, including None, opens the quest
        // tab.
        if ((popUpData as PopUpData).selectedTab == QuestBookTabType.Achievement)
        {
            if (achievementTab != null)
            {
                achievementTab.ActivateTab();
            }
        }
        else
        {
            if (questTab != null)
            {
                questTab.ActivateTab();
            }
        }
    }
}
