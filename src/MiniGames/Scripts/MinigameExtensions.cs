/*
 * Extension methods that map a Minigame to a numeric type, a "minigame." key and sprite paths for
 * skill and thumbnail previews.
 */
using System;
using System.Collections.Generic;
using com.calnero.xml;

public static class MinigameExtensions
{
    private static Dictionary<Minigame, string> skillPopupPreview = new Dictionary<Minigame, string>()
    {
        {Minigame.BasketBall, "SkillLevelBasketIcon"},
        {Minigame.FruitCutter, "SkillLevelCutterIcon"},
        {Minigame.PianoTile, "SkillLevelPianoIcon"}
    };

    public static int GetDiffType(this Minigame mName)
    {
        switch (mName)
        {
            case Minigame.FruitCutter:
                return 19;
            case Minigame.BasketBall:
                return 18;
            case Minigame.PianoTile:
                return 20;
        }
        // Values other than the three listed return 0.
        return 0;
    }

    public static string GetKey(this Minigame mName) {
        // For example, PianoTile gives "minigame.pianotile".
        return "minigame."+ mName.ToString().ToLowerInvariant();
    }

    public static SpritePath GetSkillPreview(this Minigame mName)
    {
        // Only three games are in the dictionary, so WheelOfFortune or None throws
        // KeyNotFoundException here.
        return new SpritePath("SkillPopUp", skillPopupPreview[mName]);
    }

    public static SpritePath GetPreview(this Minigame mName) {
        // The sprite name is the lowercased enum name, such as "basketball".
        return new SpritePath("MiniGameThumbnails", mName.ToString().ToLowerInvariant());
    }
}
