/*
 * Builds the list of room and category buttons. For each roomList entry not restricted for the
 * active room's type, it creates a button in the child UITable, wires it to play the tab
 * background tween, and attaches a localized label. Table layout is deferred: RefreshTable only
 * sets a flag, and CheckRefreshTable, invoked every second from Start, repositions the table and
 * clears the flag. GetTranslationKey maps a display name to its localization key for other panels.
 */
using System;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public class DecorationRoomMenuLoader : MonoBehaviour
{
    /// <summary>
    /// Each entry holds the display name used for matching at [0] and its localization key at [1].
    /// </summary>
    public static readonly List<string[]> roomList = new List<string[]>
    {
        new string[] { "Living Room", "ui.menu.decorationpanel.decortab.roomlist.livingroom" },
        new string[] { "Bedroom", "ui.menu.decorationpanel.decortab.roomlist.bedroom" },
        new string[] { "Bathroom", "ui.menu.decorationpanel.decortab.roomlist.bathroom" },
        new string[] { "Kitchen", "ui.menu.decorationpanel.decortab.roomlist.kitchen" },
        new string[] { "Garden", "ui.menu.decorationpanel.decortab.roomlist.garden" },
        new string[] { "Fun", "ui.menu.decorationpanel.decortab.roomlist.fun" },
        new string[] { "Skills", "ui.menu.decorationpanel.decortab.roomlist.skills" },
        new string[] { "Wall Decoration", "ui.menu.decorationpanel.decortab.roomlist.walldecoration"},
        new string[] { "Floor Decoration", "ui.menu.decorationpanel.decortab.roomlist.floordecoration"},
        new string[] { "Wallpaper", "ui.menu.decorationpanel.decortab.roomlist.wallpaper"},
        new string[] { "Floor Tile", "ui.menu.decorationpanel.decortab.roomlist.floortile"},
    };

    public TweenPosition tabBackground;

    bool refreshPanel;

    readonly Dictionary<RoomType, List<string>> restrictedCategoriesDict;

    public DecorationRoomMenuLoader()
    {
        // Lists the categories hidden for each room type. Types not listed here, RoomType.Room
        // among them, have no restrictions.
        this.restrictedCategoriesDict = new Dictionary<RoomType, List<string>>
        {
            {RoomType.Garden, new List<string>{ "Wall Decoration", "Wallpaper", "Floor Tile"} },
        };
    }

    public void CheckRefreshTable()
    {
        if (this.refreshPanel)
        {
            // The flag is cleared even when no table is found, so a missing table doesn't cause
            // repeated lookups.
            UITable uiTable = this.gameObject.GetComponentInChildren<UITable>();
            if (uiTable != null)
            {
                uiTable.Reposition();
            }

            this.refreshPanel = false;
        }
    }

    public void RefreshTable()
    {
        this.refreshPanel = true;
    }

    void OnEnable()
    {
        // Enabling only schedules a reposition; it happens at the next CheckRefreshTable.
        this.RefreshTable();
    }

    void Start()
    {
        UITable decorUITable = this.gameObject.GetComponentInChildren<UITable>();

        // Check if room contains restricted categories
        // If so forbid the selection of this room
        List<string> restrictedCategories = new List<string>();
        RoomType roomType = RoomType.Room;
        // "EmptyRoom" keeps the default RoomType.Room without a lookup in the room info
        // collection.
        if (ManagerBase<HouseManager>.Instance.ActiveRoomFilename != "EmptyRoom")
        {
            roomType = ManagerBase<HouseManager>.Instance.roomInfoCollection.GetRoomType(
                ManagerBase<HouseManager>.Instance.ActiveRoomFilename
            );
        }
        if (this.restrictedCategoriesDict.ContainsKey(roomType))
        {
            restrictedCategories = this.restrictedCategoriesDict[roomType];
        }

        foreach (string[] nameTranslationPair in DecorationRoomMenuLoader.roomList)
        {
            // In a Garden room, "Wall Decoration", "Wallpaper" and "Floor Tile" get no button.
            if (restrictedCategories.Contains(nameTranslationPair[0]))
            {
                // Restricted category
                continue;
            }

            GameObject decorRoomButton = MenuPrefabs.RoomButton(this.gameObject);
            decorRoomButton.transform.parent = decorUITable.transform;
            // Each click plays the tab background tween forward, through NGUI's EventDelegate
            // calling PlayForward by name.
            decorRoomButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(this.tabBackground, "PlayForward"));
            RoomSelectionButtonUI uiButton = decorRoomButton.GetComponent<RoomSelectionButtonUI>();
            uiButton.SetRoomButtonDetails(nameTranslationPair[0]);
            uiButton.roomLabel.gameObject.AddComponent<LocalizedLabelUI>().localizationKey = nameTranslationPair[1];
        }

        // The first check runs after one second, then once per second while the component is
        // enabled.
        this.InvokeRepeating("CheckRefreshTable", 1, 1);
        this.RefreshTable();
    }

    public static string GetTranslationKey(string roomName)
    {
        // An exact, case-sensitive match on the display name. "Kitchen" finds its key; "kitchen"
        // does not.
        string[] nameTranslationPair = DecorationRoomMenuLoader.roomList.Find(
            delegate (string[] nameTranslationPair1)
            {
                return nameTranslationPair1[0] == roomName;
            }
        );
        if (nameTranslationPair == null)
        {
            SingletonComponent<LogManager>.Instance.logError(
                FluxUtils.stringArrayToString(
                    new string[]{
                        "Couldn't find LocalizationKey for Room: ",
                        roomName
                    }),
                LogPriority.Medium, "DecorationRoomMenuLoader", "GetTranslationKey");
            // An unknown room is logged and gets an empty key.
            return string.Empty;
        }
        return nameTranslationPair[1];
    }
}
