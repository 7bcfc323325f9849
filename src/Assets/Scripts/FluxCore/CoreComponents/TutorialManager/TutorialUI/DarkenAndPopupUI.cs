/*
 * Creates the darkened tutorial popup from a prefab placed at a UIAnchor side, fills in its
 * message, button label and sprite, and wires the accept button. Pressing accept runs the caller's
 * callback and then destroys the popup object, so callers need not destroy it after acceptance.
 */
using UnityEngine;


/// <summary>
/// UI to be used in DarkenAndPOPStep - Tutorial Steps.
/// </summary>
public class DarkenAndPopupUI : TutorialUIBase
{
    private const string prefabpath = "Prefabs/Tutorial/DarkenAndPopupUI";

    public UIButton accept;
    public UILabel informationLabel;
    public UISprite sprite;

    public static DarkenAndPopupUI CreatePopUp(string message, string acceptButton, com.calnero.xml.SpritePath spritePath, UIAnchor.Side anchor, System.Action acceptDelegate = null)
    {
        GameObject go = Extensions.AddChild(anchor, prefabpath);
        DarkenAndPopupUI script = go.GetComponent<DarkenAndPopupUI>();
        // Returns null when the prefab has no DarkenAndPopupUI, while the created object stays in
        // the scene.
        if (script == null)
            return null;
        if (anchor == UIAnchor.Side.Bottom)
        {
            // Bottom-anchored popups are raised by 0.3 world units.
            script.transform.SetPositionY(script.transform.position.y + 0.3f);
        }
        script.InitializePopUp(message, acceptButton, spritePath, new EventDelegate(() => 
            {
                if (acceptDelegate != null)
                {
                    acceptDelegate();
                }
                // Destroys the popup only after the callback runs, so the callback still sees it
                // alive.
                Object.Destroy(go);
            }));
        return script;
    }

    private void addAcceptButtonAction(EventDelegate ed)
    {
        accept.onClick.Add(ed);
    }

    private void InitializePopUp(string message, string acceptButton, com.calnero.xml.SpritePath spritePath, EventDelegate acceptDelegate = null)
    {
        setInformationTextTo(message);

        setAcceptButtonTextTo(acceptButton);

        addAcceptButtonAction(acceptDelegate);

        ManagerBase<AtlasManager>.Instance.SetSprite(sprite, spritePath);
    }

    private void setAcceptButtonTextTo(string newText)
    {
        // Labels the button through the first UILabel below it, inactive ones included.
        accept.GetComponentsInChildren<UILabel>(true)[0].text = newText;
    }

    private void setInformationTextTo(string newText)
    {
        informationLabel.text = newText;
    }


    public void DisableAcceptButton()
    {
        accept.gameObject.SetActive(false);
    }
}
