/*
 * Cheat-only button that creates the tiled-item helper menu under the right-hand anchor on Start
 * and toggles it. It deactivates itself in Awake unless cheats are on.
 */
using UnityEngine;

public class TiledItemHelperMainButton : BaseUI {
    public GameObject menuPrefab;

    GameObject menuInstance;

    #region Buttons event

    public void ToggleMenu() {
        menuInstance.SetActive(!menuInstance.activeSelf);
    }
    #endregion Buttons event

    void Awake() {
        gameObject.SetActive(GameManager.Instance.IsCheatActive);
    }

    void LoadMenu() {
        if (menuPrefab == null) {
            menuPrefab = Resources.Load<GameObject>("Prefabs/Menu/TiledItemHelper/TiledItemHelperMenu");
        }

        menuInstance = NGUITools.AddChild(Util.FindAnchor(UIAnchor.Side.Right).gameObject, menuPrefab);

        // Flips the new instance's active state, so a prefab saved as active starts hidden.
        ToggleMenu();
    }

    void Start() {
        LoadMenu();
    }
}
