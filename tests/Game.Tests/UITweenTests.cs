using System;
using System.Collections.Generic;
using Syvoto;
using UnityEngine;
using Xunit;

/// <summary>The editor-set tweens: each starts after its delay (1 s) and takes 1/Speed = 2 s per leg.</summary>
public class UITweenTests
{
    // A tween put on a new active object as the scene sets it (target left empty, so the object itself moves),
    // with a target one unit of progress away from the start.
    static MonoBehaviour Tween(Type type, TweenType mode)
    {
        Scene.Reset();
        var t = (MonoBehaviour)new GameObject(type.Name).AddComponent(type);
        switch (t)
        {
            case UITweenAlpha a: a.playType = mode; a.targetAlpha = 1f; break;
            case UITweenAnchoredPosition3D p: p.playType = mode; p.targetPosition = new Vector3(0, 100, 0); break;
            case UITweenPosition p: p.playType = mode; p.tagetPosition = new Vector3(100, 0, 0); break;
            case UITweenRotation r: r.playType = mode; r.tagetRotation = new Vector3(0, 0, 90); break;
            case UITweenScale s: s.playType = mode; s.tagetScale = new Vector3(2, 2, 2); break;
            case UITweenSize s: s.playType = mode; s.targetSize = new Vector2(200, 100); break;
        }
        return t;
    }

    // How far from its start (0) to its target (1) the tween has moved its value.
    static float Progress(MonoBehaviour t)
    {
        switch (t)
        {
            case UITweenAlpha a: return a.GetComponent<CanvasGroup>().alpha;
            case UITweenAnchoredPosition3D p: return ((RectTransform)p.transform).anchoredPosition3D.y / 100f;
            case UITweenPosition p: return p.transform.localPosition.x / 100f;
            case UITweenRotation r: return r.transform.eulerAngles.z / 90f;
            case UITweenScale s: return s.transform.localScale.x - 1f;
            default: return (((RectTransform)t.transform).sizeDelta.x - 100f) / 100f;
        }
    }

    static bool Playing(MonoBehaviour t)
    {
        return (bool)t.GetType().GetField("isplay").GetValue(t);
    }

    public static IEnumerable<object[]> Tweens()
    {
        foreach (Type t in new[] { typeof(UITweenAlpha), typeof(UITweenAnchoredPosition3D), typeof(UITweenPosition),
            typeof(UITweenRotation), typeof(UITweenScale), typeof(UITweenSize) })
            yield return new object[] { t };
    }

    [Theory, MemberData(nameof(Tweens))]
    public void OnceMovesFromStartToTargetAfterTheDelay(Type type)
    {
        MonoBehaviour t = Tween(type, TweenType.once);
        FrameDriver.Run(0.9f);
        Assert.False(Playing(t));
        FrameDriver.Run(1.1f);
        Assert.Equal(0.5f, Progress(t), 2);
        FrameDriver.Run(1.1f);
        Assert.Equal(1f, Progress(t), 3);
        Assert.False(Playing(t));
        t.gameObject.SetActive(false); // enabled again, it replays from the same start
        t.gameObject.SetActive(true);
        FrameDriver.Run(2f);
        Assert.Equal(0.5f, Progress(t), 2);
    }

    [Theory, MemberData(nameof(Tweens))]
    public void LoopStartsOverFromTheStartAtTheTarget(Type type)
    {
        MonoBehaviour t = Tween(type, TweenType.loop);
        FrameDriver.Run(3.5f); // a full leg, then a quarter of the next: smoothstep(0.25) = 0.156
        Assert.InRange(Progress(t), 0.12f, 0.2f);
        Assert.True(Playing(t));
    }

    [Theory, MemberData(nameof(Tweens))]
    public void PingPangTurnsBackAtTheTargetAndAgainAtTheStart(Type type)
    {
        MonoBehaviour t = Tween(type, TweenType.pingPang);
        FrameDriver.Run(3.5f); // a quarter of the way back: 1 - 0.156
        Assert.InRange(Progress(t), 0.8f, 0.88f);
        FrameDriver.Run(2f); // back at the start at 5 s, then a quarter forward again
        Assert.InRange(Progress(t), 0.12f, 0.2f);
    }

    [Fact]
    public void PositionPingPangByTimeStopsAtItsTimeBackAtTheStart()
    {
        var t = (UITweenPosition)Tween(typeof(UITweenPosition), TweenType.pingPangByTime);
        t.transform.localPosition = Vector3.zero;
        t.pingPangTime = 3f;
        FrameDriver.Run(3.5f);
        Assert.InRange(Progress(t), 0.8f, 0.88f);
        FrameDriver.Run(0.6f);
        Assert.False(t.isplay);
        Assert.Equal(Vector3.zero, t.transform.localPosition);
    }

    [Fact]
    public void PositionNeedBackPlaysOnToTheBackPosition()
    {
        var t = (UITweenPosition)Tween(typeof(UITweenPosition), TweenType.once);
        t.needBack = true;
        t.BackPosition = new Vector3(-100, 0, 0);
        FrameDriver.Run(4f); // at the target after 3 s, then half way from it to the back position
        Assert.Equal(0f, t.transform.localPosition.x, 0);
        Assert.True(t.isplay);
        FrameDriver.Run(1.1f); // the back leg ends the play
        Assert.Equal(-100f, t.transform.localPosition.x, 1);
        Assert.False(t.isplay);
    }

    [Fact]
    public void AlphaBlendsFromItsBeginAlphaUpOrDown()
    {
        foreach (var (begin, target) in new[] { (0.5f, 1f), (0.8f, 0.2f) })
        {
            var a = (UITweenAlpha)Tween(typeof(UITweenAlpha), TweenType.once);
            a.beginAlpha = begin;
            a.targetAlpha = target;
            FrameDriver.Run(2f);
            Assert.Equal((begin + target) / 2, a.GetComponent<CanvasGroup>().alpha, 2);
        }
    }

    [Fact]
    public void RotationFromANegativeStartTurnsTheShortWay()
    {
        Scene.Reset();
        GameObject go = new GameObject("r");
        go.SetActive(false);
        go.AddComponent<UITweenRotation>().tagetRotation = new Vector3(0, 0, 10);
        go.transform.eulerAngles = new Vector3(0, 0, -10);
        go.SetActive(true);
        FrameDriver.Run(2f); // half way from -10 to 10
        float z = go.transform.eulerAngles.z;
        Assert.True(z < 1f || z > 359f, "z = " + z);
    }

    [Fact]
    public void ScalePingPangByTimeSwingsFromItsStartScaleThenHidesItself()
    {
        var t = (UITweenScale)Tween(typeof(UITweenScale), TweenType.pingPangByTime);
        t.pingPangTimeStartScale = new Vector3(0.5f, 0.5f, 0.5f);
        t.pingPangTime = 3f;
        t.pingPangAutoDisable = true;
        FrameDriver.Run(2f);
        Assert.Equal(1.25f, t.transform.localScale.x, 2);
        FrameDriver.Run(2.1f);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), t.transform.localScale);
        Assert.False(t.gameObject.activeSelf);
    }

    [Fact]
    public void ScaleListModeScalesEveryEntryFromZero()
    {
        var t = (UITweenScale)Tween(typeof(UITweenScale), TweenType.onceForList);
        t.TargetList = new List<Transform> { new GameObject("a").transform, new GameObject("b").transform };
        FrameDriver.Run(2f);
        Assert.All(t.TargetList, e => Assert.Equal(1f, e.localScale.x, 2));
        FrameDriver.Run(1.1f);
        Assert.All(t.TargetList, e => Assert.Equal(new Vector3(2, 2, 2), e.localScale));
        Assert.False(t.isplay);
    }
}
