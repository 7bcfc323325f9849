/*
 * Checks how material data read at game start becomes colour values, independent copies, a model's
 * material lookup and a prepared Unity material. The constructor runs before each test to reset
 * the frame loop, give the game a fresh data folder and set local sources. StartGame then waits
 * for the game manager to be ready in its start scene.
 */
using System.IO;
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CharacterDataTests
{
    public CharacterDataTests()
    {
        EngineLoop.Reset();
        Application.SetDataFolder(Path.Combine(Path.GetTempPath(), "game-" + Path.GetRandomFileName()));
        SingletonComponent<AssetBundleManager>.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, string.Empty);
    }

    private static GameManager StartGame()
    {
        GameManager manager = ManagerBase<GameManager>.Instance;
        // The result is asserted, so a game that is not ready in its start scene within the limit
        // of 200 fails here instead of in a later lookup.
        Assert.True(EngineLoop.RunUntil(() => manager.IsReady() && SceneManager.GetActiveScene().name == manager.startSceneName, 200));
        return manager;
    }

    [Fact]
    public void ShippedSkinMaterialGivesItsColourToTheColourPicker()
    {
        GameManager manager = StartGame();
        MaterialInfo skin = manager.materialInfoCollection.GetMaterialInfo("mat_evlevo_bodypart_skin");

        // the first commit's colour info reads the shader parameters of the material
        var color = new ColorInfo(skin);
        Assert.Equal(255, color.Red);
        Assert.Equal(224, color.Green);
        Assert.Equal(196, color.Blue);
        Assert.Equal(360, color.Saturation);
        Assert.True(skin.IsGrayScale());
        Assert.False(manager.materialInfoCollection.GetMaterialInfo("mat_evlevo_bodypart_eye_base").IsGrayScale());
        Assert.Equal(MaterialUtil.SHADER_UNLIT_COLORED, MaterialUtil.shaderDict[skin.ShaderInfo.Type]);
    }

    [Fact]
    public void ARepaintedCopyLeavesTheShippedMaterialAsItWas()
    {
        GameManager manager = StartGame();
        MaterialInfo skin = manager.materialInfoCollection.GetMaterialInfo("mat_evlevo_bodypart_skin");

        var copy = new MaterialInfo(skin);
        copy.ShaderInfo.AddParameter("Hue", "120");
        copy.ShaderInfo.AddParameter("x", "3");

        Assert.Equal(120, copy.GetShaderParameterInt("Hue"));
        // Seven, not eight: the skin already holds a Hue (the check below reads 0 rather than the
        // fallback -1), so AddParameter replaces it and only x is added to the six.
        Assert.Equal(7, copy.ShaderInfo.ShaderParameters.Count);
        Assert.Equal(0, skin.GetShaderParameterInt("Hue", -1));
        Assert.Null(skin.GetShaderParameter("x"));
        Assert.Equal(6, skin.ShaderInfo.ShaderParameters.Count);
    }

    [Fact]
    public void AModelGivesCopiesOfItsMaterialsAndKnowsItsMainOne()
    {
        StartGame();
        var model = new ModelInfo { MeshName = "evlevo_bodypart_skin" };
        model.MaterialNames.Add("mat_evlevo_bodypart_skin");
        model.MaterialNames.Add("mat_evlevo_bodypart_eye_base");

        MaterialInfo main = model.GetMaterialInfo(0);
        main.ShaderInfo.AddParameter("Red", "0");
        // GetMaterialInfo(0) hands out a copy, so the Red of 0 set on it leaves the model's main
        // material still reading 255.
        Assert.Equal(255, model.GetMaterialInfo().GetShaderParameterInt("Red"));
        Assert.True(model.IsMainMaterial(3));
        Assert.False(model.IsMainMaterial(1));
        // Expected true while the first material is the grayscale skin, though the eye base is
        // not; renaming that first material below makes the lookup null and this false.
        Assert.True(model.IsGrayScale());
        Assert.Null(model.GetMaterialInfo(2));

        model.MaterialNames[0] = "mat_nothing";
        Assert.Null(model.GetMaterialInfo(0));
        Assert.False(model.IsGrayScale());
    }

    [Fact]
    public void APreparedMaterialCarriesTheShaderParametersOfItsMaterialInfo()
    {
        GameManager manager = StartGame();
        MaterialInfo skin = manager.materialInfoCollection.GetMaterialInfo("mat_evlevo_bodypart_skin");
        var material = new Material(Shader.Find(MaterialUtil.SHADER_UNLIT_TEXTURE));

        material.PrepareMaterial(skin);
        Assert.Equal(MaterialUtil.SHADER_UNLIT_COLORED, material.shader.name);
        // 224 of 255 becomes the 0–1 channel value 224/255 ≈ 0.878, compared to four places;
        // _Saturation reads 1 where ColorInfo gave 360.
        Assert.Equal(224 / 255f, material.GetColor("_Color").g, 4);
        Assert.Equal(1f, material.GetFloat("_Saturation"), 4);

        // a tiled wall (as the first commit's background generator sets it) takes its tiling from x and y
        var wall = new MaterialInfo { ShaderInfo = new ShaderInfo(ShaderType.UnlitTiled, new string[0]) };
        wall.ShaderInfo.AddParameter("x", "3");
        wall.ShaderInfo.AddParameter("y", "2");
        var wallMaterial = new Material(Shader.Find(MaterialUtil.SHADER_UNLIT_TEXTURE));
        wallMaterial.PrepareMaterial(wall, true);
        Assert.Equal(new Vector2(3, 2), wallMaterial.mainTextureScale);
        // x and y become the texture scale (3, 2), and the shader stays the unlit texture one.
        Assert.Equal(MaterialUtil.SHADER_UNLIT_TEXTURE, wallMaterial.shader.name);
    }
}
