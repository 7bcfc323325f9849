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
        Assert.Equal(255, model.GetMaterialInfo().GetShaderParameterInt("Red"));
        Assert.True(model.IsMainMaterial(3));
        Assert.False(model.IsMainMaterial(1));
        Assert.True(model.IsGrayScale());
        Assert.Null(model.GetMaterialInfo(2));

        model.MaterialNames[0] = "mat_nothing";
        Assert.Null(model.GetMaterialInfo(0));
        Assert.False(model.IsGrayScale());
    }
}
