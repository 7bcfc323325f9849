/*
 * Holds compile-time string constants, mostly dotted keys for localised text and a few finished
 * English strings. Most keys are built by joining a root such as "ui.", "ui.popup." or "ui.menu."
 * to a suffix, so they read as a path. Values that end with a dot are prefixes: a caller appends
 * an id to them. Every member is const, so each join is done at compile time and declaration order
 * does not matter. Any assembly that uses a public member has its value built in when that
 * assembly is compiled. No state is held and no code runs.
 */
using UnityEngine;

/// <summary>
/// Constants to hold key names for localised text.
/// </summary>
public static class LocalizationConstants
{
    /// <summary>
    /// Root for menu keys. For example, MENU_BASE + "diybubble.info" gives
    /// "ui.menu.diybubble.info". Editing it changes every key built from it at once.
    /// </summary>
    private const string MENU_BASE =
        "ui.menu.";

    /// <summary>
    /// Spells out "ui." itself instead of reusing UI_BASE, so editing UI_BASE alone leaves every
    /// popup key unchanged.
    /// </summary>
    private const string POPUP_BASE =
        "ui.popup.";

    /// <summary>
    /// HOUSE_PLAN_OWNER_NAME and the INFORMATION keys reach popup and menu paths through this root,
    /// so they would not follow an edit to POPUP_BASE or MENU_BASE.
    /// </summary>
    private const string UI_BASE =
        "ui.";

    #region Core Popup
    /// <summary>
    /// Unlike the dotted keys elsewhere, this group holds finished English text, so its wording is
    /// edited here rather than per language.
    /// </summary>
    public const string CORE_POPUP_ADDITIONALDATA_BUTTON            = "Download";
    public const string CORE_POPUP_ADDITIONALDATA_MESSAGE           = "Downloading additional data... Make sure you have internet connection.";
    public const string CORE_POPUP_ADDITIONALDATA_TITLE             = "Welcome!";

    public const string CORE_POPUP_GENERALERROR_BUTTON              = "Restart";
    public const string CORE_POPUP_GENERALERROR_MESSAGE             = "There seems to be a problem. Please restart.";
    public const string CORE_POPUP_GENERALERROR_TITLE               = "Something Went Wrong";

    public const string CORE_POPUP_MULTIPLESESSION_BUTTON           = "Okay";
    /// <summary>
    /// Uses INFO where the other four groups use MESSAGE. Its title text is the same as the
    /// NOCONNECTION title.
    /// </summary>
    public const string CORE_POPUP_MULTIPLESESSION_INFO             = "The game is running on another device.";
    public const string CORE_POPUP_MULTIPLESESSION_TITLE            = "Connection Lost!";

    public const string CORE_POPUP_NOCONNECTION_BUTTON              = "Ok";
    public const string CORE_POPUP_NOCONNECTION_MESSAGE             = "No internet. Please check your connection and try again.";
    public const string CORE_POPUP_NOCONNECTION_TITLE               = "Connection Lost!";

    public const string CORE_POPUP_UPDATEREQUIRED_BUTTON            = "Download";
    public const string CORE_POPUP_UPDATEREQUIRED_MESSAGE           = "A new version of Pockieland is available. Please download to continue playing.";
    public const string CORE_POPUP_UPDATEREQUIRED_TITLE             = "Update Available";
    #endregion

    #region Social Connect
    /// <summary>
    /// Each key in this group is a full literal that starts with the same text SOCIALCONNECT_BASE
    /// yields, "ui.popup.socialconnectinfo.". None is built from it, so editing a base leaves these
    /// keys as they are.
    /// </summary>
    public const string SOCIALCONNECT_ACCEPTBUTTON                  = "ui.popup.socialconnectinfo.acceptbutton.label";

    public const string SOCIALCONNECT_ALREADY_CONNECTED_DESCRIPTION = "ui.popup.socialconnectinfo.alreadyconnected.description";
    public const string SOCIALCONNECT_ALREADY_CONNECTED_TITLE       = "ui.popup.socialconnectinfo.alreadyconnected.title";

    public const string SOCIALCONNECT_CANCEL_DESCRIPTION            = "ui.popup.socialconnectinfo.cancel.description";
    public const string SOCIALCONNECT_CANCEL_TITLE                  = "ui.popup.socialconnectinfo.cancel.title";

    public const string SOCIALCONNECT_FAIL_DESCRIPTION              = "ui.popup.socialconnectinfo.fail.description";
    public const string SOCIALCONNECT_FAIL_TITLE                    = "ui.popup.socialconnectinfo.fail.title";

    public const string SOCIALCONNECT_SAME_DESCRIPTION              = "ui.popup.socialconnectinfo.same.description";
    public const string SOCIALCONNECT_SAME_TITLE                    = "ui.popup.socialconnectinfo.same.title";

    public const string SOCIALCONNECT_SUCCESS_DESCRIPTION           = "ui.popup.socialconnectinfo.success.description";
    public const string SOCIALCONNECT_SUCCESS_TITLE                 = "ui.popup.socialconnectinfo.success.title";

    /// <summary>
    /// Evaluates to "ui.popup.socialconnectinfo.alreadyconnected.", which is the start of both
    /// ALREADY_CONNECTED keys above.
    /// </summary>
    private const string SOCIALCONNECT_ALREADY_CONNECTED_BASE =
        POPUP_BASE +
        "socialconnectinfo.alreadyconnected.";

    private const string SOCIALCONNECT_BASE =
        POPUP_BASE +
        "socialconnectinfo.";

    private const string SOCIALCONNECT_CANCEL_BASE =
        POPUP_BASE +
        "socialconnectinfo.cancel.";

    private const string SOCIALCONNECT_FAIL_BASE =
        POPUP_BASE +
        "socialconnectinfo.fail.";

    private const string SOCIALCONNECT_SAME_BASE =
        POPUP_BASE +
        "socialconnectinfo.same.";

    private const string SOCIALCONNECT_SUCCESS_BASE =
        POPUP_BASE +
        "socialconnectinfo.success.";
    #endregion

    #region Data Selection
    /// <summary>
    /// Literal keys under "ui.popup.dataselection.". The two HEADER members point at
    /// "description.merge" and "description.switch", so the member name and the key segment differ.
    /// </summary>
    public const string DATASELECTION_COUNTUP                       = "ui.popup.dataselection.countup";

    public const string DATASELECTION_HEADER_MERGE                  = "ui.popup.dataselection.description.merge";
    public const string DATASELECTION_HEADER_SWITCH                 = "ui.popup.dataselection.description.switch";

    public const string DATASELECTION_INFO_DESCRIPTION              = "ui.popup.dataselection.info.description";
    public const string DATASELECTION_INFO_TITLE                    = "ui.popup.dataselection.info.title";

    public const string DATASELECTION_NEVER                         = "ui.popup.dataselection.never";
    #endregion

    #region Multiple Session
    /// <summary>
    /// Resolves to "ui.popup.multiplesession.button". INFO and TITLE below follow the same
    /// POPUP_BASE + suffix pattern.
    /// </summary>
    public const string MULTIPLESESSION_BUTTON =
        POPUP_BASE +
        "multiplesession.button";

    public const string MULTIPLESESSION_INFO =
        POPUP_BASE +
        "multiplesession.info";

    public const string MULTIPLESESSION_TITLE =
        POPUP_BASE +
        "multiplesession.title";
    #endregion

    #region Data Selection - Switch
    /// <summary>
    /// Button Label - Accept
    /// </summary>
    public const string SWITCH_CONFIRM_ACCEPT =
        POPUP_BASE +
        "switch.confirm.accept";

    /// <summary>
    /// Resolves to "ui.popup.switch.confirm.description". Accept, reject, description and title
    /// share the "switch.confirm." segment.
    /// </summary>
    public const string SWITCH_CONFIRM_DESCRIPTION =
        POPUP_BASE +
        "switch.confirm.description";

    /// <summary>
    /// Button Label - Reject
    /// </summary>
    public const string SWITCH_CONFIRM_REJECT =
        POPUP_BASE +
        "switch.confirm.reject";

    public const string SWITCH_CONFIRM_TITLE =
        POPUP_BASE +
        "switch.confirm.title";

    /// <summary>
    /// Button Label - Accept
    /// </summary>
    public const string MERGE_CONFIRM_ACCEPT =
        POPUP_BASE +
        "merge.confirm.accept";

    /// <summary>
    /// The merge group mirrors the switch keys, with "merge" in place of "switch". For example,
    /// MERGE_CONFIRM_TITLE is "ui.popup.merge.confirm.title".
    /// </summary>
    public const string MERGE_CONFIRM_DESCRIPTION =
        POPUP_BASE +
        "merge.confirm.description";

    /// <summary>
    /// Button Label - Reject
    /// </summary>
    public const string MERGE_CONFIRM_REJECT =
        POPUP_BASE +
        "merge.confirm.reject";

    public const string MERGE_CONFIRM_TITLE =
        POPUP_BASE +
        "merge.confirm.title";
    #endregion

    #region Vendor
    /// <summary>
    /// These two are bare names with no dots and mixed capitalisation, "vendorType" and
    /// "VendorName", unlike the lowercase dotted keys elsewhere.
    /// </summary>
    public const string VENDORTYPE = "vendorType";
    public const string VENDORTYPENAME = "VendorName";
    #endregion

    #region DressUp
    /// <summary>
    /// Has no "ui." root. The trailing dot means a category id is appended, giving
    /// "dressup.category." followed by that id.
    /// </summary>
    public const string DRESSUP_CATEGORY_PREFIX =
        "dressup.category.";
    #endregion

    #region Style Shop
    public const string STYLESHOP_CONFIRM_ACCEPT =
        POPUP_BASE + "styleshop.confirm.acceptbutton.label";

    public const string STYLESHOP_CONFIRM_DECLINE =
        POPUP_BASE + "styleshop.confirm.declinebutton.label";

    public const string STYLESHOP_CONFIRM_DESCRIPTION =
        POPUP_BASE + "styleshop.confirm.description";

    public const string STYLESHOP_CONFIRM_TITLE =
        POPUP_BASE + "styleshop.confirm.title";

    /// <summary>
    /// The first-time keys sit under "ui.popup.firsttimestyleconfirmation.", not under the
    /// styleshop path, so STYLESHOP_BASE is not their prefix.
    /// </summary>
    public const string STYLESHOP_FIRSTTIME_CONFIRM_ACCEPT =
        POPUP_BASE + "firsttimestyleconfirmation.okbutton.label";

    public const string STYLESHOP_FIRSTTIME_CONFIRM_DECLINE =
        POPUP_BASE + "firsttimestyleconfirmation.declinebutton.label";

    public const string STYLESHOP_FIRSTTIME_CONFIRM_DESCRIPTION =
        POPUP_BASE + "firsttimestyleconfirmation.description";

    public const string STYLESHOP_FIRSTTIME_CONFIRM_TITLE =
        POPUP_BASE + "firsttimestyleconfirmation.title";

    /// <summary>
    /// Evaluates to "ui.popup.styleshop.". The four confirm keys above add their suffixes to
    /// POPUP_BASE directly, so they would not follow an edit here.
    /// </summary>
    private const string STYLESHOP_BASE =
        POPUP_BASE + "styleshop.";

    private const string STYLESHOP_CONFIRM_BASE =
        POPUP_BASE + "styleshop.confirm.";

    private const string STYLESHOP_FIRSTTIME_CONFIRM_BASE =
        POPUP_BASE + "firsttimestyleconfirmation.";
    #endregion

    #region QuitGame
    /// <summary>
    /// The button keys end in ".label" while MESSAGE and TITLE do not. For example, the accept
    /// button resolves to "ui.popup.quitgame.acceptbutton.label".
    /// </summary>
    public const string QUITGAME_ACCEPT_BUTTON =
        POPUP_BASE + "quitgame.acceptbutton.label";

    public const string QUITGAME_DECLINE_BUTTON =
        POPUP_BASE + "quitgame.declinebutton.label";

    public const string QUITGAME_MESSAGE =
        POPUP_BASE + "quitgame.message";

    public const string QUITGAME_TITLE =
        POPUP_BASE + "quitgame.title";

    private const string QUITGAME_BASE =
        POPUP_BASE + "quitgame.";
    #endregion

    #region Connection Lost
    /// <summary>
    /// Resolves to "ui.popup.connectionlost.acceptbutton", with no ".label" suffix, unlike the
    /// quit-game button keys.
    /// </summary>
    public const string CONNECTION_LOST_ACCEPT_BUTTON =
        POPUP_BASE +
        "connectionlost.acceptbutton";

    public const string CONNECTION_LOST_DESCRIPTION =
        POPUP_BASE +
        "connectionlost.description";

    public const string CONNECTION_LOST_TITLE =
        POPUP_BASE +
        "connectionlost.title";

    private const string CONNECTION_LOST_BASE =
        POPUP_BASE +
        "connectionlost.";
    #endregion

    #region GeneralError
    /// <summary>
    /// Resolves to "ui.popup.generalerror.acceptbutton". The group is keyed under "generalerror.",
    /// while the CORE_POPUP_GENERALERROR members above hold plain text.
    /// </summary>
    public const string GENERAL_ERROR_ACCEPT_BUTTON =
        POPUP_BASE + "generalerror.acceptbutton";

    public const string GENERAL_ERROR_DESCRIPTION =
        POPUP_BASE + "generalerror.description";

    public const string GENERAL_ERROR_TITLE =
        POPUP_BASE + "generalerror.title";

    private const string GENERAL_ERROR_BASE =
        POPUP_BASE + "generalerror.";
    #endregion

    /// <summary>
    /// The countdown prefix resolves to "ui.minigame.countdown.", while the name prefix is a bare
    /// "minigame." with no root. Both expect an id appended after the dot.
    /// </summary>
    public const string MINIGAME_COUNTDOWN_PREFIX = UI_BASE + "minigame.countdown.";
    public const string MINIGAME_NAME_PREFIX = "minigame.";

    #region Tween
    /// <summary>
    /// Each tween key is UI_BASE + "tween." + a suffix. For example, TWEEN_GIFT_SENT is
    /// "ui.tween.gift.sent".
    /// </summary>
    public const string TWEEN_CELEBRITY_UNLOCK =
        UI_BASE + "tween.celebrity.unlock";

    public const string TWEEN_CASH =
        UI_BASE + "tween.cash";

    public const string TWEEN_COIN =
        UI_BASE + "tween.coin";

    public const string TWEEN_ENERGY =
        UI_BASE + "tween.energy";

    public const string TWEEN_GIFT_SENDLIMIT =
        UI_BASE + "tween.gift.sendlimit";

    public const string TWEEN_GIFT_SENDTWICE =
        UI_BASE + "tween.gift.sendtwice";

    public const string TWEEN_GIFT_SENT =
        UI_BASE + "tween.gift.sent";

    /// <summary>
    /// The key is "ui.tween.busy". The member name's extra word does not appear in it.
    /// </summary>
    public const string TWEEN_EVLEVO_BUSY =
        UI_BASE + "tween.busy";

    /// <summary>
    /// Resolves to "ui.tween.restrict.skillitem". The key joins skill and item into one segment,
    /// "skillitem".
    /// </summary>
    public const string TWEEN_RESTRICT_SKILL_ITEM =
        UI_BASE + "tween.restrict.skillitem";

    /// <summary>
    /// Equals "ui.tween.", the text that starts every tween key above, although those keys are
    /// built from UI_BASE directly.
    /// </summary>
    private const string TWEEN_BASE =
        UI_BASE + "tween.";
    #endregion

    #region Localization Prefixes
    /// <summary>
    /// These four prefixes have no "ui." root. LOCALIZATION_PREFIX_NEEDNAME, "need.", is a
    /// different prefix from NEED_PREFIX, which resolves to "ui.menu.need.".
    /// </summary>
    public const string LOCALIZATION_PREFIX_DECORATION_CATEGORY =
        "decoration.category.";
    public const string LOCALIZATION_PREFIX_INGAMEMETRIC =
        "ingamemetric.";
    public const string LOCALIZATION_PREFIX_NEEDNAME =
        "need.";
    public const string LOCALIZATION_PREFIX_SURPRISEITEM =
        "surpriseitem.";
    #endregion

    #region Information
    /// <summary>
    /// Built as UI_BASE + "menu.", giving "ui.menu.information.energy.timer". That is the same text
    /// MENU_BASE + "information.energy.timer" would produce.
    /// </summary>
    public const string INFORMATION_ENERGY_TIMER =
        UI_BASE + "menu.information.energy.timer";

    public const string INFORMATION_EXP_NEXTLEVEL =
        UI_BASE + "menu.information.experience.nextlevel";

    public const string INFORMATION_EXP_PROGRESS =
        UI_BASE + "menu.information.experience.progress";

    private const string INFORMATION_BUBBLE_BASE =
        UI_BASE + "menu.information.";
    #endregion

    #region Loading
    public const string LOADING_DEFAULT_PROGRESS = UI_BASE + "loading.default.progress";
    #endregion

    #region Unlock Room
    /// <summary>
    /// Evaluates to "ui.popup.unlockroom.". The two public prefixes below extend it; for example,
    /// "ui.popup.unlockroom.pricecost." is followed by an id.
    /// </summary>
    private const string UNLOCK_ROOM_POPUP_BASE =
        POPUP_BASE + "unlockroom.";

    public const string UNLOCK_ROOM_POPUP_PRICE_COST_PREFIX =
        UNLOCK_ROOM_POPUP_BASE + "pricecost.";
    public const string UNLOCK_ROOM_POPUP_REQUIREMENT_PREFIX =
        UNLOCK_ROOM_POPUP_BASE + "requirement.";

    /// <summary>
    /// Title When UnlockNewRoom Interaction done
    /// </summary>
    public const string UNLOCK_ROOM_NEW_ROOM =
        "unlockroom.newroom";

    /// <summary>
    /// Has no "ui." root and extends UNLOCK_ROOM_NEW_ROOM with ".description", so both keys share
    /// the "unlockroom.newroom" stem.
    /// </summary>
    public const string UNLOCK_ROOM_NEW_ROOM_DESCRIPTION =
        "unlockroom.newroom.description";
    #endregion

    #region Collection
    public const string COLLECTION_POPUP_BOOSTER_GEMCRAFT_PRICE =
        POPUP_BASE + "collection.booster.gemcraftbutton.price";
    #endregion

    public const string DIY_BUBBLE_INFO =
        MENU_BASE + "diybubble.info";

    #region Fun Center
    /// <summary>
    /// Despite the TITLE name, the value "ui.popup.funcenter.title." ends in a dot, so it is a
    /// prefix that needs a suffix appended.
    /// </summary>
    public const string FUNCENTER_POPUP_TITLE =
        POPUP_BASE + "funcenter.title.";
    #endregion

    /// <summary>
    /// OWNER_NAME writes the "popup." segment out by hand, producing
    /// "ui.popup.houseplan.ownername", the same text as POPUP_BASE + "houseplan.ownername". The
    /// room-name keys have no root: DEFAULT is "house.roomname.default", and the public base lets
    /// other room ids be appended.
    /// </summary>
    public const string HOUSE_PLAN_OWNER_NAME             = UI_BASE    + "popup.houseplan.ownername";
    public const string HOUSE_PLAN_ROOM_NAME_BASE         = "house.roomname.";
    public const string HOUSE_PLAN_ROOM_NAME_DEFAULT      = HOUSE_PLAN_ROOM_NAME_BASE + "default";
    public const string HOUSE_PLAN_ROOM_NAME_GARDEN       = HOUSE_PLAN_ROOM_NAME_BASE + "garden";

    public const string NEED_PREFIX = MENU_BASE + "need.";

    /// <summary>
    /// Resolves to "ui.pricecost.". UNLOCK_ROOM_POPUP_PRICE_COST_PREFIX is a different prefix,
    /// "ui.popup.unlockroom.pricecost.".
    /// </summary>
    public const string PRICE_COST_PREFIX = UI_BASE + "pricecost.";

    /// <summary>
    /// Holds "ui.requirement.", the same value as REQUIREMENT_BASE further down. They are separate
    /// constants, so editing one leaves the other as it is.
    /// </summary>
    public const string REQUIREMENT_PREFIX = UI_BASE + "requirement.";

    /// <summary>
    /// REWARD_AMOUNT_SKILL extends REWARD_AMOUNT with ".skill", and REWARD_PREFIX, "ui.reward.", is
    /// the start of the three other reward keys.
    /// </summary>
    public const string REWARD_AMOUNT = UI_BASE + "reward.amount";
    public const string REWARD_AMOUNT_SKILL = UI_BASE + "reward.amount.skill";
    public const string REWARD_DEFAULT_TITLE = UI_BASE + "reward.singlepopup.title";
    public const string REWARD_PREFIX = UI_BASE + "reward.";

    public const string SPIN_REWARD_TITLE = UI_BASE + "spin.reward.title";
    public const string STORED_ITEM_TWEEN_LABEL = UI_BASE + "storeditemtweenlabel";

    /// <summary>
    /// Declared outside its region, which is fine because const order does not matter. The keys
    /// below still resolve to "ui.popup.decorationstoragefull.title" and similar.
    /// </summary>
    private const string DECORATION_STORAGE_FULL_BASE =
        POPUP_BASE + "decorationstoragefull.";

    #region Decoration Storage Full
    /// <summary>
    /// The WITH and WITHOUT description keys are alternatives. This class does not decide which one
    /// applies.
    /// </summary>
    public const string DECORATION_STORAGE_FULL_DESCRIPTION_WITH_NEXT_LEVEL =
        DECORATION_STORAGE_FULL_BASE + "descriptionwithnextlevel";

    public const string DECORATION_STORAGE_FULL_DESCRIPTION_WITHOUT_NEXT_LEVEL =
        DECORATION_STORAGE_FULL_BASE + "descriptionwithoutnextlevel";

    public const string DECORATION_STORAGE_FULL_OKBUTTON_LABEL =
        DECORATION_STORAGE_FULL_BASE + "okbutton.label";

    public const string DECORATION_STORAGE_FULL_TITLE =
        DECORATION_STORAGE_FULL_BASE + "title";
    #endregion

    /// <summary>
    /// Evaluates to "ui.popup.decorationusenotenoughlevel.". The base name drops the word LEVEL
    /// that the public member names carry.
    /// </summary>
    private const string DECORATION_USE_NOTENOUGH_BASE =
        POPUP_BASE + "decorationusenotenoughlevel.";

    #region Decoration Use Not Enough Level
    public const string DECORATION_USE_NOTENOUGH_LEVEL_DESCRIPTION =
        DECORATION_USE_NOTENOUGH_BASE + "description";

    public const string DECORATION_USE_NOTENOUGH_LEVEL_OKBUTTON_LABEL =
        DECORATION_USE_NOTENOUGH_BASE + "okbutton.label";

    public const string DECORATION_USE_NOTENOUGH_LEVEL_TITLE =
        DECORATION_USE_NOTENOUGH_BASE + "title";
    #endregion

    /// <summary>
    /// A two-level prefix: DOWNLOAD_REQUIRED_BASE splits into mobile and wifi branches, so
    /// DOWNLOAD_REQUIRED_WIFI_TITLE becomes "ui.popup.downloadrequired.wifi.title".
    /// </summary>
    private const string DOWNLOAD_REQUIRED_BASE =
        POPUP_BASE + "downloadrequired.";

    private const string DOWNLOAD_REQUIRED_MOBILE_BASE =
        DOWNLOAD_REQUIRED_BASE + "mobile.";

    private const string DOWNLOAD_REQUIRED_WIFI_BASE =
        DOWNLOAD_REQUIRED_BASE + "wifi.";

    #region Download Required
    public const string DOWNLOAD_REQUIRED_MOBILE_ACCEPT =
        DOWNLOAD_REQUIRED_MOBILE_BASE + "accept";

    public const string DOWNLOAD_REQUIRED_MOBILE_INFO =
        DOWNLOAD_REQUIRED_MOBILE_BASE + "info";

    public const string DOWNLOAD_REQUIRED_MOBILE_TITLE =
        DOWNLOAD_REQUIRED_MOBILE_BASE + "title";

    public const string DOWNLOAD_REQUIRED_WIFI_ACCEPT =
        DOWNLOAD_REQUIRED_WIFI_BASE + "accept";

    public const string DOWNLOAD_REQUIRED_WIFI_INFO =
        DOWNLOAD_REQUIRED_WIFI_BASE + "info";

    public const string DOWNLOAD_REQUIRED_WIFI_TITLE =
        DOWNLOAD_REQUIRED_WIFI_BASE + "title";
    #endregion

    /// <summary>
    /// Evaluates to "ui.menu.decorationpanel.storagetab.", which the two storage-tab keys below
    /// extend, for example with "restricted.garden".
    /// </summary>
    private const string DECORATION_PANEL_STORAGE_TAB_BASE =
        MENU_BASE + "decorationpanel.storagetab.";

    /// <summary>
    /// The name says TAB, but the value is the decor tab, "ui.menu.decorationpanel.decortab.". Both
    /// the item-button base and the public room-list base hang off it.
    /// </summary>
    private const string DECORATION_PANEL_TAB_BASE =
        MENU_BASE + "decorationpanel.decortab.";

    private const string DECORATION_PANEL_TAB_BUTTON_BASE =
        DECORATION_PANEL_TAB_BASE + "decoritembutton.";

    #region Decoration Panel - Storage Tab
    public const string DECORATION_PANEL_STORAGE_TAB_RESTRICTED_GARDEN =
        DECORATION_PANEL_STORAGE_TAB_BASE + "restricted.garden";

    public const string DECORATION_PANEL_STORAGE_TAB_STORAGE_LABEL =
            DECORATION_PANEL_STORAGE_TAB_BASE + "storage.label";
    #endregion

    #region Decoration Panel - Decor Tab
    /// <summary>
    /// All six are DECORATION_PANEL_TAB_BUTTON_BASE + a suffix. The reserved variants add
    /// ".havereserved", so MAXBOUGHT_RESERVED is the MAXBOUGHT key followed by ".havereserved".
    /// </summary>
    public const string DECORATION_PANEL_TAB_BUTTON_LEVEL_REQUIREMENT     = DECORATION_PANEL_TAB_BUTTON_BASE + "levelrequirement";
    public const string DECORATION_PANEL_TAB_BUTTON_MAXBOUGHT             = DECORATION_PANEL_TAB_BUTTON_BASE + "maxbought";
    public const string DECORATION_PANEL_TAB_BUTTON_MAXBOUGHT_INFO        = DECORATION_PANEL_TAB_BUTTON_BASE + "maxboughtinfobubble";
    public const string DECORATION_PANEL_TAB_BUTTON_MAXBOUGHT_INFO_RESERVED = DECORATION_PANEL_TAB_BUTTON_BASE + "maxboughtinfobubble.havereserved";
    public const string DECORATION_PANEL_TAB_BUTTON_MAXBOUGHT_RESERVED    = DECORATION_PANEL_TAB_BUTTON_BASE + "maxbought.havereserved";
    public const string DECORATION_PANEL_TAB_BUTTON_SKILL_REQUIREMENT     = DECORATION_PANEL_TAB_BUTTON_BASE + "skillrequirement";

    /// <summary>
    /// Public, so an id can be appended to it. The eleven members below cover named ids; for
    /// example, KITCHEN is "ui.menu.decorationpanel.decortab.roomlist.kitchen".
    /// </summary>
    public const string DECORATION_PANEL_TAB_ROOMLIST_BASE = DECORATION_PANEL_TAB_BASE + "roomlist.";
    public const string DECORATION_PANEL_TAB_ROOMLIST_BATHROOM = DECORATION_PANEL_TAB_ROOMLIST_BASE + "bathroom";
    public const string DECORATION_PANEL_TAB_ROOMLIST_BEDROOM = DECORATION_PANEL_TAB_ROOMLIST_BASE + "bedroom";
    public const string DECORATION_PANEL_TAB_ROOMLIST_FLOORDECORATION = DECORATION_PANEL_TAB_ROOMLIST_BASE + "floordecoration";
    public const string DECORATION_PANEL_TAB_ROOMLIST_FLOORTILE = DECORATION_PANEL_TAB_ROOMLIST_BASE + "floortile";
    public const string DECORATION_PANEL_TAB_ROOMLIST_FUN = DECORATION_PANEL_TAB_ROOMLIST_BASE + "fun";
    public const string DECORATION_PANEL_TAB_ROOMLIST_GARDEN = DECORATION_PANEL_TAB_ROOMLIST_BASE + "garden";
    public const string DECORATION_PANEL_TAB_ROOMLIST_KITCHEN = DECORATION_PANEL_TAB_ROOMLIST_BASE + "kitchen";
    public const string DECORATION_PANEL_TAB_ROOMLIST_LIVINGROOM = DECORATION_PANEL_TAB_ROOMLIST_BASE + "livingroom";
    public const string DECORATION_PANEL_TAB_ROOMLIST_SKILLS = DECORATION_PANEL_TAB_ROOMLIST_BASE + "skills";
    public const string DECORATION_PANEL_TAB_ROOMLIST_WALLDECORATION = DECORATION_PANEL_TAB_ROOMLIST_BASE + "walldecoration";
    public const string DECORATION_PANEL_TAB_ROOMLIST_WALLPAPER = DECORATION_PANEL_TAB_ROOMLIST_BASE + "wallpaper";
    #endregion

    #region Farm
    /// <summary>
    /// Every farm key sits under MENU_BASE, including the queue-exists popup texts. For example,
    /// FARM_QUEUE_EXISTS_POPUP_TITLE is "ui.menu.farm.queueexists.title", not a "ui.popup." path.
    /// </summary>
    public const string FARM_ANIMAL_UNLOCK_LEVEL_INFO        = MENU_BASE + "farm.animal.unlocklevelinformation";
    public const string FARM_DECORATION_UNLOCK_LEVEL_INFO    = MENU_BASE + "farm.decoration.unlocklevelinformation";
    public const string FARM_PLOT_UNLOCK_LEVEL_INFO          = MENU_BASE + "farm.plot.unlocklevelinformation";
    public const string FARM_QUEUE_EXISTS_POPUP_ACCEPT       = MENU_BASE + "farm.queueexists.acceptbutton.label";
    public const string FARM_QUEUE_EXISTS_POPUP_DECLINE      = MENU_BASE + "farm.queueexists.declinebutton.label";
    public const string FARM_QUEUE_EXISTS_POPUP_DESCRIPTION  = MENU_BASE + "farm.queueexists.description";
    public const string FARM_QUEUE_EXISTS_POPUP_TITLE        = MENU_BASE + "farm.queueexists.title";
    public const string FARM_SEED_SELECTION_BUTTON_DURATION  = MENU_BASE + "farm.seedselection.seedbutton.duration";
    public const string FARM_TREE_UNLOCK_LEVEL_INFO          = MENU_BASE + "farm.tree.unlocklevelinformation";

    /// <summary>
    /// Evaluates to "ui.menu.farm.". The public farm keys write MENU_BASE + "farm." out themselves,
    /// so they would not follow an edit here.
    /// </summary>
    private const string FARM_BASE =
        MENU_BASE + "farm.";

    private const string FARM_QUEUE_EXISTS_POPUP_BASE =
        MENU_BASE + "farm.queueexists.";
    #endregion

    #region Offer Popup
    /// <summary>
    /// Energy and need offer keys under "ui.popup.offer.". The need group has a single DESCRIPTION
    /// and a MULTI variant, which is stored as "multidescription".
    /// </summary>
    public const string OFFER_POPUP_ENERGY_DESCRIPTION =
        POPUP_BASE + "offer.energy.description";

    public const string OFFER_POPUP_ENERGY_TITLE =
        POPUP_BASE + "offer.energy.title";

    public const string OFFER_POPUP_NEED_DESCRIPTION =
        POPUP_BASE + "offer.need.description";

    public const string OFFER_POPUP_NEED_DESCRIPTION_MULTI =
        POPUP_BASE + "offer.need.multidescription";

    public const string OFFER_POPUP_NEED_TITLE =
        POPUP_BASE + "offer.need.title";

    private const string OFFER_POPUP_BASE =
        POPUP_BASE + "offer.";

    private const string OFFER_POPUP_ENERGY_BASE =
        POPUP_BASE + "offer.energy.";

    private const string OFFER_POPUP_NEED_BASE =
        POPUP_BASE + "offer.need.";
    #endregion

    #region AlreadyThere
    /// <summary>
    /// In this group, only the OK button key carries the ".label" suffix:
    /// "ui.popup.alreadythere.okbutton.label".
    /// </summary>
    public const string ALREADY_THERE_POPUP_INFO =
        POPUP_BASE + "alreadythere.info";

    public const string ALREADY_THERE_POPUP_OKBUTTON =
        POPUP_BASE + "alreadythere.okbutton.label";

    public const string ALREADY_THERE_POPUP_TITLE =
        POPUP_BASE + "alreadythere.title";

    private const string ALREADY_THERE_POPUP_BASE =
        POPUP_BASE + "alreadythere.";
    #endregion

    #region UI Keys
    /// <summary>
    /// Menu-scoped keys, for example "ui.menu.skillinteraction.cooldown". The need and skill
    /// progress labels differ only in their middle segment.
    /// </summary>
    public const string NEED_INTERACTION_UI_DESCRIPTION =
        MENU_BASE + "needinteraction.progress.label";

    public const string SKILL_INTERACTION_UI_COOLDOWN =
        MENU_BASE + "skillinteraction.cooldown";

    public const string SKILL_INTERACTION_UI_DESCRIPTION =
        MENU_BASE + "skillinteraction.progress.label";
    #endregion

    /// <summary>
    /// Resolves to "ui.popup.skilllevelup.skilltitle". It ends in the same "skilltitle" segment as
    /// SKILL_POPUP_TITLE but under another path, so the two are different keys.
    /// </summary>
    public const string SKILL_LEVELUP_POPUP_TITLE =
            POPUP_BASE + "skilllevelup.skilltitle";

    /// <summary>
    /// Uses POPUP_BASE and the plural "skills.", giving "ui.popup.skills.item.cooldown". The next
    /// three members use SKILL_POPUP_BASE, "ui.menu.skill.", instead.
    /// </summary>
    public const string SKILL_POPUP_ITEM_COOLDOWN = POPUP_BASE + "skills.item.cooldown";
    /// <summary>
    /// Refers to SKILL_POPUP_BASE, which is declared further down. C# resolves const references in
    /// any order when there is no cycle, so this yields "ui.menu.skill.level".
    /// </summary>
    public const string SKILL_POPUP_LEVEL = SKILL_POPUP_BASE + "level";
    public const string SKILL_POPUP_LEVEL_ONLY_NUMBER = SKILL_POPUP_BASE + "levelonlynumber";
    public const string SKILL_POPUP_TITLE = SKILL_POPUP_BASE + "skilltitle";

    private const string SKILL_POPUP_BASE =
        MENU_BASE + "skill.";

    #region FriendRoomDataIsCorrupted
    /// <summary>
    /// The keys use the short segment "frienddatacorrupt", for example
    /// "ui.popup.frienddatacorrupt.info".
    /// </summary>
    public const string FRIEND_ROOM_DATA_IS_CORRUPTED_INFO =
        POPUP_BASE + "frienddatacorrupt.info";

    public const string FRIEND_ROOM_DATA_IS_CORRUPTED_OKBUTTON =
        POPUP_BASE + "frienddatacorrupt.okbutton.label";

    public const string FRIEND_ROOM_DATA_IS_CORRUPTED_TITLE =
        POPUP_BASE + "frienddatacorrupt.title";

    private const string FRIEND_ROOM_DATA_IS_CORRUPTED_BASE =
        POPUP_BASE + "frienddatacorrupt.";
    #endregion

    #region LoadingProgressPanel
    /// <summary>
    /// Resolves to "ui.popup.loadingprogress." plus a reason segment. LOADING_DEFAULT_PROGRESS
    /// above is a separate key, "ui.loading.default.progress".
    /// </summary>
    public const string LOADING_PROGRESS_PANEL_CHANGE_LANGUAGE =
        POPUP_BASE + "loadingprogress.changelanguage";

    public const string LOADING_PROGRESS_PANEL_SOCIAL_CONNECT =
        POPUP_BASE + "loadingprogress.socialconnect";

    public const string LOADING_PROGRESS_PANEL_VISIT_FRIEND =
        POPUP_BASE + "loadingprogress.visitfriend";

    private const string LOADING_PROGRESS_PANEL_BASE =
        POPUP_BASE + "loadingprogress.";
    #endregion

    #region Time
    /// <summary>
    /// Literal keys in singular and plural pairs for each unit; picking one for a count is left to
    /// the caller. The TIMESPAN keys below are a separate set with no singular/plural split.
    /// </summary>
    public const string TIME_DAY_PLURAL     = "ui.time.day.shorthand.plural";
    public const string TIME_DAY_SINGULAR   = "ui.time.day.shorthand.singular";
    public const string TIME_HOUR_PLURAL    = "ui.time.hour.shorthand.plural";
    public const string TIME_HOUR_SINGULAR  = "ui.time.hour.shorthand.singular";
    public const string TIME_MINUTE_PLURAL  = "ui.time.minute.shorthand.plural";
    public const string TIME_MINUTE_SINGULAR= "ui.time.minute.shorthand.singular";
    public const string TIME_SECOND_PLURAL  = "ui.time.second.shorthand.plural";
    public const string TIME_SECOND_SINGULAR= "ui.time.second.shorthand.singular";

    public const string TIMESPAN_DAY = "ui.timespan.day";
    public const string TIMESPAN_HOUR = "ui.timespan.hour";
    public const string TIMESPAN_MINUTE = "ui.timespan.minute";
    public const string TIMESPAN_SECOND = "ui.timespan.second";
    #endregion

    #region Relation Type
    /// <summary>
    /// Has no "ui." root and uses a capital T, unlike the lowercase keys elsewhere. A relation id
    /// goes after the dot.
    /// </summary>
    public const string RELATIONTYPE_PREFIX =
        "relationType.";
    #endregion

    #region Passport Random Quotes
    /// <summary>
    /// Evaluates to "ui.popup.passport.quote.", and a quote id is appended after the dot.
    /// </summary>
    public const string RANDOMQUOTE_PREFIX =
        POPUP_BASE + "passport.quote.";
    #endregion

    #region Requirement
    /// <summary>
    /// Holds the same text as REQUIREMENT_PREFIX. REQUIREMENT_LEVEL and REQUIREMENT_SKILL are built
    /// from this constant, giving "ui.requirement.level" and "ui.requirement.skill".
    /// </summary>
    public const string REQUIREMENT_BASE =
        UI_BASE + "requirement.";

    public const string REQUIREMENT_LEVEL =
        REQUIREMENT_BASE + "level";

    public const string REQUIREMENT_SKILL =
        REQUIREMENT_BASE + "skill";
    #endregion

    #region Unlocked
    /// <summary>
    /// Resolves to "ui.popup.celebrity.unlocked.description". The title key is the generic
    /// "ui.popup.unlocked.title", with no celebrity segment.
    /// </summary>
    public const string CELEBRITY_UNLOCKED_DESCRIPTION =
        POPUP_BASE + "celebrity.unlocked.description";

    public const string UNLOCKED_TITLE =
        POPUP_BASE + "unlocked.title";
    #endregion

    #region Notification
    /// <summary>
    /// Has no "ui." root, so the three gift keys are "notification.gift.received.title",
    /// "notification.gift.received.ticker" and "notification.gift.received.message".
    /// </summary>
    private const string NOTIFICATION_GIFT_RECEIVED_BASE =
        "notification.gift.received.";

    public const string NOTIFICATION_GIFT_RECEIVED_TITLE =
        NOTIFICATION_GIFT_RECEIVED_BASE +
        "title";

    public const string NOTIFICATION_GIFT_RECEIVED_TICKER =
        NOTIFICATION_GIFT_RECEIVED_BASE +
        "ticker";

    public const string NOTIFICATION_GIFT_RECEIVED_MESSAGE =
            NOTIFICATION_GIFT_RECEIVED_BASE +
        "message";
    #endregion
}
