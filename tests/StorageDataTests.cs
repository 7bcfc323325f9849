/*
 * Tests the data collections that the asset bundle manager loads from the shipped XML, and the
 * editor's decoration compression scene, which is built here object by object. Each test starts
 * from a reset engine loop with every source set to local by the constructor, so no scene object
 * or loaded collection carries over from another test. Load turns the callback-based XML load into
 * a plain return value by running frames until the callback fires. SetField fills the private
 * references that a prefab would otherwise hold.
 */
using System.Linq;
using System.Reflection;
using com.calnero.requirements;
using DecorationCompression;
using FluxCore;
using UnityEngine;
using Xunit;

public class StorageDataTests
{
    public StorageDataTests()
    {
        // xUnit builds a new instance of the class for each test, so this reset runs before every
        // test.
        EngineLoop.Reset();
        SingletonComponent<AssetBundleManager>.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, null);
    }

    /// <summary>
    /// Runs at most 20 frames. If the callback never fires, the assertion fails the test instead of
    /// handing back default(T).
    /// </summary>
    private static T Load<T>(string name)
    {
        T loaded = default(T);
        bool done = false;
        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<T>(name, c => { loaded = c; done = true; }, false, XmlSourceType.Local);
        EngineLoop.RunUntil(() => done, 20);
        Assert.True(done);
        return loaded;
    }

    /// <summary>
    /// GetField returns null when no private instance field has this name, so a renamed field fails
    /// here with a NullReferenceException.
    /// </summary>
    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    // The editor's compression scene: its camera, its control with the decoration line, and the options panel as its
    // prefab holds it. "Load decorations" with "decor_" puts the shop's decorations on the line; the next one is
    // compressed to half its vertices, which is saved to the compression table that the scene opened again reads.
    [Fact]
    public void TheCompressionSceneLoadsTheDecorationsOnItsLineAndOneCompressedThereIsSaved()
    {
        // A new data folder keeps the compression table empty, so the value read at the end can
        // only come from this run.
        Application.SetDataFolder(GameStart.NewDataFolder());
        // The tag lets Camera.main find this camera.
        new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        DecorationStandaloneSceneControl scene = new GameObject("DecorationStandaloneScene").AddComponent<DecorationStandaloneSceneControl>();
        SetField(scene, "decorationLine", new GameObject("DecorationLine").transform);
        DSC_OptionsUI options = new GameObject("Options", typeof(TweenPosition), typeof(BoxCollider)).AddComponent<DSC_OptionsUI>();
        UIInput[] inputs = { new GameObject("LoadDecoration").AddComponent<UIInput>(), new GameObject("SetQuality").AddComponent<UIInput>() };
        foreach (UIInput input in inputs)
        {
            input.label = input.gameObject.AddComponent<UILabel>();
        }
        SetField(options, "loadDecorationInput", inputs[0]);
        SetField(options, "setQualityInput", inputs[1]);
        // Lets Start run on the new components before the options panel is opened.
        EngineLoop.RunFrame();
        options.OpenOptions();
        inputs[0].value = "decor_";

        options.LoadDecorationsButtonClicked();
        // Waits up to 300 frames. The count alone is not enough: the null check keeps the wait
        // going until every one of the seven slots holds a controller.
        Assert.True(EngineLoop.RunUntil(() => scene.GetCompressionControlersOnDecorationLine().Count == 7 && scene.GetCompressionControlersOnDecorationLine().All(c => c != null), 300));
        Assert.All(scene.GetCompressionControlersOnDecorationLine(), c => Assert.StartsWith("decor_", c.Decoration.ItemInfo.Name));
        scene.TargetNextDecorationItem();
        DecorationCompressionControl compressed = scene.TargetDecoration;
        // A few frames after targeting and after optimizing, so the compressed decoration is set
        // up and its result stored before the scene is torn down.
        EngineLoop.RunFrames(3);
        compressed.Optimize(0.5f);
        EngineLoop.RunFrames(3);

        // The data folder is not set again, so the rebuilt scene reads the table that was saved
        // above.
        EngineLoop.Reset();
        new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        scene = new GameObject("DecorationStandaloneScene").AddComponent<DecorationStandaloneSceneControl>();
        // The stored figure for the decoration's name is the 0.5 ratio passed to Optimize, not a
        // vertex count.
        Assert.Equal(0.5f, scene.CompressionCollection.GetVertexCount(compressed.Decoration.ItemInfo.Name));
    }

    [Fact]
    public void TiledItemsLoadFromTheShippedXmlSortedByRequiredLevelAndFoundById()
    {
        TiledItemCollection tiles = Load<TiledItemCollection>("TiledItems");

        // Pins the exact order of the list as loaded, not only which ids it holds.
        Assert.Equal(new[] { 5001, 5004, 5003, 5002 }, tiles.TiledItemList.Select(t => t.ItemInfo.Id).ToArray());
        TiledItem floor = tiles.GetTiledItemById(5003);
        Assert.Equal(TiledItemType.FloorTile, floor.Type);
        Assert.Equal(GeneralItemType.TiledItem, floor.ItemInfo.Type);
        Assert.Equal(2, floor.ItemInfo.GetRequiredLevel());
        Assert.Equal(60, floor.ItemInfo.Price.Amount);
        Assert.Equal(TiledItemType.WallPaper, tiles.GetTiledItemById(5001).Type);
        // An id that is not in the collection gives null rather than throwing.
        Assert.Null(tiles.GetTiledItemById(4001));
    }

    [Fact]
    public void DecorationStorageGrowsByLevelAndOnlyTheFirstLevelIsFreeOfRequirements()
    {
        StorageCapacityCollection capacities = Load<StorageCapacityCollection>("StorageCapacities");

        // Single throws if there is no decoration entry with sub type 0, or more than one.
        StorageCapacity decoration = capacities.StorageCapacityList.Single(s => s.Type == StorageType.Decoration && s.SubType == 0);
        Assert.Equal(new[] { 10, 15, 25 }, new[] { 1, 2, 3 }.Select(decoration.GetStorageCapacity).ToArray());
        // Level 4 lies past the defined levels and reads as 0 capacity rather than throwing.
        Assert.Equal(0, decoration.GetStorageCapacity(4));

        // CheckRequirementList returns the requirements that are not met. An empty list means a
        // new player already meets every requirement of the first level.
        Assert.Empty(decoration.StorageLevelList[0].Requirements.CheckRequirementList());
        Requirement missing = decoration.StorageLevelList[2].Requirements.CheckRequirementList().Single();
        Assert.Equal(RequirementType.Level, missing.Type);
        Assert.Equal(5, missing.Value);
    }

    [Fact]
    public void LevelsLoadWithRisingExperienceAndAFullLevelRewardForEachLevelAfterTheFirst()
    {
        LevelInfoCollection levels = Load<LevelInfoCollection>("Levels");

        int[] experience = levels.LevelInfoList.Select(l => l.Experience).ToArray();
        Assert.Equal(0, levels.GetLevelDetails(1).Experience);
        // Sorting and removing duplicates gives back the same array only if the values already
        // rise strictly. For example, 0,10,10 would shrink to 0,10 and fail.
        Assert.Equal(experience.OrderBy(e => e).Distinct().ToArray(), experience);
        Assert.All(levels.LevelInfoList.Where(l => l.Id > 1), l =>
        {
            LevelReward full = l.LevelRewardList.Find(r => r.Percentage == 100);
            Assert.NotNull(full);
            Assert.Contains(full.Rewards, r => r.Type == (int)RewardType.Coin && r.Value > 0);
        });
        // Level 1 is only checked for a 50% reward. It is left out of the full-reward check above.
        Assert.NotNull(levels.GetLevelDetails(1).LevelRewardList.Find(r => r.Percentage == 50));
        // A level past the table gives null.
        Assert.Null(levels.GetLevelDetails(99));
    }
}
