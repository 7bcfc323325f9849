/*
 * Shows an effect icon beside a row of star sprites. The first effectRatio stars are drawn full
 * and the rest empty. GetNeedEffectRatio turns a need value into a star count using
 * StorageManager's decoration need thresholds. The icon's atlas is released when the object is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorationPanelEffectIndicatorUI : MonoBehaviour
{
    public string EmptyStarSprite = "DecorationPanel_SkillStarEmptyIcon";
    public string FullStarSprite = "DecorationPanel_SkillStarIcon";
    public string HalfStarSprite = "DecorationPanel_SkillStarHalfIcon";

    public UISprite Icon;
    public UISprite[] Stars;

    /*****         METHODS         *****/
    #region Monobehaviors

    void OnDestroy()
    {
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(this.Icon);
    }

    #endregion

    #region Getter Setter

    public int GetNeedEffectRatio(int needValue)
    {
        List<int> needLevels = ManagerBase<StorageManager>.Instance.decorNeedLevels;
        // Stays 3 when the value is at or above every threshold, or when there are none. With
        // thresholds [10, 20], the value 5 gives 1, 15 gives 2 and 25 gives 3.
        int needEffect = 3;
        int countLevels = needLevels.Count;
        for (int i = 0; i < countLevels; i++)
        {
            if (needValue < needLevels[i])
            {
                needEffect = i + 1;
                break;
            }
        }

        return needEffect;
    }

    public int GetSkillEffectRatio(int skillValue)
    {
        // Returns 3 for any skill value.
        return 3;
    }

    /// <summary>
    /// Sets the info.
    /// </summary>
    /// <param name="iconPath">Icon sprite path.</param>
    /// <param name="effectRatio">Effect ratio.</param>
    public void SetInfo(com.calnero.xml.SpritePath iconPath, int effectRatio)
    {
        ManagerBase<AtlasManager>.Instance.SetSprite(Icon, iconPath);
        for (int i = 0; i < this.Stars.Length; i++)
        {
            // A ratio of 2 with three stars gives full, full, empty. A ratio of zero or below
            // leaves all stars empty.
            if (i < effectRatio)
            {
                this.Stars[i].spriteName = this.FullStarSprite;
            }
            else
            {
                this.Stars[i].spriteName = this.EmptyStarSprite;
            }
        }
    }

    #endregion
}
