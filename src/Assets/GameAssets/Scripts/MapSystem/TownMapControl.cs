/*
 * Finds a building's button GameObject by name: first in the buildingButtons list, then among all
 * UIButton children. If neither has it, it logs an error and returns null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The town map's buildings: finds a building's button by the building's name.
/// </summary>
public class TownMapControl : MonoBehaviour
{
    public List<GameObject> buildingButtons = new List<GameObject>();

    public GameObject GetBuildingButton(string buildingName)
    {
        if (string.IsNullOrEmpty(buildingName))
        {
            return null;
        }

        // Buttons in the list win over child buttons with the same name. Names are compared
        // ignoring case, so "Bakery" matches "bakery". Null entries are skipped.
        foreach (GameObject button in buildingButtons)
        {
            if (button != null && string.Equals(button.name, buildingName, System.StringComparison.OrdinalIgnoreCase))
            {
                return button;
            }
        }

        // Passing true includes inactive children, so a hidden building's button is still found.
        foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
        {
            if (string.Equals(button.name, buildingName, System.StringComparison.OrdinalIgnoreCase))
            {
                return button.gameObject;
            }
        }

        FluxCore.SingletonComponent<LogManager>.Instance.logError("No building button named " + buildingName, FluxCore.LogPriority.Medium, "TownMapControl", "GetBuildingButton");
        return null;
    }
}
