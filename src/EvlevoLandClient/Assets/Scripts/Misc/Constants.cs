/*
 * Holds the fixed names and values the client shares: asset bundle server roots, PlayerPrefs keys,
 * game setting keys, scene parameters and names, animation names, task parameters and inputs, room
 * names, tags, layers and notification keys. Every member is const except SERVER_ADDRESSES, a
 * dictionary built once when the class is first touched. Because const strings are copied into the
 * code that uses them at compile time, a changed value only takes effect where that code is
 * rebuilt. Many values equal names kept elsewhere, such as tags, layers, scenes or saved keys, so
 * changing a string here changes which of those it matches.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Constants
{
    /// <summary>
    /// Built during static initialization, so a key added twice would throw there and leave the
    /// class unusable. Looking up a ServerSourceAddress that has no entry throws
    /// KeyNotFoundException. Only the Rel and Test entries append Util.GetApplicationVersion() and
    /// a slash, so those two point at a folder per app version, fixed when the class is first
    /// loaded. Every value ends with a slash, so a relative bundle path can be appended directly.
    /// </summary>
    public static readonly Dictionary<ServerSourceAddress, string> SERVER_ADDRESSES = new Dictionary<ServerSourceAddress, string>()
    {
        { ServerSourceAddress.Rel, "https://cdn.example/pockieland/rel/Assetbundles/" + Util.GetApplicationVersion() + "/" },
        { ServerSourceAddress.Test, "https://pockielandtest.example:65443/Assetbundles/" + Util.GetApplicationVersion() + "/"},
        { ServerSourceAddress.Local, "http://localhost:4280/Assetbundles/" },
        { ServerSourceAddress.Calrador, "http://dev1.example:4280/Assetbundles/" },
        { ServerSourceAddress.Torvoro, "http://dev2.example:4280/Assetbundles/" },
        { ServerSourceAddress.Ralnorel, "http://192.168.1.115:4280/Assetbundles/" },
        { ServerSourceAddress.Lorverix, "http://192.168.1.21:4280/Assetbundles/" },
        { ServerSourceAddress.Omer, "http://192.168.1.123:4280/Assetbundles/" },
        { ServerSourceAddress.MacBuilder1, "http://192.168.1.225:80/Assetbundles/" },
        { ServerSourceAddress.MacBuilder3, "http://192.168.1.101:80/Assetbundles/" },
        { ServerSourceAddress.RemotePC, "http://192.168.1.105:4280/Assetbundles/" },

				{ ServerSourceAddress.Nordadex, "http://192.168.1.156:4280/Assetbundles/" },
    };

    /// <summary>
    /// Ends with a slash like the bundle roots, so a relative asset path can follow it.
    /// </summary>
    public const string SERVER_URL_REMOTE = "https://pockielandcmsmaster.example:65443/dynassets/";

    /// <summary>
    /// Six hex digits with no leading '#'; a caller that needs the mark must add it.
    /// </summary>
    public const string COLOR_CODE_ORANGE = "EC4709";
    public const string COLOR_CODE_CLARETRED = "581F1F";

    public const int IOS_APP_ID = 0;

    /// <summary>
    /// Used as a key name, so renaming it stops previously saved data from being found under it.
    /// </summary>
    public const string CHARACTER_DETAILS = "CharacterGeneratorPref";

    /// <summary>
    /// If these are used as PlayerPrefs keys, the values are stored on the device, so a renamed key
    /// reads as missing and returns the default for that type.
    /// </summary>
    public const string PLAYERPREF_FIRST_INSTALL = "FirstInstall";
    public const string PLAYERPREF_FIRST_CUSTOMIZATION = "FirstCustomization";
    public const string PLAYERPREF_EXPERIENCE = "Experience";
    public const string PLAYERPREF_LEVEL = "Level";
    public const string PLAYERPREF_POCKIENAME = "EvlevoName";
    /// <summary>
    /// Ends with an underscore, so it reads as the start of a longer key built by appending text to
    /// it.
    /// </summary>
    public const string PLAYERPREF_ASSETBUNDLE_EVENT = "AssetBundleEvent_";
    public const string PLAYERPREF_SERVER_ADDRESS_TYPE = "ServerAddressType";
    public const string PLAYERPREF_CUSTOM_SERVER = "CustomServerAddress";
    /// <summary>
    /// Has the same text as GAMESETTING_CHEAT_KEY, so either constant matches either key.
    /// </summary>
    public const string PLAYERPREF_CHEAT_KEY = "CheatKey";
    public const string PLAYERPREF_SHOW_ALL_MENU_ITEMS = "ShowAllMenuItems";
    public const string PLAYERPREF_QUEST_ARROW_SHOWN = "QuestArrowShown";
    /// <summary>
    /// Its stored value outlives the session, so a renamed key would start the count again from the
    /// default.
    /// </summary>
    public const string PLAYERPREF_GENERATED_ID_COUNTER = "GeneratedIdCounter";

    /// <summary>
    /// Same text as TAG_DROP_POSITION_OBJECT, so both constants refer to the same tag.
    /// </summary>
    public const string DROP_POSITION_GAMEOBJECT_TAG = "DropPositionObject";

    /// <summary>
    /// If a price is multiplied by this factor, an item worth 100 gives 60 back.
    /// </summary>
    public const float SELL_PRICE_FACTOR = 0.6f;
    public const string EVLEVO_BASE_MODEL = "model_evlevo_characterbase";
    public const string MODEL_ATTACHABLE_SLOT = "attachable_slot";
    public const string MODEL_CLICKABLE_SLOT = "clickable_slots";

    /// <summary>
    /// These are key names, not values; the values themselves come from wherever the settings are
    /// loaded.
    /// </summary>
    public const string GAMESETTING_MAX_ENERGY = "MaxEnergy";
    public const string GAMESETTING_FB_FRIEND_INVITE_DEFAULT_SELECTION = "FbFriendsInviteDefaultSelection";
    public const string GAMESETTING_ENERGY_INCREASE_PERIOD = "EnergyIncreasePeriod";
    public const string GAMESETTING_GEMCOIN_EXCHANGE_RATE = "GemCoinExchangeRate";
    public const string GAMESETTING_DECORATION_VALUE_FACTOR = "DecorationValueFactor";
    public const string GAMESETTING_REPAIR_ENERGY_COST = "RepairEnergyCost";
    public const string GAMESETTING_DECORATION_ENERGY_COST = "DecorInteractionEnergy";
    /// <summary>
    /// Same text as PLAYERPREF_CHEAT_KEY.
    /// </summary>
    public const string GAMESETTING_CHEAT_KEY = "CheatKey";
    public const string GAMESETTING_COMMUNITY_NAME_FILTER = "CommunityNameFilter";
    public const string GAMESETTING_ENABLE_VISIT = "EnableVisit";
    public const string GAMESETTING_ENABLE_SWITCH = "EnableSwitch";
    public const string GAMESETTING_ENABLE_FACEBOOK_CONNECT = "EnableFBConnect";
    public const string GAMESETTING_ENABLE_GAMECENTER_CONNECT = "EnableGameCenterConnect";
    public const string GAMESETTING_ENABLE_GOOGLEPLAY_CONNECT = "EnableGooglePlayConnect";
    public const string GAMESETTING_ENABLE_WALLPOST = "EnableWallpost";
    public const string GAMESETTING_ENABLE_RATEUS = "EnableRateUs";
    public const string GAMESETTING_ENABLE_GIFTING = "EnableGifting";
    public const string GAMESETTING_ENABLE_AUTONOTIFICATION = "EnableAutoNotification";
    public const string GAMESETTING_ENABLE_CELEBRITY = "EnableCelebrity";
    public const string GAMESETTING_GIFTING_RESET_PERIOD = "GiftingPeriod";
    public const string GAMESETTING_GIFTING_SENT_LIMIT = "GiftingSentLimit";
    public const string GAMESETTING_GIFTING_CLAIM_LIMIT = "GiftingClaimLimit";
    public const string GAMESETTING_PRIVACY_POLICY_LINK = "PrivacyPolicyLink";
    public const string GAMESETTING_TERMS_OF_SERVICE_LINK = "TermsOfServiceLink";
    public const string GAMESETTING_HELP_LINK = "HelpLink";
    public const string GAMESETTING_MAX_SKILL_EXPERIENCE = "MaxSkillExperience";
    /// <summary>
    /// Per its name this limit is in bytes; any check that compares it with a size must use the
    /// same unit.
    /// </summary>
    public const string GAMESETTING_DOWNLOAD_WARNING_ASSET_BYTE_LIMIT = "DownloadWarningAssetByteLimit";
    public const string GAMESETTING_DAILY_VISIT_REWARD_LIMIT = "DailyVisitRewardLimit";
    public const string GAMESETTING_DAILY_VISIT_REWARD_FACEBOOK_MULTIPLIER = "DailyVisitRewardFacebookMultiplier";
    public const string GAMESETTING_VISIT_ITEM_XP = "VisitItemXp";
    public const string GAMESETTING_VISIT_ITEM_COIN = "VisitItemCoin";
    public const string GAMESETTING_VISIT_ITEM_SKILL = "VisitItemSkill";
    public const string GAMESETTING_VISIT_ITEM_NEED_PERCENT = "VisitItemNeedPercent";
    public const string GAMESETTING_VISIT_ITEM_ENERGY_COST = "VisitItemEnergyCost";
    public const string GAMESETTING_FRIEND_LIMIT_ANON = "FriendLimitAnon";
    public const string GAMESETTING_FACEBOOK_CONNECT_REWARD = "FacebookConnectReward";
    /// <summary>
    /// The two level keys differ only in the last digit, so a mistyped suffix silently reads the
    /// other setting.
    /// </summary>
    public const string GAMESETTING_DECORATION_NEED_LEVEL_1 = "DecorationNeedLevel1";
    public const string GAMESETTING_DECORATION_NEED_LEVEL_2 = "DecorationNeedLevel2";
    public const string GAMESETTING_DECORATION_EXPERIENCE_REWARD_COEFFICIENT = "DecorationExperienceRewardCoefficient";
    /// <summary>
    /// The four cooldown cost keys share a prefix and end in A to D, which code can build by
    /// appending a letter.
    /// </summary>
    public const string GAMESETTING_SKILLITEM_COOLDOWN_COST_A = "SkillItemCooldownCostA";
    public const string GAMESETTING_SKILLITEM_COOLDOWN_COST_B = "SkillItemCooldownCostB";
    public const string GAMESETTING_SKILLITEM_COOLDOWN_COST_C = "SkillItemCooldownCostC";
    public const string GAMESETTING_SKILLITEM_COOLDOWN_COST_D = "SkillItemCooldownCostD";
    public const string GAMESETTING_ENABLE_RELATION_LEVEL_REWARD = "EnableRelationLevelReward";
    public const string GAMESETTING_ENABLE_TUTORIAL = "EnableTutorial";
    public const string GAMESETTING_ENABLE_MYSTERY_CHEST = "EnableMysteryChest";
    public const string GAMESETTING_TOWNCENTER_MIN_SCORE = "TownCenterMinimumGetValue";

    /// <summary>
    /// Paired keys: each *_FOCUS_BEHAVIOUR_TYPE below has a matching *_FOCUS_INPUT, so a sender and
    /// a reader must use the same pair.
    /// </summary>
    public const string SCENE_PARAMETER_FILTERTYPE = "FilterType";
    public const string SCENE_PARAMETER_FILTERVALUE = "FilterValue";
    public const string SCENE_PARAMETER_SCREENSHOT_ITEMTYPE = "ScreenshotItemType";
    public const string SCENE_PARAMETER_CHEATPOPUPSCENE = "CheatPopUpScene";
    public const string SCENE_PARAMETER_ROOMWIDTH = "RoomWidth";
    public const string SCENE_PARAMETER_VISIT = "Visit";
    public const string SCENE_PARAMETER_FRIENDID = "FriendId";
    public const string SCENE_PARAMETER_STYLESHOP_FOCUS_BEHAVIOUR_TYPE = "StyleShopFocusType";
    public const string SCENE_PARAMETER_STYLESHOP_FOCUS_INPUT = "StyleShopFocusInput";
    public const string SCENE_PARAMETER_DECORATIONSHOP_FOCUS_BEHAVIOUR_TYPE = "DecorationShopFocusType";
    public const string SCENE_PARAMETER_DECORATIONSHOP_FOCUS_INPUT = "DecorationShopFocusInput";
    public const string SCENE_PARAMETER_STORAGE_FOCUS_BEHAVIOUR_TYPE = "StorageFocusType";
    public const string SCENE_PARAMETER_STORAGE_FOCUS_INPUT = "StorageFocusInput";
    public const string SCENE_PARAMETER_ROOM_FOCUS_BEHAVIOUR_TYPE = "RoomFocusType";
    public const string SCENE_PARAMETER_ROOM_FOCUS_INPUT = "RoomFocusInput";
    public const string SCENE_PARAMETER_AUTOUSE_DECORATION = "AutoUseDecoration";

    /// <summary>
    /// When passed to Unity's scene loading, each name must match a scene in the build exactly,
    /// including case.
    /// </summary>
    public const string SCENE_NAME_ROOM = "3DRoom";
    /// <summary>
    /// Same text as ROOMNAME_GARDEN, so a comparison of raw strings cannot tell a scene name from a
    /// room name.
    /// </summary>
    public const string SCENE_NAME_GARDEN = "Garden";
    public const string SCENE_NAME_TOWNCENTER = "TownCenter";
    public const string SCENE_NAME_FARM = "Farm";
    public const string SCENE_NAME_MAP = "Map";
    public const string SCENE_NAME_STYLESHOP = "StyleShop";
    public const string SCENE_NAME_STYLESHOP_FIRSTTIME = "StyleShop_FirstTime";
    public const string SCENE_NAME_LOADINGSCENE = "LoadingScene";
    public const string SCENE_NAME_AUTOSCREENSHOT = "AutoScreenshotScene";
    public const string SCENE_NAME_MINIGAME_CUTTER = "FruitCutter";
    public const string SCENE_NAME_MINIGAME_BASKET = "BasketBall";
    public const string SCENE_NAME_MINIGAME_PIANO = "PianoTile";
    public const string SCENE_NAME_SHOWROOM = "ShowRoom";

    /// <summary>
    /// These must match clip names in the character's animation data exactly; an unknown name finds
    /// no clip.
    /// </summary>
    public const string CHARACTER_ANIMATION_WALK = "walk_basic_right";
    public const string CHARACTER_ANIMATION_WALK_SKIPPED = "running_happy";
    public const string CHARACTER_ANIMATION_WALK_SAD = "walk_sad";
    public const string CHARACTER_ANIMATION_IDLE = "idle_default";
    public const string CHARACTER_ANIMATION_IDLE_SAD = "idle_sad";
    public const string CHARACTER_ANIMATION_NEEDBAR_EMPTY = "needbarempty";
    public const string CHARACTER_ANIMATION_NEEDBAR_FULL = "needbarfull";
    /// <summary>
    /// Same clip as CHARACTER_ANIMATION_IDLE, so the style shop idle follows any change made to the
    /// default idle clip.
    /// </summary>
    public const string CHARACTER_ANIMATION_STYLESHOP = "idle_default";
    public const string CHARACTER_ANIMATION_STYLESHOP_ARM = "style_shop_look_hands";
    public const string CHARACTER_ANIMATION_STYLESHOP_FOOT = "style_shop_look_down";
    public const string CHARACTER_ANIMATION_STYLESHOP_HEAD = "style_shop_look_up";
    public const string CHARACTER_ANIMATION_STYLESHOP_EYE = "style_shop_eyes";
    public const string CHARACTER_ANIMATION_HOLD = "holding_character_default";
    public const string CHARACTER_ANIMATION_HOLD_LEFT = "holding_character_left";
    public const string CHARACTER_ANIMATION_HOLD_RIGHT = "holding_character_right";
    public const string CHARACTER_ANIMATION_LEVELUP = "popup_levelup";
    public const string CHARACTER_ANIMATION_LEVELUP_IDLE = "popup_levelup_idle";


    /// <summary>
    /// Part names here are lower case, so matches against model or asset names depend on case.
    /// </summary>
    public const string EVLEVO_NAME = "evlevo";
    public const string PREFIX_SKIN = "skin";
    public const string PREFIX_DRESS = "dress";
    public const string PREFIX_BODYPART = "bodypart";
    public const string PREFIX_CUSTOMSET = "customset";
    /// <summary>
    /// Its middle parts match EVLEVO_NAME and PREFIX_BODYPART and it contains PREFIX_SKIN, which
    /// code can compare piece by piece.
    /// </summary>
    public const string DEFAULT_SKIN = "evlevo_bodypart_skin_yellow";

    /// <summary>
    /// LOCATOR_DEFAULT and LOCATOR_FR_MAIN_DEFAULT both start with this prefix, so a prefix test
    /// also matches them.
    /// </summary>
    public const string LOCATER_PREFIX = "locator_";
    public const string LOCATOR_DEFAULT = "locator_default";
    public const string LOCATOR_FR_MAIN_DEFAULT = "locator_fr_main_default";

    /// <summary>
    /// Task parameter keys; the text is the key, and the reader of a task must look it up with the
    /// same text.
    /// </summary>
    public const string TASK_PARAMETER_TARGET = "Target";
    public const string TASK_PARAMETER_CATEGORYNAME = "CategoryName";
    public const string TASK_PARAMETER_ROOMNAME = "RoomName";
    public const string TASK_PARAMETER_ITEMNAME = "ItemName";
    public const string TASK_PARAMETER_AMOUNT = "Amount";

    public const string TASK_PARAMETER_NEEDNAME = "NeedName";

    public const string TASK_PARAMETER_STORENAME = "StoreName";

    public const string TASK_PARAMETER_MINIGAMENAME = "MiniGameName";

    public const string TASK_PARAMETER_BUILDINGNAME = "BuildingName";

    public const string TASK_PARAMETER_SKILLNAME = "SkillName";

    public const string TASK_PARAMETER_FRIENDNAME = "FriendName";

    public const string TASK_PARAMETER_ROOMTYPE = "RoomType";

    public const string TASK_PARAMETER_INTERACTION = "InteractionName";

    public const string TASK_PARAMETER_DEPARTMENTNAME = "DepartmentName";

    public const string TASK_PARAMETER_WEARABLEITEM = "WearableItem";

    public const string TASK_PARAMETER_INTERACTIVEDECORATIONITEM = "InteractiveDecorationItem";

    public const string TASK_PARAMETER_FARMCATEGORY = "FarmCategory";

    public const string TASK_PARAMETER_POTIONNAME = "PotionName";

    public const string TASK_PARAMETER_DECORATIVEITEM = "DecorativeItem";

    public const string TASK_PARAMETER_DROPNAME = "DropName";

    public const string TASK_PARAMETER_FARMITEM = "FarmItem";

    public const string TASK_PARAMETER_FARMPLANTITEM = "FarmPlantItem";

    public const string TASK_PARAMETER_COLLECTIONITEM = "CollectionItem";

    public const string TASK_PARAMETER_INGAMEMETRIC = "InGameMetric";

    public const string TASK_PARAMETER_RELATIONLEVEL = "RelationLevel";

    public const string TASK_PARAMETER_RELATIONTYPE = "RelationType";

    public const string TASK_PARAMETER_BUILDABLEDECORATION = "BuildableDecoration";

    public const string TASK_PARAMETER_CUSTOMIZABLEITEMTYPE = "CustomizableItemType";

    public const string TASK_PARAMETER_SURPRISEITEMTYPE = "SurpriseItemType";

    public const string TASK_PARAMETER_WEARABLEITEMTYPE = "WearableItemType";

    /// <summary>
    /// The constant and its text use different words, so searching the code for the text will not
    /// find this constant's name.
    /// </summary>
    public const string TASK_PARAMETER_CLICKEDPOCKIEID = "ClickedEvlevoId";

    public const string TASK_PARAMETER_CUSTOMIZABLEITEMIDS = "CustomizableItemIds";

    public const string TASK_PARAMETER_SOURCENAME = "SourceName";
    
    public const string TASK_PARAMETER_SKILLITEM = "SkillItem";

    /// <summary>
    /// Inputs with a dot separate a group from a member, as in store and building below.
    /// </summary>
    public const string TASK_INPUT_STORE_DRESSUP = "store.dressup";
    public const string TASK_INPUT_STORE_DECORATION = "store.decoration";

    public const string TASK_INPUT_BUILDING_TOWNCENTER = "building.towncenter";
    public const string TASK_INPUT_BUILDING_FARM = "building.farm";
    public const string TASK_INPUT_BUILDING_BANK = "building.bank";
    public const string TASK_INPUT_BUILDING_HOME = "building.home";
    public const string TASK_INPUT_BUILDING_FUNCENTER = "building.funcenter";

    /// <summary>
    /// Special inputs, as opposed to the names of specific targets.
    /// </summary>
    public const string TASK_INPUT_ALL = "All";
    public const string TASK_INPUT_ANY = "Any";
    public const string TASK_INPUT_ANY_FRIEND = "AnyFriend";
    public const string TASK_INPUT_ANY_NPC = "AnyNpc";
    public const string TASK_INPUT_HOME_VALUE = "HomeValue";

    /// <summary>
    /// Room names mix single words and phrases with spaces, so comparisons must keep the spaces and
    /// case.
    /// </summary>
    public const string ROOMNAME_EMPTY = "EmptyRoom";
    public const string ROOMNAME_LIVINGROOM = "Living Room";
    public const string ROOMNAME_BEDROOM = "Bedroom";
    public const string ROOMNAME_BATHROOM = "Bathroom";
    public const string ROOMNAME_KITCHEN = "Kitchen";
    public const string ROOMNAME_GARDEN = "Garden";
    public const string ROOMNAME_FUN = "Fun";
    public const string ROOMNAME_SKILLS = "Skills";
    public const string ROOMNAME_WALLDECORATION = "Wall Decoration";
    public const string ROOMNAME_FLOORDECORATION = "Floor Decoration";
    public const string ROOMNAME_WALLPAPER = "Wallpaper";
    public const string ROOMNAME_FLOORTILE = "Floor Tile";

    /// <summary>
    /// Unity tags must be defined in the project's tag list; looking up an undefined tag with
    /// GameObject.FindWithTag throws.
    /// </summary>
    public const string TAG_MANAGER = "Manager";
    public const string TAG_PLAYER = "Player";
    public const string TAG_SPAWN_POINT = "SpawnPoint";
    public const string TAG_SLOT = "Slot";
    /// <summary>
    /// Same text as LAYER_DECORATIONS, though Unity keeps tags and layers apart.
    /// </summary>
    public const string TAG_DECORATIONS = "Decorations";
    public const string TAG_DECORATION = "Decoration";
    public const string TAG_DECORATION_EDIT_MENU = "DecorationEditMenu";
    public const string TAG_FLOOR = "Floor";
    public const string TAG_DROP = "Drop";
    public const string TAG_DROP_ITEMS = "DropItems";
    public const string TAG_DROP_POSITION_OBJECT = "DropPositionObject";
    public const string TAG_UIROOT = "UIRoot";
    public const string TAG_GUICAMERA = "GUICamera";
    public const string TAG_DECORATION_PANEL = "DecorationPanel";
    public const string TAG_DRESSUP_PANEL = "DressUpPanel";
    public const string TAG_POSITION_COIN = "PositionCoin";
    public const string TAG_POSITION_CASH = "PositionCash";
    public const string TAG_POSITION_EXPERIENCE = "PositionExperience";
    public const string TAG_POSITION_ENERGY = "PositionEnergy";
    public const string TAG_POSITION_SKILL = "PositionSkill";
    public const string TAG_POSITION_HOMEVALUE = "PositionHomeValue";
    public const string TAG_BACKGROUND = "Background";
    public const string TAG_DECORLINE = "DecorLine";

    /// <summary>
    /// LayerMask.NameToLayer returns -1 for a name that is not a defined layer, and a mask built
    /// from -1 is not a valid layer mask.
    /// </summary>
    public const string LAYER_DEFAULT = "Default";
    public const string LAYER_DECORATIONS = "Decorations";
    public const string LAYER_FLOOR_DECORATIONS = "FloorDecorations";
    public const string LAYER_WALL_DECORATION = "WallDecorations";
    public const string LAYER_FARM_UNWALKABLE_OBJECTS = "FarmUnwalkableObject";
    public const string LAYER_TRANSPARENT_FX = "TransparentFX";
    public const string LAYER_NGUI = "NGUI";

    /// <summary>
    /// Kept as written; anything that reads it gets exactly this text.
    /// </summary>
    public const string UNITY_GAMEPERF_APPID = "YOUR_GAMEPERF_APP_ID";

    /// <summary>
    /// Compared as an exact string, so the leading '#' is part of the code.
    /// </summary>
    public const string FLUX_CASH_CURRENCY_CODE = "#CA";

    /// <summary>
    /// The text is the key under which a local notification is kept, so scheduling and cancelling
    /// must use the same value.
    /// </summary>
    public const string LOCAL_NOTIFICATION_KEY_ENERGY_FULL = "Ingame_EnergyFull";    
    public const string LOCAL_NOTIFICATION_KEY_NEED_LOW = "Ingame_NeedLow";
    public const string LOCAL_NOTIFICATION_KEY_MYSTERYCHEST_FREE = "Ingame_MysteryChest_Free";
    public const string LOCAL_NOTIFICATION_KEY_SKILLITEM_USABLE = "Ingame_SkillItem_Usable";

    /// <summary>
    /// Numeric subscription keys 10 to 13, one per notification kind, so a new kind needs a number
    /// not already in this range.
    /// </summary>
    public const int NOTIFICATION_SUBSCRIBE_KEY_NEED_LOW = 10;
    public const int NOTIFICATION_SUBSCRIBE_KEY_ENERGY_FULL = 11;
    public const int NOTIFICATION_SUBSCRIBE_KEY_MYSTERYCHEST_FREE = 12;
    public const int NOTIFICATION_SUBSCRIBE_KEY_SKILL_ITEM = 13;
}
