/*
 * Draws a three-segment bar for one need. CalculateNeedLevel turns a value into level 1 to 3 using
 * StorageManager's decoration need limits. Start finds the child objects, sets the icon from the
 * need's name and lights that many segments, so the level must be set before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;


public class NeedIndicatorUI : BaseUI {

    public int needId;
    public int needLevel;
    public UISprite icon;
    public List<GameObject> needLevels = new List<GameObject>();

    public string spritePrefix = "DecorationNeedIcon_";


    /// <summary>
    /// The first limit above the value gives its 1-based index, and a value at or above every limit
    /// stays at 3. With limits 30 and 60: 20 gives 1, 45 gives 2 and 70 gives 3. This does not
    /// redraw the bar.
    /// </summary>
    public void CalculateNeedLevel (int needValue) {
        List<int> limits = ManagerBase<StorageManager>.Instance.decorNeedLevels;
        needLevel = 3;

        for (int i = 0, limitsCount = limits.Count; i < limitsCount; i++) {
            if (needValue < limits[i]) {
                needLevel = i + 1;
                break;
            }
        }
    }



    // Use this for initialization
    void Start () {
        // When the segments are not assigned in the inspector, they are looked up by child name.
        if(needLevels.Count == 0) {
            Transform background = transform.FindChild ("ProgressBackground");
            needLevels.Add(background.FindChild("Level1").gameObject);
            needLevels.Add(background.FindChild("Level2").gameObject);
            needLevels.Add(background.FindChild("Level3").gameObject);
        }
        if(icon == null) {
            icon = transform.FindChild("Icon").GetComponent<UISprite>();
        }
        icon.spriteName = spritePrefix + ManagerBase<NeedManager>.Instance.GetNeedDetails (needId).Need.Name;
        UpdateIndicator();
	}

    private void UpdateIndicator() {
        for (int i = 1; i <= 3; i++) {
            // Segment i shows when i is at most needLevel, so level 2 lights Level1 and Level2.
            needLevels[i-1].SetActive(i <= needLevel);
        }
    }

}
