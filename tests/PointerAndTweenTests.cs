/*
 * Covers floating UI helpers: the busy tween a locked menu button shows, a tween that follows a
 * target, and an arrow and a frame that point at UI objects. Targets are put under the UI's center
 * anchor and then placed in world space, and each test checks positions and lifetimes frame by
 * frame through EngineLoop.
 */
using System.Collections.Generic;
using com.calnero.xml;
using UnityEngine;
using Xunit;

public class PointerAndTweenTests
{
    public PointerAndTweenTests()
    {
        EngineLoop.Reset();
    }

    private static GameObject UiTarget(string name, Vector3 position)
    {
        GameObject target = new GameObject(name);
        Util.SetUiParent(target, UIAnchor.Side.Center);
        target.transform.position = position;
        return target;
    }

    [Fact]
    public void LockedMenuButtonShowsTheBusyTweenThatRisesAndGoes()
    {
        GameObject buttonObject = new GameObject("MenuButton");
        buttonObject.AddComponent<BoxCollider>();
        UIButton button = buttonObject.AddComponent<UIButton>();
        int opened = 0;
        button.onClick.Add(new EventDelegate(() => opened++));
        buttonObject.AddComponent<MenuLockerUI>();
        // One frame lets MenuLockerUI start before the menus are locked.
        EngineLoop.RunFrame();

        ManagerBase<UIManager>.Instance.LockAllMenu();
        // While menus are locked, the click does not reach the handler, and a TweenLabelUI with
        // the busy key appears instead.
        EventDelegate.Execute(button.onClick);

        Assert.Equal(0, opened);
        TweenLabelUI tween = Object.FindObjectOfType<TweenLabelUI>();
        Assert.NotNull(tween);
        Assert.Equal(LocalizationConstants.TWEEN_EVLEVO_BUSY,
            tween.GetComponent<LocalizedLabelUI>().localizationKey);
        Assert.Contains(LocalizationConstants.TWEEN_EVLEVO_BUSY, tween.uiLabel.text);

        // The tween's starting height, used to show that it rises over five frames before it
        // destroys itself within 1000 frames.
        float startY = tween.transform.localPosition.y;
        EngineLoop.RunFrames(5);
        Assert.True(tween.transform.localPosition.y > startY);
        Assert.True(EngineLoop.RunUntil(() => tween == null, 1000));

        ManagerBase<UIManager>.Instance.UnlockAllMenu();
        // After unlocking, the same click reaches the handler.
        EventDelegate.Execute(button.onClick);
        Assert.Equal(1, opened);
    }

    [Fact]
    public void TweenFollowsItsTargetForItsDuration()
    {
        GameObject target = UiTarget("Stored", new Vector3(0.2f, 0.1f, 0f));
        TweenLabelUI tween = TweenHelper.CreateTween().SetDuration(1f);
        tween.FollowTarget(target.transform);
        tween.SetTextDimensions(700, 120);
        Assert.Equal(700, tween.uiLabel.width);

        target.transform.position = new Vector3(-0.3f, 0.1f, 0f);
        EngineLoop.RunFrame();
        // One frame after the target moves, the tween matches its x and stays at or above its y.
        Assert.Equal(-0.3f, tween.transform.position.x, 3);
        Assert.True(tween.transform.position.y >= 0.1f);

        float elapsed = 0f;
        // Elapsed time is summed from frame deltas and capped at 3 s in case the tween never goes.
        while (tween != null && elapsed < 3f)
        {
            EngineLoop.RunFrame();
            elapsed += Time.deltaTime;
        }
        Assert.True(tween == null);
        // A 1 s duration ends between 0.9 and 1.2 s, which allows for frame granularity.
        Assert.InRange(elapsed, 0.9f, 1.2f);
    }

    [Fact]
    public void AnimatedArrowStandsBesideItsTargetPointingAtItAndFollowsIt()
    {
        GameObject target = UiTarget("Building", new Vector3(0.5f, 0f, 0f));
        PointTowardsUIAnimated arrow = PointTowardsUIFactory.CreateAnimatedGreenArrow(
            PointTowardsUIFactory.AnimatedType.Linear, target.transform, 4f, Vector3.zero, Vector3.up * 0.35f,
            PointTowardsUIBase.DefaultOrientation.Left).SetAnimationMovementDistance(0.1f);

        // The arrow sits at the target plus the up offset: x 0.5 and y 0 + 0.35.
        Assert.Equal(0.5f, arrow.transform.position.x, 3);
        Assert.Equal(0.35f, arrow.transform.position.y, 3);
        // a left-pointing sprite turned to point down at the target below it
        Vector3 pointing = arrow.transform.rotation * Vector3.left;
        Assert.Equal(-1f, pointing.y, 3);

        target.transform.position = new Vector3(-0.2f, 0.1f, 0f);
        EngineLoop.RunFrame();
        Assert.Equal(-0.2f, arrow.transform.position.x, 3);
        // After the target moves to (-0.2, 0.1), the arrow follows to x -0.2 and y 0.1 + 0.35 =
        // 0.45.
        Assert.Equal(0.45f, arrow.transform.position.y, 3);

        GameObject card = UiTarget("Card", Vector3.zero);
        // BeChildOf returns the same arrow, now parented to the card.
        var moved = arrow.BeChildOf<PointTowardsUIAnimated>(card.transform);
        Assert.Same(arrow, moved);
        Assert.Same(card.transform, arrow.transform.parent);

        Assert.True(EngineLoop.RunUntil(() => arrow == null, 1000));
        // With a 4 s time limit, the arrow is gone only after 4 s have passed.
        Assert.True(Time.time >= 4f);
    }

    [Fact]
    public void FrameWithoutTimeLimitStaysUntilItsTargetIsGone()
    {
        GameObject card = UiTarget("Card", new Vector3(0.1f, 0.2f, 0f));
        // With a time of 0, the frame is expected to stay, so it survives 300 frames.
        PointTowardsUIBasic frame = PointTowardsUIFactory.CreateBasicFrame(card.transform,
            new SpritePath("MainUI", "9Slice/ShowMeFrame"), new Vector2(480f, 505f), 0f);

        Assert.Equal(480, frame.sprite.width);
        Assert.Equal(505, frame.sprite.height);
        // The sprite takes the given 480 by 505 size and is sliced, and the frame is not rotated.
        Assert.Equal(UIBasicSprite.Type.Sliced, frame.sprite.type);
        Assert.Equal(Quaternion.identity, frame.transform.rotation);

        EngineLoop.RunFrames(300);
        Assert.True(frame != null);
        Assert.Equal(0.1f, frame.transform.position.x, 3);

        Object.Destroy(card);
        // Unity destroys objects at the end of a frame, so frames must run before the frame is
        // expected to be gone along with its target.
        EngineLoop.RunFrames(2);
        Assert.True(frame == null);
    }
}
