/*
 * Checks the two timed helpers against the frame loop's clock, each test starting from a reset
 * loop.
 */
using UnityEngine;
using Xunit;

public class FrameLoopTests
{
    public FrameLoopTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void TaskWithFrequencyRunsAfterItsDelayThenAtItsFrequency()
    {
        int runs = 0;
        var task = new GameObject("task").AddComponent<TaskWithFrequency>();
        task.startDelay = 1f;
        task.frequency = 0.5f;
        task.toDo = () => runs++;

        EngineLoop.RunUntil(() => runs == 1, 200);
        // The first run comes near 1.5, the delay of 1 plus one period of 0.5, and the third one
        // second later, near 2.5.
        Assert.InRange(Time.time, 1.5f, 1.65f);
        EngineLoop.RunUntil(() => runs == 3, 200);
        Assert.InRange(Time.time, 2.5f, 2.7f);
    }

    [Fact]
    public void DoActionAndDeleteSelfActsOnceOnItsTriggerAndIsDestroyed()
    {
        int runs = 0;
        bool trigger = false;
        var go = new GameObject("action");
        go.AddComponent<DoActionAndDeleteSelf>().SetDelay(10f).SetToDoAction(() => runs++).AddTriggerMethod(() => trigger);

        EngineLoop.RunFrames(5);
        Assert.Equal(0, runs);
        trigger = true;
        EngineLoop.RunFrames(2);
        Assert.Equal(1, runs);
        // A destroyed object is compared with == because Unity's overloaded equality, not the
        // reference, reports it as null.
        Assert.True(go == null);
    }
}
