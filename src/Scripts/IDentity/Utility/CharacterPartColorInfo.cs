/*
 * Holds color settings for one character part item: its id, name, type, overlay flag and chosen
 * colors.
 */
using System.Collections.Generic;

public class CharacterPartColorInfo
{
    #region Fields

    public int ItemId;
    public string ItemName;
    public string ItemType;
    public bool IsColorOverlayActive;
    public List<ColorInfo> ColorInfoList = new List<ColorInfo>();

    #endregion

    #region Constructors

    public CharacterPartColorInfo()
    {
                
    }
    
    #endregion


}
