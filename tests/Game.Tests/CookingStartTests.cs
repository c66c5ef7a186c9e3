/*
 * Tests for the start-up flow, the audio calls and the shared helpers. Each test drives time
 * through FrameDriver and reads its results from static state on GameMgr and MusicMgr, the active
 * scene, the logged lines and the played-clip list. Scene.New or Scene.Reset comes first in each
 * test so that scene state from an earlier test does not leak in. Timing checks bracket each
 * delay: the test runs just short of it, checks that nothing has happened yet, then runs past it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CookingStartTests
{
    [Fact]
    public void LauncherLoadsHomeFiveSecondsAfterTheNetworkCheck()
    {
        Scene.New<LauncherPage>();
        // Cleared first, so the later assertion shows that the launcher itself set the flag on its
        // way to Home.
        GameMgr._homePageMoudle = false;
        // Four seconds is enough for the network check to log its answer but short of the scene
        // load. RunUntil then allows up to three more seconds for the load.
        FrameDriver.Run(4f);
        Assert.Contains("[Log] network check answered: Reachable", FrameDriver.Logs);
        Assert.NotEqual("Home", SceneManager.GetActiveScene().name);
        // RunUntil returns true only if the condition held before the three-second limit.
        Assert.True(FrameDriver.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 3f));
        Assert.True(GameMgr._homePageMoudle);
        Assert.Equal("Home", GameMgr.curScene);
    }
}

public class MusicMgrTests
{
    /// <summary>
    /// Folder prefix the test expects before every one-shot clip name. Background music uses the
    /// BGM folder instead.
    /// </summary>
    const string OnceM = "LANVORO1081/Sound/OnceM/";

    [Fact]
    public void MusicCallsReachAudioManagerWithTheFullPath()
    {
        Scene.Reset();
        MusicMgr.PlayBGM("Upbeat");
        // With play false no clip is expected, which is why the list below holds only one click.
        MusicMgr.BtnOnclickAudio(play: false);
        MusicMgr.BtnOnclickAudio();
        MusicMgr.PlayRandM(new[] { "Great" });
        // The 0.5 s delay keeps this clip out of the list checked next. Running 0.6 s then lets it
        // play, so it becomes the last clip.
        MusicMgr.PlayOnceM("Nachos", 0.5f);
        Assert.Equal(new[] { "LANVORO1081/Sound/BGM/Upbeat", OnceM + "Click button", OnceM + "Great" }, FrameDriver.PlayedClips);
        FrameDriver.Run(0.6f);
        Assert.Equal(OnceM + "Nachos", FrameDriver.PlayedClips.Last());
        // Background music is expected on a looping AudioSource of the AudioManager, found here by
        // its clip name.
        AudioSource bgm = AudioManager.Instance.GetComponents<AudioSource>().First(s => s.clip.name.EndsWith("Upbeat"));
        Assert.True(bgm.loop);
    }

    [Fact]
    public void PlayOnceMProtectPlaysOnceWithinItsDurationThenStops()
    {
        LauncherPage host = Scene.New<LauncherPage>();
        host.StartCoroutine(MusicMgr.PlayOnceMProtect("bling", 1f));
        // This second call starts while the first is still inside its one-second window, so only
        // one clip is expected.
        host.StartCoroutine(MusicMgr.PlayOnceMProtect("bling", 1f));
        Assert.Single(FrameDriver.PlayedClips);
        AudioSource source = AudioManager.Instance.GetComponents<AudioSource>().Single(s => s.clip != null && s.clip.name == OnceM + "bling");
        Assert.True(source.isPlaying);
        // 1.1 s passes the one-second duration. After it the source has stopped and the
        // _isPlayOnceM guard is expected to be cleared.
        FrameDriver.Run(1.1f);
        Assert.False(source.isPlaying);
        Assert.False(MusicMgr._isPlayOnceM);
    }
}

public class GameMgrTests
{
    [Fact]
    public void HelpersRunTheirCallbacksWhenTheirTimeIsUp()
    {
        LauncherPage host = Scene.New<LauncherPage>();
        bool delayed = false;
        // Both coroutines run side by side: the callback is due at 0.5 s and the button guard is
        // released at 1 s. btnProtect is already set before any frame runs.
        host.StartCoroutine(GameMgr.DelayAction(0.5f, () => delayed = true));
        host.StartCoroutine(GameMgr.SetBtnCanBeClick(1f));
        Assert.True(GameMgr.btnProtect);
        // 0.4 s is short of the 0.5 s delay and 0.6 s is past it. Another 0.5 s makes 1.1 s, past
        // the guard's one second.
        FrameDriver.Run(0.4f);
        Assert.False(delayed);
        FrameDriver.Run(0.2f);
        Assert.True(delayed);
        FrameDriver.Run(0.5f);
        Assert.False(GameMgr.btnProtect);
    }

    [Fact]
    public void WindowsDropAndScaleThenCallBack()
    {
        Transform win = Scene.New<LauncherPage>().transform;
        // 1200 stands for off screen. The drop brings the window to y 0, and the hide sends it
        // back to 1200.
        win.localPosition = new Vector3(0, 1200f, 0);
        string done = "";
        // The last argument picks showing (true) or hiding (false). Each call gets both callbacks,
        // but only the one for its direction is expected to run, as the final string proves.
        GameMgr.ShowWinDropDown(win, () => done += "shown", () => done += "hidden", true);
        FrameDriver.Run(1f);
        Assert.Equal(0f, win.localPosition.y, 2);
        GameMgr.ShowWinDropDown(win, () => done += "shown", () => done += "hidden", false);
        FrameDriver.Run(1f);
        Assert.Equal(1200f, win.localPosition.y, 2);
        GameMgr.ShowWinScale(win, () => done += "+scaled", false);
        FrameDriver.Run(0.5f);
        Assert.Equal(Vector3.zero, win.localScale);
        Assert.Equal("shownhidden+scaled", done);
    }

    [Fact]
    public void AQuickSecondTapLeavesTheButtonAtItsRestScale()
    {
        Transform btn = Scene.New<LauncherPage>().transform;
        // A rest scale of 2 rather than 1 shows that the animation returns to the scale it found,
        // not to a fixed one.
        btn.localScale = Vector3.one * 2f;
        GameMgr.BtnOnClickAnimation(btn, true);
        FrameDriver.Run(0.05f);
        // This tap lands 0.05 s into the first animation, while the scale is still changing. The
        // button is still expected to end at 2.
        GameMgr.BtnOnClickAnimation(btn, true);
        FrameDriver.Run(0.5f);
        Assert.Equal(Vector3.one * 2f, btn.localScale);
    }

    [Fact]
    public void ChangeSceneLoadsTheSceneAndRecordsIt()
    {
        Scene.Reset();
        GameMgr.ChangeScene("SelectPage");
        // One step lets the scene load finish before the checks.
        FrameDriver.Step();
        Assert.Equal("SelectPage", SceneManager.GetActiveScene().name);
        Assert.Equal("SelectPage", GameMgr.curScene);
    }
}
