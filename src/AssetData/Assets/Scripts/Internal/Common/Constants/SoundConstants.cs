/// <summary>
/// Holds the string keys for sound clips. They are grouped into background music and sound effects
/// for popups, drops, potions, decorations and minigames. Each key is a const, so C# copies its
/// value into every caller at compile time, and changing a value means rebuilding all code that
/// uses it, not just this class. Skill collection has two separate keys,
/// SOUND_FX_SKILLPOINT_COLLECT and SOUND_FX_DROP_SKILL_COLLECT, and they hold different values.
/// Most values start with sfx_ or msc_, but the value of SOUND_FX_NOTIFICATION_APPEAR does not.
/// </summary>
public static class SoundConstants
{
    public const string SOUND_BGMUSIC_FARM_BG = "msc_farm_bg";
    public const string SOUND_BGMUSIC_GENERAL_BG = "msc_general_bg";
    public const string SOUND_BGMUSIC_TOWNCENTER_BG = "msc_towncenter_bg";

    // SFX
    public const string SOUND_FX_AVATAR_PURCHASE_ITEM = "sfx_avatar_purchase_item";

    public const string SOUND_FX_DIY_COMPLETE = "sfx_diy_complete";
    public const string SOUND_FX_DROPPING_CHARACTER_DOWN = "sfx_dropping_character_down";
    public const string SOUND_FX_NOTIFICATION_APPEAR = "notification_appear";
    public const string SOUND_FX_ROOM_UNLOCK = "sfx_room_unlock";
    public const string SOUND_FX_WARNING = "sfx_general_warning";
    public const string SOUND_FX_WEAR_ITEM = "sfx_wear_item";

    // Game Character Achievement
    public const string SOUND_FX_ACHIEVEMENT_COMPLETE = "sfx_achievement_complete";

    // Game Character Drop
    public const string SOUND_FX_SKILLPOINT_COLLECT = "sfx_skillPoint_collect";

    // Game Character Drop
    public const string SOUND_FX_DROP_CASH_COLLECT = "sfx_drop_cash_collect";

    public const string SOUND_FX_DROP_COIN_COLLECT = "sfx_drop_coin_collect";
    public const string SOUND_FX_DROP_COLLECTIBLE_APPEAR = "sfx_drop_collectibleitem_appear";
    public const string SOUND_FX_DROP_COLLECTIBLE_COLLECT = "sfx_drop_collectibleitem_collect";
    public const string SOUND_FX_DROP_ENERGY_COLLECT = "sfx_drop_energy_collect";
    public const string SOUND_FX_DROP_SKILL_COLLECT = "sfx_drop_skill_collect";
    public const string SOUND_FX_DROP_XP_COLLECT = "sfx_drop_xp_collect";

    // Game Character Potions
    public const string SOUND_FX_POTION_CRAFT = "sfx_potion_craft";

    public const string SOUND_FX_POTION_USE = "sfx_potion_use";

    // Game Character Popup
    public const string SOUND_FX_POPUP_DEFAULT_APPEAR = "sfx_popup_default_appear";

    public const string SOUND_FX_POPUP_LEVELUP_APPEAR = "sfx_popup_levelup_appear";
    public const string SOUND_FX_POPUP_MIDLEVEL_APPEAR = "sfx_popup_midlevel_appear";
    public const string SOUND_FX_POPUP_QUESTCOMPLETE_APPEAR = "sfx_popup_questcomplete_appear";
    public const string SOUND_FX_POPUP_SKILLUP_APPEAR = "sfx_popup_skillup_appear";

    // Game Character SFX Decoration
    public const string SOUND_FX_DECORATION_BROKEN = "sfx_decorationitem_broken";

    public const string SOUND_FX_DECORATION_BUY = "sfx_decorationitem_buy";
    public const string SOUND_FX_DECORATION_EDIT_POP = "sfx_decorationitem_edit_pop";
    public const string SOUND_FX_DECORATION_FIX = "sfx_decorationitem_fix";
    public const string SOUND_FX_DECORATION_PLACE = "sfx_decorationitem_place";
    public const string SOUND_FX_DECORATION_SELECT_FROM_MENU = "sfx_decorationitem_select_from_menu";
    public const string SOUND_FX_DECORATION_SELL = "sfx_decorationitem_sell";

    // Game Character SFX MiniGame
    public const string SOUND_FX_MG_CHEST_APPEAR = "sfx_mg_chest_appear";

    public const string SOUND_FX_MG_CHEST_OPEN = "sfx_mg_chest_open";
    public const string SOUND_FX_MG_CONGRATS_SCREEN = "sfx_mg_congrats_screen";
    public const string SOUND_FX_MG_COUNTDOWN = "sfx_mg_countdown";
    public const string SOUND_FX_MG_GAME_OVER = "sfx_mg_game_over";
}
