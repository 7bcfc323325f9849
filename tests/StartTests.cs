using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameStartsOnANewDataFolderAndAgainOnItsSavedData()
    {
        string folder = GameStart.NewDataFolder();
        GameStart.Boot(folder);
        Assert.True(GameManager.Instance.IsFirstInstall());
        Assert.Equal("StyleShop_FirstTime", SceneManager.GetActiveScene().name);
        Assert.True(FluxCore.DataGenerator.DataManager.Instance.GetFluxData<FluxRoomData>("Room1").Width > 0);
        // The first dress-up scene's shop and its UI, as the scene holds them: a new player's name label gets a generated name.
        new GameObject("StyleShop").AddComponent<StyleShop>();
        StyleShopMainUI shopUi = new GameObject("StyleShopMainUI").AddComponent<StyleShopMainUI>();
        shopUi.nameLabel = new GameObject("Name").AddComponent<UILabel>();
        shopUi.MaleToggle = new GameObject("Male").AddComponent<UIToggle>();
        shopUi.FemaleToggle = new GameObject("Female").AddComponent<UIToggle>();
        EngineLoop.RunFrame();
        Assert.Contains(shopUi.nameLabel.text.Split(' ')[0], DressUpConstants.nameList);

        GameStart.Boot(folder);
        Assert.False(GameManager.Instance.IsFirstInstall());
    }
}
