/*
 * Keeps color info per character part, found by ItemName through linear searches.
 */
using System.Collections.Generic;

public class CharacterPartColorInfoCollection
{
    #region Fields

    public List<CharacterPartColorInfo> ColorInfoList = new List<CharacterPartColorInfo>();

    #endregion

    #region Constructors

    public CharacterPartColorInfoCollection() {

    }

    #endregion

    #region Custom Methods

    public void AddColorInfo(CharacterPartColorInfo colorInfo)
    {
        // Null entries and names already present are ignored, so the first entry added for a name
        // wins.
        if (colorInfo != null && !HasColorInfo(colorInfo.ItemName))
        {
            ColorInfoList.Add(colorInfo);
        }
    }

    public CharacterPartColorInfo GetColorInfo(string itemName)
    {
        return ColorInfoList.Find(c => c.ItemName == itemName);
    }

    public bool HasColorInfo(string itemName)
    {
        return ColorInfoList.Find(c => c.ItemName == itemName) != null;
    }

    #endregion
}
