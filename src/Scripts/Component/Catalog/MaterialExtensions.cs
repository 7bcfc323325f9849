using UnityEngine;

/// <summary>
/// Puts a MaterialInfo on a material: its shader (MaterialUtil's shader for the type) and the shader parameters,
/// as the game's shaders read them (_Color from Red, Green, Blue and Alpha in 0-255, _Saturation from Saturation in
/// 0-360, _HueRotation from Hue in degrees, the tiling of a tiled material from x and y).
/// </summary>
public static class MaterialExtensions
{
    public static void PrepareMaterial(this Material material, MaterialInfo matInfo, bool refreshShader = false)
    {
        if (material == null || matInfo == null)
        {
            return;
        }

        ShaderInfo shaderInfo = matInfo.ShaderInfo;
        material.shader = MaterialUtil.GetMaterialShader(shaderInfo);

        switch (shaderInfo.Type)
        {
            case ShaderType.UnlitColored:
                material.SetColor("_Color", new Color(
                    matInfo.GetShaderParameterInt("Red", 255) / 255f,
                    matInfo.GetShaderParameterInt("Green", 255) / 255f,
                    matInfo.GetShaderParameterInt("Blue", 255) / 255f,
                    matInfo.GetShaderParameterInt("Alpha", 255) / 255f));
                material.SetFloat("_Saturation", matInfo.GetShaderParameterInt("Saturation", 360) / 360f);
                material.SetFloat("_HueRotation", matInfo.GetShaderParameterInt("Hue", 0));
                break;
            case ShaderType.Saturation:
                material.SetFloat("_Saturation", matInfo.GetShaderParameterInt("Saturation", 360) / 360f);
                break;
            case ShaderType.UnlitTiled:
                int x = matInfo.GetShaderParameterInt("x", 0);
                int y = matInfo.GetShaderParameterInt("y", 0);
                if (x != 0 && y != 0)
                {
                    material.mainTextureScale = new Vector2(x, y);
                }
                break;
        }

        if (refreshShader)
        {
            material.RefreshMaterialShader();
        }
    }

    /// <summary>
    /// A material loaded from an asset bundle keeps a shader of the bundle's build: it takes the game's shader of the
    /// same name again. Returns the material.
    /// </summary>
    public static Material RefreshMaterialShader(this Material material)
    {
        if (material == null || material.shader == null)
        {
            return material;
        }
        Shader shader = Shader.Find(material.shader.name);
        if (shader != null)
        {
            material.shader = shader;
        }
        return material;
    }

    public static void RefreshMaterialShaders(this Renderer renderer)
    {
        if (renderer == null)
        {
            return;
        }
        foreach (Material material in renderer.sharedMaterials)
        {
            material.RefreshMaterialShader();
        }
    }
}
