/*
 * One color button in a character part color picker. It carries a hue and a material description,
 * reports clicks to the parent ColorPickerController, and shows a tick while selected.
 */
using UnityEngine;

public class CharacterPartColorPickerUI : BaseUI
{
    #region Fields
    
    public int hueValue;
    private ColorPickerController colorPickerController;
    public MaterialInfo colorMatInfo = new MaterialInfo() { ShaderInfo = new ShaderInfo(ShaderType.UnlitColored, new string[] { "Red", "255", "Green", "255", "Blue", "255", "Alpha", "255", "Saturation", "360" }) };
    public UISprite tick;
    public bool isSelected;

    #endregion

    #region Unity Events

    private void Start()
    {
        Init();
        colorPickerController = gameObject.GetComponentInParent<ColorPickerController>();
        // Hue is appended in Start, after the field initializer built the other parameters, so it
        // uses the value hueValue holds at that point.
        colorMatInfo.ShaderInfo.ShaderParameters.Add(new com.calnero.xml.KeyValue<string, string>("Hue", hueValue.ToString()));
        RefreshTick();
    }

    #endregion

    #region Custom Methods

    public void SetTitle(string title)
    {
        gameObject.GetComponentInChildren<UILabel>().text = title;
    }

    public void ButtonClickCallback()
    {
        if (colorPickerController != null)
        {
            colorPickerController.ChangeColorButtonClicked(this, colorMatInfo);
        }
        ToggleState();
    }

    public void RefreshTick(CharacterPartColorInfo activeColorInfo = null)
    {
        // Ticked only when the given info has a color with this button's hue; with no argument, as
        // in Start, the tick is cleared.
        if (activeColorInfo == null || activeColorInfo.ColorInfoList.Find(c => c.Hue == hueValue) == null)
        {
            tick.gameObject.SetActive(false);
        }
        else
        {
            tick.gameObject.SetActive(true);
        }
        isSelected = tick.gameObject.activeSelf;
    }

    public void ToggleState()
    {
        tick.gameObject.SetActive(!tick.gameObject.activeSelf);
        isSelected = tick.gameObject.activeSelf;
    }

    #endregion
}
