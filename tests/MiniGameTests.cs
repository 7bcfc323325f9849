/*
 * Exercises several mini-game and HUD pieces against the test engine loop: a weighted reward draw
 * for the wheel's spin types, a slider that eases toward a target, a countdown label with tick and
 * completion callbacks, an easing number label, and a ribbon that is shown while it has clients.
 * Frame-driven components change only when EngineLoop runs frames, so each test advances the loop
 * itself and checks values between and after those frames.
 */
using System.Collections.Generic;
using DecorationCompression;
using FluxCore.Adaptors;
using MiniGames.WheelOfFortune;
using UnityEngine;
using Xunit;

public class MiniGameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this resets the shared engine loop before
    /// every test.
    /// </summary>
    public MiniGameTests()
    {
        EngineLoop.Reset();
    }

    /// <summary>
    /// Test double whose weights dictionary gives this reward's weight for each spin type.
    /// </summary>
    private class WheelPiece : IWeightedReward<SpinType>
    {
        public Dictionary<SpinType, int> weights { get; set; }
    }

    private static IWeightedReward<SpinType> Reward(int free, int hard)
    {
        return new WheelPiece { weights = new Dictionary<SpinType, int> { { SpinType.Free, free }, { SpinType.Hard, hard } } };
    }

    [Fact]
    public void WheelRewardsAreDrawnByTheirWeightForTheSpinType()
    {
        // the wheel's spin rewards, as WheelOfFortuneController hands them to the selector
        var rewards = new List<IWeightedReward<SpinType>> { Reward(3, 0), Reward(1, 0), Reward(0, 5) };
        var selector = new RandomRewardSelector<SpinType>(rewards);
        // Seeding Unity's random makes the 4000 draws repeat identically on every run.
        Random.InitState(7);

        var freeCounts = new int[3];
        for (int i = 0; i < 4000; i++)
        {
            int index = selector.selectReward(SpinType.Free);
            Assert.Equal(index, selector.lastSelected);
            freeCounts[index]++;
        }
        Assert.Equal(0, freeCounts[2]);
        // Free weights are 3, 1 and 0, so about three draws in four land on index 0; 3000 against
        // 1000 gives 3.0, inside the 2.5 to 3.5 band.
        Assert.InRange(freeCounts[0] / (double)freeCounts[1], 2.5, 3.5);

        for (int i = 0; i < 50; i++)
        {
            // For Hard spins only the third reward has a non-zero weight (5), so every draw must
            // be index 2.
            Assert.Equal(2, selector.selectReward(SpinType.Hard));
        }
    }

    [Fact]
    public void NoRewardWeighedForASpinTypeIsNoDraw()
    {
        var selector = new RandomRewardSelector<SpinType>(new List<IWeightedReward<SpinType>> { Reward(1, 0) });
        Assert.Equal(0, selector.selectReward(SpinType.Free));
        // With no reward weighted for Hard the draw returns -1, and lastSelected also drops from
        // the earlier 0 to -1.
        Assert.Equal(-1, selector.selectReward(SpinType.Hard));
        Assert.Equal(-1, selector.lastSelected);
    }

    [Fact]
    public void ProgressSliderEasesToItsTargetInTheFrameLoop()
    {
        var go = new GameObject("DSC_Progress");
        var slider = go.AddComponent<UISlider>();
        var ease = go.AddComponent<SliderEase>();
        var progress = go.AddComponent<DSC_ProgressUI>();
        ease.Init(0f);

        progress.SetSliderValue(0.8f);
        // One frame moves the slider off 0 without reaching 0.8, which shows the value eases
        // rather than jumps.
        EngineLoop.RunFrame();
        Assert.InRange(slider.value, 0.0001f, 0.7999f);

        EngineLoop.RunFrames(120);
        Assert.Equal(0.8f, slider.value, 3);
    }

    [Fact]
    public void CountdownTicksDownAndCallsBackOnceAtZero()
    {
        var go = new GameObject("Countdown");
        var label = go.AddComponent<UILabel>();
        var countdown = go.AddComponent<TimeDifferenceUI>();
        int completed = 0, ticks = 0;
        countdown.SetCompleteCallback(() => completed++);
        countdown.SetTickCallback(() => ticks++);

        countdown.SetCountdown(3, 1f);
        Assert.Equal("00:03", label.text);
        // Runs up to 1000 frames; the tick range allows for frames that do not fall exactly on
        // each one-second step.
        Assert.True(EngineLoop.RunUntil(() => completed > 0, 1000));
        Assert.Equal("00:00", label.text);
        Assert.InRange(ticks, 3, 5);

        // Further frames must not call the completion callback a second time.
        EngineLoop.RunFrames(200);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void CounterLabelCountsToItsTargetThroughItsDisplayFunction()
    {
        var go = new GameObject("Counter");
        var label = go.AddComponent<UILabel>();
        var counter = go.AddComponent<LabelEaseCounter>();
        counter.Init(0, n => n + "%");
        Assert.Equal("0%", label.text);

        counter.SetTarget(100, 0.5f);
        // Two frames into a 0.5 second ease, the label shows a value strictly between 0 and 100.
        EngineLoop.RunFrames(2);
        int shown = int.Parse(label.text.TrimEnd('%'));
        Assert.InRange(shown, 1, 99);
        EngineLoop.RunFrames(100);
        Assert.Equal("100%", label.text);

        // A duration of 0 updates the label at once, without running a frame.
        counter.SetTarget(40, 0);
        Assert.Equal("40%", label.text);
    }

    [Fact]
    public void RibbonShowsWithItsFirstClientAndHidesAfterItsLast()
    {
        var ribbon = new GameObject("Ribbon").AddComponent<RibbonUIBase>();
        var a = new GameObject("a");
        var b = new GameObject("b");
        ribbon.AddClient(a);
        ribbon.AddClient(b);
        // The ribbon stays shown until both clients have been removed.
        Assert.True(ribbon.IsShown);
        ribbon.RemoveClient(a);
        Assert.True(ribbon.IsShown);
        ribbon.RemoveClient(b);
        Assert.False(ribbon.IsShown);
    }
}
