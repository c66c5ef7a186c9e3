using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Small UI helpers set up in the editor: Delay, ToggleActive, ToggleTextColor, UpdateContentPositionReset.</summary>
public class UIHelperTests
{
    [Fact]
    public void DelayHidesTheObjectAndItsChildrenForDelayTime()
    {
        var d = Scene.New<Delay>();
        var child = new GameObject("child");
        child.transform.SetParent(d.transform, false);
        d.delayTime = 0.5f;
        d.OnStart();
        Assert.False(d.gameObject.activeSelf);
        Assert.False(child.activeSelf);
        FrameDriver.Run(0.55f);
        Assert.True(d.gameObject.activeSelf);
        Assert.True(child.activeSelf);
        d.PlayOnce();
        FrameDriver.Run(0.4f);
        Assert.False(child.activeSelf);
        FrameDriver.Run(0.15f);
        Assert.True(child.activeInHierarchy);
    }

    [Fact]
    public void ToggleActiveTurnsItsToggleOffAndOnOverTheFirstFrames()
    {
        var a = Scene.New<ToggleActive>();
        var toggle = a.GetComponent<Toggle>();
        FrameDriver.Step();
        Assert.True(toggle.enabled);
        FrameDriver.Step();
        Assert.False(toggle.enabled);
        FrameDriver.Step();
        Assert.True(toggle.enabled);
    }

    [Fact]
    public void ToggleTextColorColoursTheTextByTheToggle()
    {
        Scene.Reset();
        var tab = new GameObject("tab");
        var toggle = tab.AddComponent<Toggle>();
        toggle.isOn = true;
        var label = new GameObject("Label");
        label.transform.SetParent(tab.transform, false);
        var text = label.AddComponent<Text>();
        text.color = Color.white;
        var shadow = label.AddComponent<Shadow>();
        var c = tab.AddComponent<ToggleTextColor>();
        c.changeColor = Color.red;
        toggle.isOn = false;
        Assert.Equal(Color.red, text.color);
        Assert.False(shadow.enabled);
        toggle.isOn = true;
        Assert.Equal(Color.white, text.color);
        Assert.True(shadow.enabled);
    }

    [Fact]
    public void ContentTallerThanItsParentIsPinnedAtTheTopElseCentred()
    {
        var parent = Scene.New<RectTransform>("Viewport");
        var content = Scene.Build<UpdateContentPositionReset>("Content", parent);
        var rect = (RectTransform)content.transform;
        rect.sizeDelta = new Vector2(100, 300);
        FrameDriver.Step();
        Assert.Equal(new Vector2(0.5f, 1f), rect.pivot);
        rect.sizeDelta = new Vector2(100, 50);
        FrameDriver.Step();
        Assert.Equal(new Vector2(0.5f, 0.5f), rect.pivot);
    }
}
