/*
 * Plays effects and animators from prefabs loaded out of bundles the tests write, and checks frame
 * by frame through FrameDriver when they become active, when their Lua callbacks run through the
 * LuaRec recorder, and when they are removed or hidden. Effects and animators are keyed by bundle
 * name joined with prefab name, the form IsEffectActive and StopAnimator take. A last test checks
 * that UIDepth sorts a UI object through its Canvas and a world object through its child renderer.
 */
using LuaFramework;
using LuaInterface;
using UnityEngine;
using Xunit;

/// <summary>Effects and animators are prefabs of bundles the test writes (Data/res_effect.u3d, Data/res_anim.u3d).</summary>
public class AnimatorTests
{
    /// <summary>
    /// The bundle is given by its short name, as "effect" for the bundle written as res_effect; the
    /// tests add components to the prefab this returns before playing it.
    /// </summary>
    static GameObject Prefab(string bundle, string name)
    {
        return (GameObject)ResourceManager.LoadAsset(bundle, name);
    }

    [Fact]
    public void AnEffectPlaysAFrameLaterAndCompletesWhenItsParticlesStop()
    {
        Lobby.Start();
        LuaFunction rec = LuaRec.Start(Lobby.Lua);
        Bundles.Write("res_effect", "boom.prefab", "smoke.prefab");
        ParticleSystem ps = Prefab("effect", "boom").AddComponent<ParticleSystem>();
        ps.loop = false;
        ps.duration = 0.5f;
        FrameDriver.Run(2f); // the prefab is made well before the effect plays: its particles start when shown
        // Both callbacks are the recorder: the first is called at once with the new instance's
        // game object as its first argument, the second when the effect ends.
        Transform boom = AnimatorManager.inst.PlayEffect("effect", "boom", rec, rec);
        Assert.Same(boom.gameObject, LuaRec.Calls[0][0]);
        // The key is bundle plus prefab name, "effect" + "boom" = "effectboom", and the effect
        // counts as active only from the next frame.
        Assert.False(AnimatorManager.inst.IsEffectActive("effectboom"));
        FrameDriver.Step();
        Assert.True(AnimatorManager.inst.IsEffectActive("effectboom"));
        // At 0.3 s the 0.5 s non-looping particles still run, so only the start call is there; by
        // 0.8 s they have stopped, the end callback has run and the instance is destroyed, which
        // boom == null shows.
        FrameDriver.Run(0.3f);
        Assert.Single(LuaRec.Calls);
        FrameDriver.Run(0.5f);
        Assert.Equal(2, LuaRec.Calls.Length);
        Assert.True(boom == null);
        // A null key is never an active effect.
        Assert.False(AnimatorManager.inst.IsEffectActive(null));

        // A looping effect ends after 3 s; one kept alive stays and never calls back.
        Prefab("effect", "smoke").AddComponent<ParticleSystem>();
        // The smoke is not set to stop looping, so only the 3 s limit ends it: no call at 2.9 s,
        // the third call by 3.1 s.
        AnimatorManager.inst.PlayEffect("effect", "smoke", null, rec);
        // The kept-alive boom, whose particles stop after 0.5 s, is still active 8 s on and never
        // calls its recorder.
        Transform kept = AnimatorManager.inst.PlayEffectKeepAlive("effect", "boom", null, rec, true);
        FrameDriver.Run(2.9f);
        Assert.Equal(2, LuaRec.Calls.Length);
        FrameDriver.Run(0.2f);
        Assert.Equal(3, LuaRec.Calls.Length);
        FrameDriver.Run(5f);
        Assert.Equal(3, LuaRec.Calls.Length);
        Assert.True(kept.gameObject.activeSelf);
    }

    [Fact]
    public void AnEffectWithNoCompleteCallbackIsStillRemovedWhenItEnds()
    {
        Lobby.Start();
        Bundles.Write("res_effect", "boom.prefab", "smoke.prefab");
        ParticleSystem ps = Prefab("effect", "boom").AddComponent<ParticleSystem>();
        ps.loop = false;
        ps.duration = 0.5f;
        Prefab("effect", "smoke").AddComponent<ParticleSystem>();
        // With no callbacks at all, the non-looping boom still ends and is destroyed by 1.5 s.
        Transform boom = AnimatorManager.inst.PlayEffect("effect", "boom", null, null);
        Transform smoke = AnimatorManager.inst.PlayEffect("effect", "smoke", null, null);
        // The looping smoke played through DDZPlayEffect with 1f is gone by 1.5 s, while the same
        // prefab played through PlayEffect lasts until its 3 s limit, between 1.5 s and 3.5 s.
        Transform plane = AnimatorManager.inst.DDZPlayEffect("effect", "smoke", 1f, null, null);
        FrameDriver.Run(1.5f);
        Assert.True(boom == null && plane == null);
        Assert.True(smoke.gameObject.activeSelf);
        FrameDriver.Run(2f);
        Assert.True(smoke == null);
        Assert.False(AnimatorManager.inst.IsEffectActive(null));
    }

    [Fact]
    public void AnimatorsPlayCompleteAndStop()
    {
        Lobby.Start();
        LuaFunction rec = LuaRec.Start(Lobby.Lua);
        Bundles.Write("res_anim", "dance.prefab");
        // The prefab gets an Animator and an AnimatorComplete before it is played, so the
        // OnComplete message sent below reaches the complete callback.
        Prefab("anim", "dance").AddComponent<Animator>();
        Prefab("anim", "dance").AddComponent<AnimatorComplete>();
        Transform dance = AnimatorManager.inst.PlayAnimator("anim", "dance", null, rec);
        // The played animator sits at CanvasGroup alpha 0 on the frame it is played and shows at
        // alpha 1 from the next.
        CanvasGroup group = dance.GetComponent<CanvasGroup>();
        Assert.Equal(0f, group.alpha);
        FrameDriver.Step();
        Assert.Equal(1f, group.alpha);
        // Sending OnComplete to the object calls the complete callback with its game object.
        dance.gameObject.SendMessage("OnComplete");
        Assert.Same(dance.gameObject, LuaRec.Calls[0][0]);

        // The same animator is played again from its start; this time its state's end calls back.
        Assert.Same(dance, AnimatorManager.inst.PlayAnimator_Complete("anim", "dance", null, rec));
        FrameDriver.Run(0.8f);
        Assert.Single(LuaRec.Calls);
        FrameDriver.Run(0.3f);
        Assert.Equal(2, LuaRec.Calls.Length);
        // Played again after its state has ended, it calls back only when the new play ends.
        AnimatorManager.inst.PlayAnimator_Complete("anim", "dance", null, rec);
        FrameDriver.Run(0.5f);
        Assert.Equal(2, LuaRec.Calls.Length);
        FrameDriver.Run(0.6f);
        Assert.Equal(3, LuaRec.Calls.Length);
        // StopAnimator takes the same joined key and hides the instance without destroying it.
        AnimatorManager.inst.StopAnimator("animdance");
        Assert.False(dance.gameObject.activeSelf);
    }

    [Fact]
    public void UIDepthSetsTheSortingOrder()
    {
        Scene.Reset();
        // ui keeps isUI as built, which gives it a Canvas with overrideSorting on and its order.
        UIDepth ui = Scene.Build<UIDepth>("ui");
        ui.order = 5;
        GameObject sprites = new GameObject("sprites");
        // sprites stays inactive until its renderer is a child, so its UIDepth, set to the world
        // case with order 3, starts only once the renderer is there.
        sprites.SetActive(false);
        UIDepth world = sprites.AddComponent<UIDepth>();
        world.isUI = false;
        world.order = 3;
        Renderer r = new GameObject("r").AddComponent<Renderer>();
        r.transform.SetParent(sprites.transform, false);
        sprites.SetActive(true);
        // One frame lets both start: the UI one sorts through its Canvas, the world one writes its
        // order into the child Renderer.
        FrameDriver.Step();
        Assert.True(ui.GetComponent<Canvas>().overrideSorting);
        Assert.Equal(5, ui.GetComponent<Canvas>().sortingOrder);
        Assert.Equal(3, r.sortingOrder);
    }
}
