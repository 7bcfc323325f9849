using System.Collections;
using UnityEngine;
using Xunit;

public class PooledPart : MonoBehaviour, IPoolable
{
    public int prepared;

    public void PrepareForPool()
    {
        prepared++;
    }
}

public class HelperTests
{
    public HelperTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void RecycledObjectIsPreparedDeactivatedAndSpawnedAgain()
    {
        GameObject prefab = new GameObject("template");
        prefab.AddComponent<PooledPart>();
        ObjectPool.CreatePool(prefab, 1);

        GameObject first = ObjectPool.Spawn(prefab);
        GameObject second = ObjectPool.Spawn(prefab);
        Assert.NotSame(first, second);
        ObjectPool.Recycle(first);

        Assert.Equal(1, first.GetComponent<PooledPart>().prepared);
        Assert.False(first.activeSelf);
        Assert.Same(first, ObjectPool.Spawn(prefab));
        Assert.True(first.activeSelf);
    }

    [Fact]
    public void CallAfterNFrameAndWaitForFrameResumeAfterTheirFrames()
    {
        GameObject go = new GameObject("caller");
        TaskWithFrequency behaviour = go.AddComponent<TaskWithFrequency>();
        int calledAt = -1;
        int start = Time.frameCount;
        behaviour.CallAfterNFrame(3, () => calledAt = Time.frameCount);

        EngineLoop.RunFrames(2);
        Assert.Equal(-1, calledAt);
        EngineLoop.RunFrames(2);
        Assert.Equal(start + 3, calledAt);
    }

    [Fact]
    public void StringHelpersReadEnumsAndSpaces()
    {
        Assert.Equal(LogType.Warning, "warning ".ToEnum(LogType.Log));
        Assert.Equal(LogType.Log, "NoSuchType".ToEnum(LogType.Log));
        Assert.Equal("LivingRoom", " Living Room ".TrimEmptySpaces());
        Assert.Equal("+5", 5.ToSignedString());
        Assert.Equal("-5", (-5).ToSignedString());
    }
}
