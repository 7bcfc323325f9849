/*
 * Tests characters in two ways: a whole booted game for the style shop's random outfit, and a bare
 * frame loop for path-following agents and animation loop data. Each test resets the loop and sets
 * local sources first. CreateAgent gives a fresh object with a seeker, an RVO controller with
 * maxSpeed 2, and an agent with its repath rate and next-point distance set.
 */
using FluxCore;
using Pathfinding;
using Pathfinding.RVO;
using UnityEngine;
using Xunit;

public class CharacterTests
{
    public CharacterTests()
    {
        EngineLoop.Reset();
        SingletonComponent<AssetBundleManager>.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, null);
    }

    private static RVOAgent CreateAgent(Vector3 start)
    {
        var go = new GameObject("Npc");
        go.transform.position = start;
        go.AddComponent<Seeker>();
        RVOController controller = go.AddComponent<RVOController>();
        controller.maxSpeed = 2f;
        RVOAgent agent = go.AddComponent<RVOAgent>();
        agent.repathRate = 0.3f;
        agent.moveNextDist = 1f;
        return agent;
    }

    // The style shop's random button dresses the player as a custom character (here the one in the t-shirt and jeans);
    // "buy all" pays for what is worn as UnboughtItemsPopUp does; the t-shirt is still worn after a restart.
    [Fact]
    public void ARandomCharactersTShirtBoughtInTheStyleShopIsWornAfterARestart()
    {
        string folder = GameStart.NewDataFolder();
        GameStart.Boot(folder);
        GameStart.StyleShopScene();
        CharacterConfigController character = CharacterManager.Instance.charConfigController;
        bool dressed = false;
        System.Collections.IEnumerator RandomButton()
        {
            // The wrapper coroutine sets dressed only after RandomizeCharacter's own routine has
            // finished, so RunUntil waits for the whole dressing, not just its start.
            yield return character.RandomizeCharacter(true, new System.Collections.Generic.List<int> { 2 }, null, GenderType.Male);
            dressed = true;
        }
        character.StartCoroutine(RandomButton());
        Assert.True(EngineLoop.RunUntil(() => dressed, 300));
        foreach (CustomizableItem item in character.GetUnboughtCustomizableItems())
        {
            WardrobeManager.Instance.AddWardrobeElement(item, 2204010, item.ItemInfo.Id, true, false);
        }
        character.SyncCharacterWithWardrobe();
        // Quit ends this run, so the second Boot on the same folder reads back only what the first
        // run saved.
        EngineLoop.Quit();

        GameStart.Boot(folder);

        var worn = CharacterManager.Instance.charConfigController.GetActiveItemList();
        Assert.Contains(worn, item => item.ItemInfo.Name == "evlevo_dress_body_tshirt");
        // The bought t-shirt is worn in place of the base body.
        Assert.DoesNotContain(worn, item => item.ItemInfo.Name == "evlevo_dress_body_base");
    }

    [Fact]
    public void AgentWalksToItsTargetAndReportsArrivalOnce()
    {
        RVOAgent agent = CreateAgent(Vector3.zero);
        int arrivals = 0;
        var target = new Vector3(3f, 0f, 1f);

        agent.MoveToTarget(target, () => arrivals++);

        // The straight distance to (3, 0, 1) is √10 ≈ 3.16; arrival must come within 600 frames
        // and end within 0.1 of the target.
        Assert.True(EngineLoop.RunUntil(() => arrivals > 0, 600));
        Assert.True(Vector3.Distance(agent.transform.position, target) < 0.1f);
        // Thirty more frames at the target must not call the callback again.
        EngineLoop.RunFrames(30);
        Assert.Equal(1, arrivals);
    }

    [Fact]
    public void StoppedAgentStaysAndNeverReportsArrival()
    {
        RVOAgent agent = CreateAgent(Vector3.zero);
        bool arrived = false;
        agent.MoveToTarget(new Vector3(5f, 0f, 0f), () => arrived = true);
        EngineLoop.RunFrames(10);

        agent.StopAgent();
        // Two frames let the stop take hold before the position is recorded; after 100 more it
        // must not have moved, and x between 0 and 5 shows it had started but not finished.
        EngineLoop.RunFrames(2);
        Vector3 stoppedAt = agent.transform.position;
        EngineLoop.RunFrames(100);

        Assert.False(arrived);
        Assert.Equal(stoppedAt, agent.transform.position);
        Assert.True(stoppedAt.x > 0f && stoppedAt.x < 5f);
    }

    [Fact]
    public void AnimationLoopsLoadFromTheShippedXmlByLoopType()
    {
        AnimationLoopCollection loops = null;
        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<AnimationLoopCollection>("AnimationLoopCollection", c => loops = c);
        Assert.True(EngineLoop.RunUntil(() => loops != null, 20));

        AnimationLoop idle = loops.GetAnimationLoop(AnimationLoopType.Idle);
        Assert.Equal(new[] { "idle_default", "idle_default", "idle_sad" }, idle.AnimationNames.ToArray());
        Assert.Equal(new[] { "idle_default" }, loops.GetAnimationLoop(AnimationLoopType.Friend_Idle).AnimationNames.ToArray());
    }

    [Fact]
    public void AnimationLoopOfAMissingTypeIsNull()
    {
        var loops = new AnimationLoopCollection();
        loops.AnimationLoopList.Add(new AnimationLoop { Type = AnimationLoopType.Idle });

        // Built by hand with only an Idle loop, the lookup of another type gives null.
        Assert.Null(loops.GetAnimationLoop(AnimationLoopType.Friend_Idle));
    }
}
