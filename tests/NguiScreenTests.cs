using UnityEngine;
using Xunit;

public class NguiScreenTests
{
    public NguiScreenTests()
    {
        EngineLoop.Reset();
    }

    /// <summary>
    /// Builds a tab button under the controller with a UIButton and an inactive panel as its first
    /// child, so a test can reach that panel through GetChild(0).
    /// </summary>
    static TabButton AddTab(TabController controller, string name)
    {
        var button = NGUITools.AddChild(controller.gameObject);
        button.name = name;
        button.AddComponent<UIButton>();
        GameObject panel = NGUITools.AddChild(button);
        panel.name = name + " panel";
        panel.SetActive(false);
        return button.AddComponent<TabButton>();
    }

    [Fact]
    public void ClickingATabButtonShowsItsPanelAndHidesTheOthers()
    {
        var controller = new GameObject("tabs").AddComponent<TabController>();
        TabButton first = AddTab(controller, "first");
        first.tabPanel = first.transform.GetChild(0).gameObject;
        NGUITools.AddChild(first.gameObject).name = "Selected";
        NGUITools.AddChild(first.gameObject).name = "UnSelected";
        TabButton second = AddTab(controller, "second");
        EngineLoop.RunFrame();
        Assert.True(first.tabPanel.activeSelf);
        Assert.False(second.tabPanel.activeSelf);
        Assert.False(first.unselectedButton.activeSelf);

        // SendMessage calls OnClick on every component of the second button, as a click would.
        second.gameObject.SendMessage("OnClick");

        Assert.True(second.tabPanel.activeSelf);
        Assert.False(first.tabPanel.activeSelf);
        Assert.True(first.unselectedButton.activeSelf);
    }

    [Fact]
    public void LabelFadeInOutFadesTheLabelInThenOutAfterItsTime()
    {
        var go = new GameObject("label");
        var fade = go.AddComponent<LabelFadeInOut>();
        var label = go.GetComponent<UILabel>();
        var tween = go.GetComponent<TweenColor>();
        tween.from = Color.clear;
        tween.to = Color.white;
        tween.duration = 0.5f;
        // Left disabled so the tween starts only when ShowLabelFor is called.
        tween.enabled = false;
        EngineLoop.RunFrame();

        fade.ShowLabelFor(1f);
        // At 0.8 s the 0.5 s fade-in is over and the 1 s display time has not yet run out, so
        // alpha should be full.
        EngineLoop.RunUntil(() => Time.time > 0.8f, 100);
        Assert.Equal(1f, label.color.a);
        // 2.5 s is well past the 1 s display plus a 0.5 s fade-out.
        EngineLoop.RunUntil(() => Time.time > 2.5f, 100);
        Assert.Equal(0f, label.color.a);
    }
}
