using UnityEngine;
using com.calnero.xml;
using FluxCore;

#region Class
/// <summary>
/// TypeButtonController class is pushed into a game object which is used to configure UI of the Type Button:
/// a button whose UI and UGUI functionality is completely changeable. It has two different faces and
/// this structure binds them to a specific operation, according to the condition that they are in disabled or enabled.
/// </summary>
public class TypeButtonController : MonoBehaviour
{
    #region Variables
    
    /// <summary>
    /// Each face has its own sprite and label. The methods here only fill them and never change
    /// which face is visible.
    /// </summary>
    public UISprite selectedImage;
	public UISprite unselectedImage;

    public UILabel selectedLabel;
    public UILabel unselectedLabel;
    
    #endregion

    #region Methods

    /// <summary>
    /// TypeButtonController's method which is used to configure image of both versions of the class
    /// </summary>
    /// <param name="path">Sprite path of the new image</param>
    public void ChangeBothVersionImageTo(SpritePath path)
    {
        // Both faces get the same sprite in one call. Unlike the label setters, no null check is
        // made here, so both fields are passed as they are.
        UISprite[] uiSprite = new UISprite[]{selectedImage, unselectedImage};
        AtlasManager.Instance.SetSprites(uiSprite, path);
    }

    /// <summary>
    /// TypeButtonController's other method which is used to configure label of both versions of the class
    /// </summary>
    /// <param name="newLabel">New label</param>
    public void ChangeBothVersionLabelTo(string newLabel)
    {
        // Each setter skips its own face when that label is missing, so one null label does not
        // stop the other face from updating.
        ChangeSelectedLabelTo(newLabel);
        ChangeUnselectedLabelTo(newLabel);
    }

    /// <summary>
    /// TypeButtonController function which is used to change label of the selected version
    /// </summary>
    /// <param name="newLabel">New label</param>
    public void ChangeSelectedLabelTo(string newLabel)
    {
        if (selectedLabel == null)
        {
            Debug.LogWarning("Can't change a type button selected label if it is null");
            return;
        }
        // The text goes through the LocalizedLabelUI on the label's object, so newLabel is a
        // localization key rather than the displayed text.
        selectedLabel.GetComponent<LocalizedLabelUI>().SetLocalizationTextKey(newLabel);
    }

    /// <summary>
    /// TypeButtonController function which is used to change label of the unselected version
    /// </summary>
    /// <param name="newLabel">New label</param>
    public void ChangeUnselectedLabelTo(string newLabel)
    {
        if (unselectedLabel == null)
        {
            Debug.LogWarning("Can't change a type button unselected label if it is null");
            return;
        }
        unselectedLabel.GetComponent<LocalizedLabelUI>().SetLocalizationTextKey(newLabel);
    }
    #endregion

    #region OnDestroy
    /// <summary>
    /// Function that is called once the object is destroyed
    /// </summary>
    public void OnDestroy()
    {
        // Hands both image faces back to AtlasManager when the button is destroyed. This is the
        // same pair that ChangeBothVersionImageTo fills.
        AtlasManager.Instance.ReleaseAtlas(new Component[] { selectedImage, unselectedImage });
    }
    #endregion
}
#endregion
