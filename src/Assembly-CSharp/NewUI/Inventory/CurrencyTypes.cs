/*
 * Maps a currency type to its scoreboard icon in the MainUI atlas; any other value falls back to
 * the no-thumbnail icon.
 */
using com.calnero.xml;

public static class CurrencyTypesExtensions
{
    public static SpritePath GetSprite(this CurrencyTypes type)
    {
        switch (type)
        {
            case CurrencyTypes.SOFT_CURRENCT:
                return new SpritePath("MainUI", "Scoreboard/Coin");
            case CurrencyTypes.HARD_CURRENCY:
                return new SpritePath("MainUI", "Scoreboard/Diamond");

            default:
                return new SpritePath("MainUI", "NoThumbnailIcon");
        }
    }
}
