/*
 * Checks that ShakeGameObject moves its object away from its start position and, once the shake is
 * over, returns it exactly there.
 */
using UnityEngine;
using Xunit;

public class PluginTests
{
    public PluginTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void ShakeGameObjectShakesAndComesBackToRest()
    {
        var go = new GameObject("shaken");
        go.transform.position = new Vector3(1f, 2f, 3f);
        var shake = go.AddComponent<ShakeGameObject>();
        shake.duration = 0.5f;
        shake.sleepTime = 1f;
        bool moved = false;

        // moved stays true after any frame spent off the start position, and waiting past 0.7 s
        // goes beyond the 0.5 s duration.
        EngineLoop.RunUntil(() => (moved |= go.transform.position != new Vector3(1f, 2f, 3f)) && Time.time > 0.7f, 100);

        Assert.True(moved);
        Assert.Equal(new Vector3(1f, 2f, 3f), go.transform.position);
    }
}
