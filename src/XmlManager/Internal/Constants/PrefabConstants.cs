/// <summary>
/// Builds prefab resource paths by joining private folder constants with asset names. For example,
/// MYSTERY_CHEST_REWARD becomes "Prefabs/PopUpParts/MysteryChestPopUp/RewardItem". C# joins const
/// strings at compile time and copies them into callers, so an edit here needs dependent code
/// rebuilt. Most folder bases, such as MENU_BASE, repeat "Prefabs/" literally instead of using
/// PREFAB_BASE, so changing PREFAB_BASE moves only the paths built from it. DROP_BASE lies outside
/// "Prefabs/". The bare POPUP_ names hold no folder; POPUP_BASE and POPUP_PORTRAIT_BASE are public
/// beside them. Some values are folder fragments: MINIGAMES_COMMON_UI_BUTTONS and
/// LOADING_DEFAULT_LOADING end with a slash, and MINIGAMES_TUTORIAL_PREFIX starts with one.
/// </summary>
public static class PrefabConstants
{
    private const string PREFAB_BASE = "Prefabs/";
    private const string MENU_BASE = "Prefabs/Menu/";
    private const string QUEST_BASE = "Prefabs/Menu/Quest/";
    private const string FRIEND_BASE = "Prefabs/Menu/Friend/";
    private const string FARM_BASE = "Prefabs/Menu/Farm/";
    private const string DRESSUP_BASE = "Prefabs/Menu/DressUp/";
    private const string DECORATION_BASE = "Prefabs/Menu/Decoration/";
    private const string STORAGE_BASE = "Prefabs/Menu/Storage/";
    private const string INBOX_BASE = "Prefabs/Menu/Inbox/";
    private const string CHARACTER_BASE = "Prefabs/Characters/";
    private const string DROP_BASE = "Drops/";

    public const string POPUP_BASE = "Prefabs/PopUps/";
    public const string POPUP_PORTRAIT_BASE = "Prefabs/PopUps/Portrait/";
    private const string NEED_BASE = "Prefabs/Menu/Need/";
    private const string POPUP_CORE_BASE = "Prefabs/PopUps/Core/";

    /// <summary>
    /// AdditionalDataPopUpManager constant
    /// </summary>
    public const string POPUP_CORE_ADDITIONALDATA = POPUP_CORE_BASE + "AdditionalDataPopUp";

    public const string POPUP_CORE_DEFAULT_WARNING = POPUP_CORE_BASE + "DefaultWarningPopUp";

    public const string POPUP_ADDITIONALDATA = "AdditionalDataPopUp";
    public const string POPUP_BANK = "BankPopUp";
    public const string POPUP_CHANGE_ROOM_NAME = "ChangeRoomNamePopUp";
    public const string POPUP_CHEAT = "CheatPopUp";
    public const string POPUP_COLLECTION = "CollectionPopUp";

    public const string POPUP_CONFIRMATION = "ConfirmationPopUp";
    public const string POPUP_DECORATION_INFO = "DecorationInfoPopUp";
    public const string POPUP_DIY_INFORMATION = "DoItYourselfInformationPopUp";
    public const string POPUP_FRIEND = "FriendPopUp";
    public const string POPUP_FACEBOOK_FRIEND_ADD = "FacebookFriendAddPopUp";
    public const string POPUP_FUN_CENTER = "FunCenterPopUp";
    public const string POPUP_GO_TO_SCENE = "GoToScenePopUp";
    public const string POPUP_HOUSE = "HousePopUp";
    public const string POPUP_INBOX = "InboxNewsMessagePopUp";
    public const string POPUP_INFO = "InfoPopUp";

    public const string POPUP_LAST_NEED_ITEM = "LastNeedItemPopUp";
    public const string POPUP_LEVEL_COMPLETE = "LevelCompletePopUp";
    public const string POPUP_MIDLEVEL = "MidLevelPopUp";

    public const string POPUP_MINIGAME_MAIN = "MgMenuPopUp";
    public const string POPUP_MINIGAME_ENDMENU = "MgEndGameMenu";
    public const string POPUP_MINIGAME_NEED_LOW = "MgNeedLowPopUp";
    public const string POPUP_MINIGAME_QUIT = "MgQuitPopUp";
    public const string POPUP_MINIGAME_REPLAY = "MgReplayPopUp";
    public const string POPUP_MINIGAME_TUTORIAL = "MgTutorialPopUp";

    public const string POPUP_MYSTERYCHEST = "MysteryChestPopUp";
    public const string POPUP_MYSTERYCHEST_MORE = "MysteryChestMorePopUp";

    public const string POPUP_OFFER_BOOSTER = "OfferBoosterPopUp";
    public const string POPUP_PAYMENT_FAILED = "PaymentFailedPopUp";
    public const string POPUP_PAYMENT_SUCCESS = "PaymentSuccessPopUp";

    public const string POPUP_REWARD_SINGLE = "RewardSinglePopUp";
    public const string POPUP_UNLOCKED = "UnlockedPopUp";

    public const string POPUP_QUESTBOOK = "QuestBookPopUp";
    public const string POPUP_QUEST_COMPLETE = "QuestCompletePopUp";
    public const string POPUP_QUEST = "QuestPopUp";

    public const string POPUP_RELATION_LEVEL_UP = "RelationLevelUpPopUp";
    public const string POPUP_REPAIR = "RepairPopUp";

    public const string POPUP_PASSPORT = "EvlevoPassport";

    public const string POPUP_SELL_QUANTITY = "SellQuantityPopUp";
    public const string POPUP_SEND_MESSAGE = "SendMessagePopUp";
    public const string POPUP_SERIAL_QUEST = "SerialQuestPopUp";
    public const string POPUP_SERIAL_QUEST_EXPIRE = "SerialQuestExpirePopUp";
    public const string POPUP_SETTINGS = "SettingsPopUp";
    public const string POPUP_SETTINGS_LANGUAGE_SELECT = "SettingsLangSelectPopUp";

    public const string POPUP_SKILL_LEVEL_UP = "SkillLevelUpPopUp";
    public const string POPUP_SKILL = "SkillsPopUp";
    public const string POPUP_SKILL_HOWTO_COOK = "SkillsHowToCookPopUp";
    public const string POPUP_SKILL_HOWTO_MUSIC = "SkillsHowToMusicPopUp";
    public const string POPUP_SKILL_HOWTO_SPORT = "SkillsHowToSportPopUp";
    public const string POPUP_SKILL_HOWTO_LOGIC = "SkillsHowToLogicPopUp";

    public const string POPUP_SPECIAL_OFFER = "SpecialOfferButton";
    public const string POPUP_SPIN = "SpinPopUp";
    public const string POPUP_SWITCH = "SwitchPopUp";

    public const string POPUP_TOWN_MAP = "TownMapPopUp";
    public const string POPUP_STORAGE_UPGRADE = "TypeStorageUpgradePopUp";

    public const string POPUP_UNBOUGHT_ITEMS = "UnboughtItemsPopUp";
    public const string POPUP_UNLOCK_ROOM = "UnlockRoomPopUp";
    public const string POPUP_FRIEND_LIMIT = "FriendLimitPopUp";
    public const string POPUP_REMOVE_FRIEND = "RemoveFriendPopUp";
    public const string POPUP_RATE_US = "RateUsPopUp";
    public const string POPUP_DATA_SELECTION = "DataSelectionPopUp";
    public const string POPUP_SELECTION_INFO = "SelectionInfoPopUp";

    private const string POPUP_PARTS_BASE = "Prefabs/PopUpParts/";
    public const string POPUP_BACKGROUND = POPUP_PARTS_BASE + "PopUpBackground";
    public const string POPUP_CLOSER = POPUP_PARTS_BASE + "PopUpCloser";

    /// <summary>
    /// MysteryChestPopUp Constants
    /// </summary>
    private const string MYSTERY_CHEST_BASE = POPUP_PARTS_BASE + "MysteryChestPopUp/";

    public const string MYSTERY_CHEST_REWARD = MYSTERY_CHEST_BASE + "RewardItem";
    public const string MYSTERY_CHEST_MORE_REWARD = MYSTERY_CHEST_BASE + "MoreReward";
    
    /// <summary>
    /// LevelCompletePopUp Constants
    /// </summary>
    private const string LEVEL_COMPLETE_POPUP_BASE = POPUP_PARTS_BASE + "LevelCompletePopUp/";

    public const string PART_POPUP_LEVELUP_REWARD = LEVEL_COMPLETE_POPUP_BASE + "LevelCompleteReward";
    public const string PART_POPUP_LEVELUP_UNLOCKEDITEM = LEVEL_COMPLETE_POPUP_BASE + "LevelCompleteUnlockedItem";

    public const string PART_POPUP_MIDLEVELUP_REWARD = LEVEL_COMPLETE_POPUP_BASE + "MidLevelCompleteReward";
    public const string PART_POPUP_MIDLEVELUP_LOCKEDITEM = LEVEL_COMPLETE_POPUP_BASE + "MidLevelLockedItem";

    /// <summary>
    /// BankPopUp Constants
    /// </summary>
    private const string BANK_POPUP_BASE = POPUP_PARTS_BASE + "BankPopUp/";

    public const string PART_POPUP_BANK_COINPACKAGE = BANK_POPUP_BASE + "CoinPackage";
    public const string PART_POPUP_BANK_GEMPACKAGE = BANK_POPUP_BASE + "GemPackage";

    /// <summary>
    /// CollectionPopUp Constants
    /// </summary>
    private const string COLLECTION_POPUP_BASE = POPUP_PARTS_BASE + "CollectionPopUp/";

    public const string PART_POPUP_COLLECTION_INGREDIENT = COLLECTION_POPUP_BASE + "IngredientUI";
    public const string PART_POPUP_COLLECTION_INFORMATION_BUBBLE = COLLECTION_POPUP_BASE + "Information Bubble Root";

    /// <summary>
    /// Panel constant
    /// </summary>
    public const string PART_PANEL_INTERACTION_ACTION = FRIEND_BASE + "InteractionButton";

    /// <summary>
    /// SkillsPopUp Constants
    /// </summary>
    private const string SKILL_POPUP_BASE = POPUP_PARTS_BASE + "SkillsPopUp/";

    private const string SKILL_POPUP_BUBBLE_BASE = SKILL_POPUP_BASE + "Bubbles/";
    public const string SKILLPOPUP_ITEM_BUBBLE_DECORATION = SKILL_POPUP_BUBBLE_BASE + "SkillsItemBubble_Decoration";
    public const string SKILLPOPUP_ITEM_BUBBLE_MINIGAME = SKILL_POPUP_BUBBLE_BASE + "SkillsItemBubble_MiniGame";

    public const string SKILLPOPUP_ITEM_DECORATION = SKILL_POPUP_BASE + "SkillsPopUpItemDecoration";
    public const string SKILLPOPUP_ITEM_MINIGAME = SKILL_POPUP_BASE + "SkillsPopUpItemMiniGame";
    public const string SKILLPOPUP_ITEM_REWARD = SKILL_POPUP_BASE + "SkillsPopUpItemReward";

    /// <summary>
    /// FriendsPopUp Constants
    /// </summary>
    public const string FRIENDPOPUP_BUTTON = FRIEND_BASE + "FriendPopUpButton";
    public const string FRIENDPOPUP_FBCONNECT = FRIEND_BASE + "FriendFacebookConnect";
    public const string FRIENDPOPUP_FBRECONNECT = FRIEND_BASE + "FriendFacebookReconnect";
    public const string FRIENDPOPUP_FBADD = FRIEND_BASE + "FriendFacebookAdd";
    public const string FRIENDFACEBOOKPOPUP_FRIEND = FRIEND_BASE + "FriendFacebookInvitable";

    /// <summary>
    /// Celebrity Constants
    /// </summary>
    public const string CELEBRITYPOPUP_BUTTON = FRIEND_BASE + "CelebrityPopUpButton";

    public const string CELEBRITYPOPUP_REQUIREMENT = FRIEND_BASE + "CelebrityRequirementUI";

    /// <summary>
    /// Drop Constants
    /// </summary>
    public const string DROP_UIDROP = DROP_BASE + "UIDrop";

    public const string DROP_UIDROP_WITH_LABEL = DROP_BASE + "UIDropWithLabel";
    public const string DROP_INVISIBLE_DROP = DROP_BASE + "InvisibleDrop";
    public const string DROP_COSMETIC_DROP = DROP_BASE + "Cosmetic Drop";

    private const string PANEL_BASE = "Prefabs/Panels/";
    public const string PANEL_FRIEND_INTERACTION = PANEL_BASE + "FriendInteractionUI";
    public const string PANEL_FRIEND_INFO = PANEL_BASE + "FriendInfoPanel";
    public const string PANEL_LOADING_PROGRESS = PANEL_BASE + "LoadingProgressPanel";
    public const string PANEL_SKILL_INTERACTION_UI = PANEL_BASE + "SkillItemInteractionUI";
    public const string PANEL_NEED_INTERACTION_UI = PANEL_BASE + "NeedItemInteractionUI";

    /// <summary>
    /// MiniGame Constants
    /// </summary>
    public const string MINIGAME_BASE = "Prefabs/MiniGames/";
    private const string MINIGAME_COMMONBASE = MINIGAME_BASE + "Common/";

    public const string MINIGAME_COMMON_REWARDUI = MINIGAME_COMMONBASE + "RewardUI";
    public const string MINIGAME_COMMON_COUNTDOWN = MINIGAME_COMMONBASE + "CountDown";
    public const string MINIGAME_COMMON_LEADERBOARD = MINIGAME_COMMONBASE + "HighScoreList";

    public const string MINIGAMES_COMMON_CHESTBOX_REWARD = MINIGAME_COMMONBASE + "ChestBoxReward";
    public const string MINIGAMES_COMMON_HIGHSCORE_ITEM = MINIGAME_COMMONBASE + "HighscoreItem";
    public const string MINIGAMES_COMMON_PAUSE_MENU = MINIGAME_COMMONBASE + "PauseMenu";
    public const string MINIGAMES_COMMON_CHEST_3D = MINIGAME_COMMONBASE + "MiniGameChest3d";
    public const string MINIGAMES_COMMON_UI_BUTTONS = MINIGAME_COMMONBASE + "UIButtons/";
    public const string MINIGAMES_TUTORIAL_PREFIX = "/Tutorial/Tutorial";

    /// <sumary>
    /// Particle Constants
    /// </sumary>
    private const string PARTICLE_BASE = PREFAB_BASE + "Particles/";

    public const string PARTICLE_FOLLOW = PARTICLE_BASE + "FollowParticle";
    public const string PARTICLE_SHINE = PARTICLE_BASE + "ShineParticle";
    public const string PARTICLE_DROP_SHINE = PARTICLE_BASE + "DropShineEffect";
    public const string PARTICLE_BROKEN_ITEM_EFFECT = PARTICLE_BASE + "BrokenItemEffect";
    public const string PARTICLE_BROKEN_DECORATION_IDLE = PARTICLE_BASE + "BrokenDecorationIdle";
    public const string PARTICLE_ITEM_BUY_CONFETTI = PARTICLE_BASE + "ItemBuyConfetti";
    public const string PARTICLE_FIXED_ITEM_EFFECT = PARTICLE_BASE + "FixedItemEffect";
    public const string PARTICLE_BOOSTER_ANIM = PARTICLE_BASE + "BoosterAnim";

    /// <sumary>
    /// DIY Constants
    /// </sumary>
    private const string DIY_BASE = PREFAB_BASE + "DIY/";

    public const string DIY_UPWARD_ARROW = DIY_BASE + "UpwardArrow";
    public const string DIY_RECYCLE = DIY_BASE + "Recycle";
    public const string DIY_BARCODE = DIY_BASE + "Barcode";
    public const string DIY_INFO_BUBBLE = DIY_BASE + "DoItYourselfInfoBubble";
    public const string DIY_COMPLETE = DIY_BASE + "DIYComplete";

    /// <sumary>
    /// Decoration Constants
    /// </sumary>
    public const string DECORATION_BUTTON = DECORATION_BASE + "DecorationItemButton";

    public const string DECORATION_TILED_BUTTON = DECORATION_BASE + "TiledItemButton";
    public const string DECORATION_TILED_ITEM_EDIT_MENU = DECORATION_BASE + "TiledItemEditMenu";
    public const string DECORATION_ITEM_EDIT_MENU = DECORATION_BASE + "DecorationItemEditMenu";
    public const string DECORATION_ITEM_DRAG_MENU = DECORATION_BASE + "DecorationDragMenu";

    public const string DECORATION_PANEL_EFFECT_INDICATOR = DECORATION_BASE + "DecorationPanelEffectIndicator";
    public const string DECORATION_PANEL_NEED_INDICATOR = DECORATION_BASE + "DecorationPanelNeedIndicator";
    public const string DECORATION_PANEL_SKILL_INDICATOR = DECORATION_BASE + "DecorationPanelSkillIndicator";

    public const string DECORATION_MENU_ROOM_BUTTON = DECORATION_BASE + "DecorationMenuRoomButton";

    public const string DECORATION_SHOP_PANEL = DECORATION_BASE + "DecorationShopPanel";

    public const string DECORATION_SHOP_TAB = DECORATION_BASE + "DecorationShopTab";
    public const string DECORATION_STORAGE_NO_ITEMS = DECORATION_BASE + "DecorationStorageNoItems";
    public const string STORAGE_ITEM_BUTTON = STORAGE_BASE + "StorageItemButton";
    public const string STORAGE_PANEL = STORAGE_BASE + "StoragePanel";
    public const string DECORATION_INDICATOR = DECORATION_BASE + "DecorationIndicator";
    public const string SKILLITEM_INDICATOR = DECORATION_BASE + "SkillItemIndicator";

    /// <sumary>
    /// QuestBook Constants
    /// </sumary>
    public const string QUESTBOOK_ACHIEVEMENT_BUTTON = QUEST_BASE + "AchievementButton";

    public const string QUESTPOPUP_REWARD = QUEST_BASE + "QuestPopUpReward";
    public const string QUESTPOPUP_TASK_INFO = QUEST_BASE + "TaskInfo";

    public const string QUESTBOOK_QUEST_BUTTON = QUEST_BASE + "QuestBookButton";
    public const string QUESTBOOK_REWARD = QUEST_BASE + "QuestBookReward";
    public const string QUESTBOOK_REWARDDIVIDER = QUEST_BASE + "QuestBookRewardDivider";
    public const string QUESTBOOK_TASK_FINISH_BUTTON = QUEST_BASE + "TaskInfoFinishButton";
    public const string QUESTBOOK_TASK_SHOWME_BUTTON = QUEST_BASE + "TaskInfoShowMeButton";
    public const string QUESTBUTTON_HELPER_ARROW = QUEST_BASE + "QuestHelperArrow";
    public const string QUESTBUTTON_NEW_ARROW = QUEST_BASE + "QuestNewArrow";

    public const string QUEST_BOOK_SERIAL_QUEST_DIVIDER = QUEST_BASE + "SerialQuestDivider";

    /// <sumary>
    /// DressUp Constants
    /// </sumary>
    public const string DRESSUP_BUTTON = DRESSUP_BASE + "DressUpButton";

    public const string DRESSUP_FIRSTTIME_BUTTON = DRESSUP_BASE + "DressUpButton_FirstTime";
    public const string DRESSUP_PANEL_FIRST_TIME = DRESSUP_BASE + "DressUpPanel_FirstTime";
    public const string DRESSUP_PANEL = DRESSUP_BASE + "DressUpPanel";
    public const string DRESSUP_TAB_BUTTON = DRESSUP_BASE + "DressUpTabButton";

    /// <sumary>
    /// Wardrobe Constants
    /// </sumary>
    public const string DRESSUP_WARDROBE_BUTTON = DRESSUP_BASE + "WardrobeButton";

    public const string DRESSUP_WARDROBE_PANEL = DRESSUP_BASE + "WardrobePanel";
    public const string DRESSUP_WARDROBE_TAB_BUTTON = DRESSUP_BASE + "wardrobeTabButton";
    public const string DRESSUP_WARDROBE_NO_ITEMS = DRESSUP_BASE + "WardrobeNoItems";
    public const string DRESSUP_MULTICOLOR_BUTTON = DRESSUP_BASE + "DressUpMultiColorButton";

    private const string FARM_UI_BASE = FARM_BASE + "UI/";

    public const string FARM_ENTITY_INGAME_TEMPLATE = FARM_BASE + "FarmEntityIngameTemplate";

    public const string FARM_UI_SEED_BUTTON = FARM_UI_BASE + "SeedButton";

    public const string FARM_TIME_DISPLAY = FARM_BASE + "TimeDisplay";

    private const string ANIMATION_HELPER_BASE = MENU_BASE + "AnimationHelper/";

    public const string ANIMATION_HELPER_ANIMATION_LIST = ANIMATION_HELPER_BASE + "AnimationList";
    public const string ANIMATION_HELPER_WALK_SPEED_PANEL = ANIMATION_HELPER_BASE + "WalkSpeedPanel";
    public const string ANIMATION_HELPER_ANIMATION_BUTTON = ANIMATION_HELPER_BASE + "AnimationButton";

    public const string TILED_ITEM_HELPER_MENU = MENU_BASE + "TiledItemHelper/TiledItemHelperMenu";

    public const string REWARD_TEMPLATE = PREFAB_BASE + "RewardTemplate";
    public const string DROP_TEMPLATE = PREFAB_BASE + "DropTemplate";
    public const string DECORATION_ITEM_TEMPLATE = PREFAB_BASE + "DecorationItemTemplate";
    public const string NOTIFICATION_TEMPLATE = PREFAB_BASE + "Menu/NotificationTemplate";
    public const string ATLAS_TEMPLATE = PREFAB_BASE + "AtlasTemplate";
    public const string REFERENCE_ATLAS_BASE = "ReferenceAtlases/";
    public const string RVO_PLACEHOLDER = PREFAB_BASE + "RvoPlaceholder";
    public const string NEED_MENU = NEED_BASE + "NeedsMenu";
    public const string MENU_HOUSEICON_ROOM = MENU_BASE + "HouseIcon/RoomIndicator";
    public const string TWEEN_LABEL = PREFAB_BASE + "TweenLabelUpwardFadeOut";
    public const string NEED_LOW_BUBBLE = MENU_BASE + "NeedLowBubble";
    public const string INFORMATION_BUBBLE_ONELINE = MENU_BASE + "InformationBubble";
    public const string BOLT_PREFAB = PREFAB_BASE + "Bolt";
    public const string INVENTORY_RIBBON = PREFAB_BASE + "InventoryRibbon";

    public const string EVLEVO_PASSPORT_SKILL = PREFAB_BASE + "EvlevoPassportSkill";

    public const string INBOX_MESSAGE_BUTTON = PREFAB_BASE + "Menu/Inbox/InboxMessageButton";

    public const string SEND_MESSAGE_POPUP_BUTTON = PREFAB_BASE + "Menu/SendMessagePopUp_Message";
    public const string SKIN_COLOR_HELPER_MENU = PREFAB_BASE + "Menu/SkinColorHelperMenu/SkinColorHelperMenu";

    public const string NEED_INFORMATION_BUBBLE = PREFAB_BASE + "Menu/Need/InformationBubble";

    public const string FLASHER_UI = "Prefabs/Menu/FlasherUI";

    private const string ROOMS_BASE = PREFAB_BASE + "Rooms/";
    public const string ROOM_SIDE_WALL = ROOMS_BASE + "SideWall";

    public const string SURPRISE_ITEM_TEMPLATE = PREFAB_BASE + "SurpriseItemTemplate";

    public const string HOUSE_POPUP_ROOM_BUTTON = "HousePopUpHousePopUpRoomButton";
    public const string HOUSE_POPUP_GARDEN_BUTTON = "HousePopUpHousePopUpGardenButton";

    public const string LOADING_BASE = PREFAB_BASE + "Loadings/";
    public const string LOADING_DEFAULT_LOADING = LOADING_BASE + "DefaultLoading/";

    public const string YOU_ARE_ALREADY_HERE_UI = PREFAB_BASE + "YouAreAlreadyHereUI";

    public const string NEED_INDICATOR = PREFAB_BASE + "Menu/Need/NeedIndicator";

    public const string POINT_TOWARDS_UI_BASE = PREFAB_BASE + "PointTowardsUI/";

    public const string RIBBON_UI = PREFAB_BASE + "RibbonUI";
    public const string RIBBON_UI_HOMEVALUE = MENU_BASE + "Main/HouseValue";
    public const string RIBBON_UI_SKILL = MENU_BASE + "Main/SkillRibbonUI";

    public const string SHADOW_TEMPLATE = PREFAB_BASE + "Shadow";

    public const string CHARACTER_TARGET_CIRCLE = CHARACTER_BASE + "TargetCircle";
    private const string TUTORIAL_BASE = PREFAB_BASE + "Tutorial/";

    public const string TUTORIAL_MASK = TUTORIAL_BASE + "TutorialMask";
}
