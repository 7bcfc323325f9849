/*
 * Cheat-only button that shows or hides the skin-colour menu. It deactivates itself in Awake
 * unless cheats are on, and Start hides the menu.
 */
using UnityEngine;

public class SkinColorHelperMainButton : BaseUI {
    public GameObject menuInstance;

    #region Buttons event

    public void ToggleMenu() {
        menuInstance.SetActive(!menuInstance.activeSelf);
    }
    #endregion Buttons event

    void Awake() {
        gameObject.SetActive(GameManager.Instance.IsCheatActive);
    }

    void Start() {
        menuInstance.SetActive(false);
    }
}
