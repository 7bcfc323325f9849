/*
 * A room button in the decoration menu. SetRoomButtonDetails stores the room name and derives the
 * object name, label and icon from it, and clicks are forwarded to the parent
 * DecorationPanelController. In Start the button destroys itself when the active room file
 * restricts its room name, then asks the parent DecorationRoomMenuLoader to refresh its table.
 */
using System.Collections.Generic;
using com.calnero.xml;
using FluxCore;
using UnityEngine;

public class RoomSelectionButtonUI : BaseUI
{
    public UILabel roomLabel;
    public string roomName;
    public UISprite roomSprite;

    /// <summary>
    /// Keyed by HouseManager.Instance.ActiveRoomFilename. Both garden files remove the wall
    /// decoration, wallpaper and floor tile buttons.
    /// </summary>
    private readonly Dictionary<string, List<string>> restrictedRoomsDict = new Dictionary<string, List<string>>
    {
        {
            "Garden1", new List<string> {
                "Wall Decoration",
                "Wallpaper",
                "Floor Tile"
            }
        },
        {
            "Garden2", new List<string> {
                "Wall Decoration",
                "Wallpaper",
                "Floor Tile"
            }
        }
    };

    public void BackToRoomMenu()
    {
        var decorationPanel = gameObject.GetComponentInParent<DecorationPanelController>();
        decorationPanel.shopTabButton.SetActive(true);
        decorationPanel.ShopButtonClicked();
    }

    public void RoomSelected()
    {
        gameObject.GetComponentInParent<DecorationPanelController>().RoomSelected(roomName);
    }

    public void SetRoomButtonDetails(string rName)
    {
        // A null or empty name is logged and leaves the button unchanged.
        if (string.IsNullOrEmpty(rName))
        {
            LogManager.Instance.logError("rName cannot be null", LogPriority.High, "RoomSelectionButtonUI", "SetRoomButtonDetails"
                , null);
            return;
        }
        roomName = rName;
        // Removes " Room" and then all spaces. "Living Room" becomes "LivingRoom", which gives
        // "DecorationMenuRoomButton_LivingRoom" and the icon "RoomIcon/RoomIconLivingRoom".
        var trimmedRoomName = rName.Replace(" Room", string.Empty).Replace(" ", string.Empty);
        gameObject.name = "DecorationMenuRoomButton_" + trimmedRoomName;
        roomLabel.text = rName;
        SetRoomIcon(new SpritePath("DecorationUI", "RoomIcon/RoomIcon" + trimmedRoomName));
    }

    public void ShowRoomHeader()
    {
        roomLabel.text = roomName;
    }

    public void ShowStorageHeader()
    {
        // Uses a localization key on the label instead of roomName.
        roomLabel.GetComponent<LocalizedLabelUI>().SetLocalizationTextKey("ui.menu.decorationpanel.storagetab.storage.label");
    }

    private void SetRoomIcon(SpritePath path)
    {
        // Without a sprite reference, the icon is skipped silently.
        if (roomSprite != null)
            AtlasManager.Instance.SetSprite(roomSprite, path, null);
    }

    private void Start()
    {
        Init();
        if (roomLabel == null)
            roomLabel = gameObject.GetComponentInChildren<UILabel>();
        if (restrictedRoomsDict.ContainsKey(HouseManager.Instance.ActiveRoomFilename) && restrictedRoomsDict[HouseManager.Instance.ActiveRoomFilename].Contains(roomName))
        {
            // Unity defers Destroy to the end of the frame, so the next line can still find the
            // parent loader.
            Destroy(gameObject);
            gameObject.GetComponentInParent<DecorationRoomMenuLoader>().RefreshTable();
        }
    }
}
