using System.Collections;

using FluxCore;

using UnityEngine;


/// <summary>
/// This class focus on certain UI in the Skills Panel by visually playing animation to point at the UI
/// </summary>
[RequireComponent(typeof(SkillsPopUpTabLoader))]
public class SkillsPopUpFocusControl : FocusUIBase
{
    private SkillsPopUpTabLoader skillsPopUpTabLoader = null;

    public SkillsPopUpFocusControl()
    {
    }

    protected SkillsPopUpTabLoader SkillsPopUpTabLoader
    {
        get
        {
            if (skillsPopUpTabLoader == null)
            {
                skillsPopUpTabLoader = GetComponent<SkillsPopUpTabLoader>();
            }
            return skillsPopUpTabLoader;
        }
    }

    protected override IEnumerator FocusRoutine(object target)
    {
        if (target == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Given focus target is null", LogPriority.C);
            yield break;
        }
        if (target is SkillType)
        {
            // Waits one frame before reading the tab grid.
            yield return null;
            SkillType targetSkillType = (SkillType)target;
            GameObject gridGameObject = SkillsPopUpTabLoader.GetSkillTabButtonGrid().gameObject;
            ScrollViewFocus scrollViewFocus = gridGameObject.GetComponentInParent<ScrollViewFocus>();
            // Includes inactive tab buttons. Only the first tab whose skill type matches is
            // selected, then the loop stops.
            foreach (SkillTabButtonController skillTabButtonController in gridGameObject.GetComponentsInChildren<SkillTabButtonController>(true))
            {
                if (skillTabButtonController.ToDisplaySkill.SkillInfo.Type == targetSkillType)
                {
                    //find the TabButton that found the matching skillTabButtonController
                    //force force it on click on its unselected button component
                    TabButton toSelectTabButton = skillTabButtonController.GetComponent<TabButton>();
                    // Selecting means clicking the unselected button; the widget search below then
                    // reads the selectedButton.
                    toSelectTabButton.unselectedButton.GetComponentInChildren<UIButton>(true).ForceOnClick();
                    //find the biggiest (in terms of world size) UI Widget we can find within the
                    //selectedButton to used it as frame of reference when focusing our scroll view
                    //onto it
                    UIWidget biggestWidget = null;
                    // Widgets are compared by localSize magnitude, which ignores scale. E.g.
                    // 300x100 (about 316) beats 200x200 (about 283). On a tie the earlier widget
                    // is kept.
                    foreach (UIWidget uiWidget in toSelectTabButton.selectedButton.GetComponentsInChildren<UIWidget>(true))
                    {
                        if (biggestWidget == null)
                        {
                            biggestWidget = uiWidget;
                            continue;
                        }
                        if (uiWidget.localSize.magnitude > biggestWidget.localSize.magnitude)
                        {
                            biggestWidget = uiWidget;
                        }
                    }
                    // Scrolling is skipped when no widget was found or no ScrollViewFocus exists
                    // in the grid's parents.
                    if (biggestWidget != null && scrollViewFocus != null)
                    {
                        scrollViewFocus.ScrollToGetInViewWithSpring(biggestWidget);
                    }
                    //break since we found it
                    break;
                }
            }
        }
        else
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[]{"Given focus target is of unsupported type: ", target.GetType().ToString()}), LogPriority.C);
            yield break;
        }
    }
}
