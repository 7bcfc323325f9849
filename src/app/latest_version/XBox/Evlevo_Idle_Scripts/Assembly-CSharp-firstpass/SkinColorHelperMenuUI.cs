/*
 * Cheat menu for tuning the character's skin material. RefreshMenu fills the colour, saturation
 * and hue fields from a skin material on the character. ApplyChanges builds an unlit coloured
 * material description from the fields and applies it to every skin material on the character.
 */
using UnityEngine;

public class SkinColorHelperMenuUI : BaseUI {
    public UIInput blue;
    public UIInput green;
    public UIInput red;
    public UIInput alpha;
    public UIInput saturation;
    public UIInput hue;

    #region Buttons event

    public void ApplyChanges() {
        var materialInfo = new MaterialInfo();
        materialInfo.AssetName = "mat_evlevo_bodypart_skin_light";
        materialInfo.Name = materialInfo.AssetName;
        materialInfo.ShaderInfo.Type = ShaderType.UnlitColored;
        materialInfo.ShaderInfo.AddParameter("Red", red.value);
        materialInfo.ShaderInfo.AddParameter("Green", green.value);
        materialInfo.ShaderInfo.AddParameter("Blue", blue.value);
        materialInfo.ShaderInfo.AddParameter("Alpha", alpha.value);
        // Saturation must be an integer. Parsing and printing it again normalises the text, so 090
        // is sent as 90.
        materialInfo.ShaderInfo.AddParameter("Saturation", int.Parse(saturation.value).ToString());
        materialInfo.ShaderInfo.AddParameter("Hue", hue.value);

        var skinnedMeshRenderers = CharacterManager.Instance.character.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (var skinnedMeshRenderer in skinnedMeshRenderers) {
            foreach (var material in skinnedMeshRenderer.materials) {
                // Materials are matched by name substring, so every skin variant on every skinned
                // mesh is updated.
                if (material.name.Contains("evlevo_bodypart_skin_")) {
                    material.PrepareMaterial(materialInfo, true);
                }
            }
        }
    }

    #endregion Buttons event

    public void RefreshMenu() {
        var color         = Color.white;
        var saturationVal = 0f;
        var hueVal        = 0f;

        var skinnedMeshRenderers = CharacterManager.Instance.character.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (var skinnedMeshRenderer in skinnedMeshRenderers) {
            foreach (var material in skinnedMeshRenderer.materials) {
                if (material.name.Contains("evlevo_bodypart_skin_") &&
                    material.shader.name == MaterialUtil.SHADER_UNLIT_COLORED) {
                    color         = material.GetColor("_Color");
                    saturationVal = material.GetFloat("_Saturation");
                    hueVal        = material.GetFloat("_HueRotation");
                    // The break leaves only the inner loop, so a later renderer with a matching
                    // material overwrites the values and the last match wins. With no match, the
                    // fields show white and zero.
                    break;
                }
            }
        }

        // Channels are converted from 0–1 to 0–255 by truncation, so 0.5 shows as 127. Saturation
        // is scaled by 360, so 0.25 shows as 90, and hue is shown as stored.
        red.value        = ((int)(color.r * 255)).ToString();
        green.value      = ((int)(color.g * 255)).ToString();
        blue.value       = ((int)(color.b * 255)).ToString();
        alpha.value      = ((int)(color.a * 255)).ToString();
        saturation.value = ((int)(saturationVal * 360)).ToString();
        hue.value        = ((int)(hueVal)).ToString();
        
    }

    void Start() {
        RefreshMenu();
    }
}
