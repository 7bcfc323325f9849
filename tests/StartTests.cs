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

        GameStart.Boot(folder);
        Assert.False(GameManager.Instance.IsFirstInstall());
    }
}
