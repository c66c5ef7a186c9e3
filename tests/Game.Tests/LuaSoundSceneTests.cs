/*
 * Tests the lobby's sound, dropdown, scene-change, screen-scaling and loading-bar behaviour.
 * Bundles writes a resource bundle into the data folder as a zip of empty entries, and the tests
 * then load clips and images from it by entry name. Each test starts from Lobby.Start or
 * Scene.Reset and drives time with FrameDriver. It then reads the played clips, component state
 * and saved files.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using LuaFramework;
using LuaInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>A bundle as GameManager leaves it in Data/: a plain zip archive of empty entries named as given
/// (a bundle of that name that an earlier test left loaded is unloaded first).</summary>
static class Bundles
{
    public static void Write(string bundle, params string[] entries)
    {
        // Unloading first makes the next load read the file written here, not a copy still held
        // from an earlier test.
        ResourceManager.UnloadBundle(bundle);
        Directory.CreateDirectory(Util.dataPath);
        string path = Util.dataPath + bundle + ".u3d";
        // ZipArchiveMode.Create needs the file not to exist, so any old archive is deleted first.
        File.Delete(path);
        using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            foreach (string e in entries)
                zip.CreateEntry(e);
    }
}

public class LuaSoundSceneTests
{
    [Fact]
    public void BackMusicLoopsUntilToldNotToPlayAndEffectsPlayOnce()
    {
        Main main = Lobby.Start();
        Bundles.Write("res_sound", "bgm.mp3", "click.mp3");
        SoundManager.PlayBacksound("bgm.mp3", "sound/", true);
        AudioSource music = main.GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("bgm", music.clip.name);
        // Requesting the clip that is already playing does not restart it: only one play is
        // recorded.
        SoundManager.PlayBacksound("bgm.mp3", "sound/", true);
        Assert.Single(FrameDriver.PlayedClips);
        SoundManager.SetBackMusicVolume(0.5f);
        Assert.Equal(0.5f, music.volume);
        // Passing false stops the music and clears its clip.
        SoundManager.PlayBacksound("bgm.mp3", "sound/", false);
        Assert.False(music.isPlaying);
        Assert.Null(music.clip);

        SoundManager.SetSoundVolume(0.25f);
        SoundManager.PlaySound("click");
        // A name with no entry in res_sound plays nothing, so only bgm and click are recorded.
        SoundManager.PlaySound("missing");
        Assert.Equal(new[] { "bgm", "click" }, FrameDriver.PlayedClips);
        Assert.Equal(0.25f, GameObject.Find("effectAudio").GetComponent<AudioSource>().volume);
        // After another scene loads, the effects source is still found and still follows
        // SetSoundVolume.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
        FrameDriver.Step();
        SoundManager.SetSoundVolume(0.5f);
        Assert.Equal(0.5f, GameObject.Find("effectAudio").GetComponent<AudioSource>().volume);

        // A hidden Sound object plays its clip, looping at the music volume, when it is shown.
        GameObject go = new GameObject("sound");
        go.SetActive(false);
        Sound sound = go.AddComponent<Sound>();
        sound.audioName = "bgm";
        sound.loop = true;
        // As the next assert shows, this first activation does not leave the object active. It is
        // activated again, and a frame is stepped before the clip plays.
        go.SetActive(true);
        Assert.False(go.activeSelf);
        go.SetActive(true);
        FrameDriver.Step();
        AudioSource source = go.GetComponent<AudioSource>();
        Assert.True(source.isPlaying && source.loop);
        // 0.5 is the music volume set earlier through SetBackMusicVolume.
        Assert.Equal(0.5f, source.volume);
        Assert.Equal("bgm", FrameDriver.PlayedClips.Last());
    }

    [Fact]
    public void DropdownIsFilledSelectedAndCallsLuaAndPlaysItsSounds()
    {
        Lobby.Start();
        LuaFunction rec = LuaRec.Start(Lobby.Lua);
        Bundles.Write("res_image", "a.png");
        Bundles.Write("res_sound", "dakai.mp3", "shouqi.mp3");
        DropdownPlaySound dropdown = Scene.Build<DropdownPlaySound>("dropdown");
        dropdown.captionText = new GameObject("caption").AddComponent<Text>();
        DropdownUI.AddDropdownOnValueChange(dropdown.transform, rec);
        // Index 1 selects the second option. Only one image name is given, so only the first
        // option gets an image.
        DropdownUI.SetDropdown(dropdown.transform, 1, new[] { "one", "two", "three" }, new[] { "a" });
        Assert.Equal(new[] { "one", "two", "three" }, dropdown.options.Select(o => o.text));
        Assert.Equal("a", dropdown.options[0].image.name);
        Assert.Null(dropdown.options[1].image);
        Assert.Equal("two", dropdown.captionText.text);
        // The selection fires the registered Lua callback with the index, which arrives as a Lua
        // number (1.0).
        Assert.Equal(new object[] { 1.0 }, LuaRec.Calls[0]);

        // Opening the list plays dakai, and clicking the Blocker that closes it plays shouqi.
        ExecuteEvents.Execute(dropdown.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
        GameObject.Find("Blocker").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { "dakai", "shouqi" }, FrameDriver.PlayedClips);
        DropdownUI.DropdownEnabled(dropdown.transform);
        Assert.False(dropdown.enabled);
    }

    [Fact]
    public void ChangeSceneLoadsItAndCallsLuaBack()
    {
        Lobby.Start();
        LuaFunction rec = LuaRec.Start(Lobby.Lua);
        // The recording Lua function is wrapped as an Action so changeScene can call it when the
        // load ends.
        var onDone = (Action)DelegateFactory.CreateDelegate(typeof(Action), rec);
        // A non-async change makes Hall active at once, while the callback runs only after the
        // next frame.
        LuaFramework.SceneManager.changeScene("Hall", false, onDone);
        Assert.Equal("Hall", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        FrameDriver.Step();
        Assert.Single(LuaRec.Calls);

        // An async load reports its target at once; the callback follows the load.
        LuaFramework.SceneManager.changeScene("Game", true, onDone);
        Assert.Equal("Game", LuaFramework.SceneManager.getCurSceneName());
        Assert.True(Lobby.RunUntil(() => LuaRec.Calls.Length == 2, 1));
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ScaleToScreenStretchesTheDesignToTheScreen()
    {
        Scene.Reset();
        FrameDriver.ScreenWidth = 2436;
        FrameDriver.ScreenHeight = 1125;
        Main main = Scene.Build<Main>("Main");
        main.enabled = false;
        ScaleToScreen panel = Scene.Build<ScaleToScreen>("panel");
        panel.transform.localScale = new Vector3(2f, 1f, 1f);
        FrameDriver.Step();
        // The screen aspect 2436/1125 ≈ 2.165, divided by the 1136/640 = 1.775 design aspect,
        // gives an x stretch of about 1.22.
        float stretch = 2436f / 1125f / (1136f / 640f);
        Assert.Equal(stretch, main.transform.localScale.x, 3);
        // The panel's own x scale of 2 is multiplied by the stretch, and y stays 1.
        Assert.Equal(2f * stretch, panel.transform.localScale.x, 3);
        Assert.Equal(1f, panel.transform.localScale.y);
    }

    [Fact]
    public void TheLoadingBarRunsFromTheSavedLoadTimeUntilStopped()
    {
        Lobby.Start();
        File.WriteAllText(Util.dataPath + "loadTime.txt", "12000");
        RunProgress bar = Scene.Build<RunProgress>("RunProgress");
        // About a second of 0.01 s frames from the saved 12000 leaves the bar at 11%.
        FrameDriver.Run(1.05f, 0.01f);
        Assert.StartsWith("温馨提示", bar.tipText.text);
        Assert.Equal("11%", bar.percentage.text);
        Assert.Equal(0.11f, bar.slider.value, 3);
        MessageCenter.Post("RunProgress", "正在加载");
        // StopProgress sets the slider to zero and hides the circles, and the slider stays at zero
        // through the later frames.
        MessageCenter.Post("StopProgress");
        FrameDriver.Step();
        Assert.Equal("正在加载", bar.msgText.text);
        Assert.Equal(0f, bar.slider.value);
        Assert.False(bar.circles.gameObject.activeSelf);
        FrameDriver.Run(1f);
        Assert.Equal(0f, bar.slider.value);
        // Destroying the bar writes a new load time, which the last assertion bounds below the
        // saved 12000.
        UnityEngine.Object.Destroy(bar.gameObject);
        FrameDriver.Step();
        Assert.InRange(int.Parse(File.ReadAllText(Util.dataPath + "loadTime.txt")), 0, 11999);
    }
}
