/// <summary>
/// Cheat menu for resizing a tiled background. RefreshMenu finds the background generator for
/// tiledItemType, resets its tiled item, shows the item name and copies the x and y shader
/// parameters of its first material into the inputs, with 1 and 1 as defaults. It then applies
/// them, and ApplyChanges regenerates the background from the two inputs.
/// </summary>
public class TiledItemHelperMenuUI : BaseUI {
    public LocalizedLabelUI displayNameLabel;
    public UIInput inputX;
    public UIInput inputY;
    public UILabel itemNameLabel;
    public TiledItemType tiledItemType;

    #region Buttons event

    public void ApplyChanges() {
        var bgGenerator = HouseManager.Instance.GetBackgroundGenerator(tiledItemType);

        if (bgGenerator != null) {
            // Both inputs must hold integers. Nothing happens when no generator exists for the
            // type.
            bgGenerator.Regenerate(int.Parse(inputX.value), int.Parse(inputY.value));
        }
    }
    #endregion Buttons event

    public void RefreshMenu() {
        var bgGenerator = HouseManager.Instance.GetBackgroundGenerator(tiledItemType);

        if (bgGenerator != null) {
            bgGenerator.SetTiledItem(bgGenerator.tiledItem.ItemInfo.Id);

            if (displayNameLabel != null) {
                displayNameLabel.SetLocalizationTextKey(bgGenerator.tiledItem.ItemInfo.Name);
            }

            if (itemNameLabel != null) {
                itemNameLabel.text = bgGenerator.tiledItem.ItemInfo.Name;
            }
            
            var x = 1;
            var y = 1;

            var materialInfo = bgGenerator.tiledItem.ItemInfo.ModelInfo.GetMaterialInfo(0);

            if (materialInfo != null) {
                x = materialInfo.GetShaderParameterInt("x");
                y = materialInfo.GetShaderParameterInt("y");
            }

            if (inputX != null) {
                inputX.value = x.ToString();
            }
            if (inputY != null) {
                inputY.value = y.ToString();
            }

            // Applying straight after filling the inputs regenerates the background at its stored
            // size on every refresh.
            ApplyChanges();
        }
    }

    void Start() {
        RefreshMenu();
    }
}
