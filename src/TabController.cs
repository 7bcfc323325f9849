/*
 * Keeps panels and their buttons in two dictionaries keyed by the tab button's instance id and
 * shows one panel at a time. AddTab registers a tab and activates it if it is default or nothing
 * is active yet. ActivateTab shows the matching panel and selects its button while hiding and
 * deselecting the rest. RemoveTab clears activePanel so that FindActivePanel can pick one again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TabController : MonoBehaviour
{
    private GameObject activePanel;
    public Dictionary<int, GameObject> tabButtons = new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> tabPanels = new Dictionary<int, GameObject>();

    public void ActivateTab(int tabButtonInstanceId)
    {
        foreach (var inst in tabPanels.Keys)
        {
            if (!tabPanels.ContainsKey(inst)) { continue; }
            if (inst == tabButtonInstanceId)
            {
                tabPanels[inst].SetActive(true);
                tabButtons[inst].GetComponent<TabButton>().SetSelected(true);
                activePanel = tabPanels[inst];
            }
            else
            {
                tabPanels[inst].SetActive(false);
                tabButtons[inst].GetComponent<TabButton>().SetSelected(false);
            }
        }
    }
    public void AddTab(int tabButtonInstanceId, GameObject tabPanel, GameObject tabButton)
    {
        tabPanels.Add(tabButtonInstanceId, tabPanel);
        tabButtons.Add(tabButtonInstanceId, tabButton);

        // The first tab added becomes active, and each later defaultActive tab takes over in
        // registration order.
        if (tabButton.GetComponent<TabButton>().defaultActive || activePanel == null) { ActivateTab(tabButtonInstanceId); }
    }
    public void FindActivePanel()
    {
        if (activePanel == null)
        {
            bool _allDeactivated = false;

            foreach (var _inst in tabPanels.Keys)
            {
                // Once the first visible panel is kept, any later visible panels are hidden.
                if (_allDeactivated) { tabPanels[_inst].SetActive(false); continue; }
                if (tabPanels[_inst].activeSelf)
                {
                    activePanel = tabPanels[_inst];
                    tabButtons[_inst].SetActive(true);
                    _allDeactivated = true;
                }
            }

            // If no panel was visible, the first key in dictionary order is activated.
            if (!_allDeactivated) { if (tabButtons.Count > 0) { ActivateTab(tabButtons.ElementAt(0).Key); } }
        }
    }
    public void RemoveTab(int instanceId)
    {
        tabButtons.Remove(instanceId);
        tabPanels.Remove(instanceId);
        activePanel = null;
    }
}
