/*
 * Drives ActionManager's tweens, button and colour helpers and UI fade with FrameDriver time,
 * recording each Lua callback through LuaRec so the tests can count when they run. The tween test
 * checks values midway and at the end, that a rotation adds to the current one, and that a paused
 * tween holds both its value and its callback.
 */
using LuaFramework;
using LuaInterface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ActionManagerTests
{
    [Fact]
    public void TweensMoveScaleFadeAndRotateThenCallLua()
    {
        Scene.Reset();
        LuaFunction rec = LuaRec.Start();
        Image img = Scene.Build<Image>("img");
        Transform tf = img.transform;
        // All four tweens run at once on the same transform with the same recorder, and each one
        // calls it once when it ends.
        ActionManager.inst.MoveTo(tf, new Vector3(10f, 20f, 0f), 0.5f, rec);
        ActionManager.inst.ScaleTo(tf, new Vector3(2f, 2f, 1f), 0.5f, rec);
        ActionManager.inst.FadeTo(tf, 0, 0.5f, rec);
        ActionManager.inst.RotateTo(tf, new Vector3(0f, 0f, 30f), 0.5f, rec);
        // A quarter second into the half-second tweens no callback has run yet, and x is partway
        // to its target of 10, between 1 and 9.
        FrameDriver.Run(0.25f);
        Assert.Empty(LuaRec.Calls);
        Assert.InRange(tf.localPosition.x, 1f, 9f);
        // 0.75 s in all is past the 0.5 s length, so every tween has landed on its exact end value
        // and called once: four calls.
        FrameDriver.Run(0.5f);
        Assert.Equal(4, LuaRec.Calls.Length);
        Assert.Equal(new Vector3(10f, 20f, 0f), tf.localPosition);
        Assert.Equal(new Vector3(2f, 2f, 1f), tf.localScale);
        Assert.Equal(0f, img.color.a);
        Assert.Equal(30f, tf.localEulerAngles.z, 2);

        // RotateTo adds to the current rotation; Pause holds a running tween and its callback.
        ActionManager.inst.RotateTo(tf, new Vector3(0f, 0f, 30f), 0.5f, rec);
        // The new rotation starts from the 30 left by the first RotateTo, so it ends at 60, and
        // its callback is the fifth call.
        FrameDriver.Run(0.6f);
        Assert.Equal(60f, tf.localEulerAngles.z, 2);
        ActionManager.inst.MoveTo(tf, Vector3.zero, 0.5f, rec);
        FrameDriver.Run(0.2f);
        // Paused 0.2 s into a 0.5 s move, the position stays put for a further second and the move
        // never calls back, so the count stays at five.
        ActionManager.inst.Pause(tf);
        Vector3 held = tf.localPosition;
        FrameDriver.Run(1f);
        Assert.Equal(held, tf.localPosition);
        Assert.Equal(5, LuaRec.Calls.Length);
    }

    [Fact]
    public void ButtonsAlphaBatteryAndShake()
    {
        Scene.Reset();
        Button btn = Scene.Build<Button>("btn");
        // SetBtnEnable clears the Button's interactable flag, while SetBtnCompEnable switches the
        // Button component itself off.
        ActionManager.inst.SetBtnEnable(btn.transform, false);
        ActionManager.inst.SetBtnCompEnable(btn.transform, false);
        Assert.False(btn.interactable);
        Assert.False(btn.enabled);
        // An object with no Button is passed as well; the test only needs the call to return.
        ActionManager.inst.SetBtnEnable(new GameObject("plain").transform, false);
        // SetAlpha sets all four channels of the Image's colour from its four numbers, not just
        // the alpha.
        ActionManager.inst.SetAlpha(btn.gameObject.AddComponent<Image>(), 1f, 0.5f, 0f, 0.25f);
        Assert.Equal(new Color(1f, 0.5f, 0f, 0.25f), btn.GetComponent<Image>().color);
        // In this test the battery reads as full, 1.
        Assert.Equal(1f, ActionManager.inst.GetBattery());
        int shakes = FrameDriver.Vibrations;
        // Each PlayShakeEff call adds one to FrameDriver.Vibrations.
        ActionManager.inst.PlayShakeEff();
        Assert.Equal(shakes + 1, FrameDriver.Vibrations);
    }

    [Fact]
    public void UIFadeOutCallsLuaFirstThenFadesTheGraphicsInAndHidesTheAnimators()
    {
        Main main = Lobby.Start();
        LuaFunction rec = LuaRec.Start(Lobby.Lua);
        // The panel is built under the Main object from Lobby.Start, and UIFadeOut is given its
        // name.
        Transform panel = Scene.Build<RectTransform>("panel", main.transform);
        Image img = Scene.Build<Image>("img", panel);
        Animator anim = Scene.Build<Animator>("anim", panel);
        // The Lua callback runs at once, before any fading, and the panel's Animator objects are
        // hidden in the same call.
        ActionManager.inst.UIFadeOut("panel", 1f, rec);
        Assert.Single(LuaRec.Calls);
        Assert.False(anim.gameObject.activeSelf);
        // Halfway through the 1 s fade the canvas alpha is between 0.6 and 0.9; after 1.1 s it has
        // reached the value asserted next.
        FrameDriver.Run(0.5f);
        Assert.InRange(img.canvasRenderer.GetAlpha(), 0.6f, 0.9f);
        FrameDriver.Run(0.6f);
        Assert.Equal(1.5f, img.canvasRenderer.GetAlpha());
    }
}
