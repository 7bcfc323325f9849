using System.Collections.Generic;

namespace FluxCore
{
    /// <summary>
    /// The player data document "CharacterParts": the customizable items worn (item id to colour) and those owned but not worn.
    /// </summary>
    public class FluxCharacterPartsData
    {
        public Dictionary<string, string> ActiveCustomizableItemDict = new Dictionary<string, string>();
        // The worn items of older saves, without colours.
        public List<int> ActiveCustomizableItems = new List<int>();
        public List<int> DeactiveCustomizableItems = new List<int>();
    }
}
