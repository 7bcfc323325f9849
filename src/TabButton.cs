/*
 * Connects a tab button to a TabController. Start finds the controller among ancestors and takes
 * the panel from the only child, registers them under this object's instance ID, then wires a
 * click to ActivateTab. OnDestroy removes the same ID, and SetSelected shows one of two state
 * objects and hides the other.
 */
using UnityEngine;

public class TabButton : MonoBehaviour
{
    public bool defaultActive;
    public GameObject selectedButton;
    public TabController tabController;
    public GameObject tabPanel;
    public GameObject unselectedButton;

    /// <summary>
    /// Reads selectedButton without a null check, so it must be assigned or found first.
    /// </summary>
    public bool IsTabButtonSelected { get { return selectedButton.activeSelf; } }

    public void ActivateTab() { if (tabController != null) { tabController.ActivateTab(gameObject.GetInstanceID()); } }
    public void SetSelected(bool selected)
    {
        if (selectedButton != null && unselectedButton != null)
        {
            if (selected) { selectedButton.SetActive(true); unselectedButton.SetActive(false); }
            else { selectedButton.SetActive(false); unselectedButton.SetActive(true); }
        }
    }
    private void OnDestroy() { if (tabController != null) { tabController.RemoveTab(gameObject.GetInstanceID()); } }

    private void Start()
    {
        if (tabController == null)
        {
            // The search begins at the parent, so a controller on this object itself is skipped.
            tabController = transform.parent.gameObject.GetComponentInParent<TabController>();
        }

        if (tabPanel == null)
        {
            // Zero or several children leave the panel unset, and Start returns below without
            // registering.
            if (transform.childCount == 1)
            {
                tabPanel = transform.GetChild(0).gameObject;
            }
        }

        if (tabController == null) { Debug.LogWarning("TabButton --> Couldn't Find TabController"); return; }
        if (tabPanel == null) { Debug.LogWarning("TabButton --> Couldn't Find TabPanel"); return; }

        // set null tab buttons
        if (selectedButton == null) { Transform _selectedTransform = transform.FindChild("Selected"); if (_selectedTransform != null) { selectedButton = _selectedTransform.gameObject; } }
        if (unselectedButton == null) { Transform _unselectedTransform = transform.FindChild("UnSelected"); if (_unselectedTransform != null) { unselectedButton = _unselectedTransform.gameObject; } }

        // This ID must match the one OnDestroy passes to RemoveTab.
        tabController.AddTab(gameObject.GetInstanceID(), tabPanel, gameObject);

        // add button event
        if (unselectedButton == null) { EventDelegate.Add(gameObject.GetComponent<UIButton>().onClick, ActivateTab); }
        else if (unselectedButton.GetComponent<UIButton>() != null) { EventDelegate.Add(unselectedButton.GetComponent<UIButton>().onClick, ActivateTab); }
    }
}
