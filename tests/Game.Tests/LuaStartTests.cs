/*
 * Builds the lobby the way a fresh app process would and tests its start-up. Lobby.New disposes
 * any previous Lua state and recreates the temp data folders with the shipped asset list and a
 * zipped Lua bundle. It also replaces the LuaFramework singletons, clears ResourceManager's static
 * caches, and builds Main with UILayer and a hidden dialog. Lobby.Start then steps frames until
 * Lua reports it has started. The tests cover the copy into the data folder, app events reaching
 * Lua, Main's deferred work, bundle reloading, LuaManager calls and the splash fade.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using LuaFramework;
using LuaInterface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The lobby as a new app process starts it: a fresh engine on the lobby's folders (one per test run, since Util and
/// GameManager keep their paths in statics), the shipped StreamingAssets with the Lua bundle zipped from
/// StreamingAssets/lua, new LuaFramework singletons, and the object holding Main and UILayer with its hidden dialog.
/// </summary>
public static class Lobby
{
    /// <summary>
    /// The process id keeps concurrent test runs from sharing one folder.
    /// </summary>
    static readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests", "lobby-" + Environment.ProcessId);

    public static Main New(bool keepData = false)
    {
        // The old Lua state is disposed before its LuaManager is replaced. On the first call there
        // is none, hence the null check.
        LuaManager.inst.lua?.Dispose();
        Scene.Reset();
        // With keepData the data folder from the previous start survives, which the second-start
        // copy tests rely on.
        if (!keepData && Directory.Exists(Root))
            Directory.Delete(Root, true);
        FrameDriver.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Root, "persistent")).FullName;
        FrameDriver.StreamingAssetsPath = Directory.CreateDirectory(Path.Combine(Root, "streaming")).FullName;
        string from = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        File.Copy(Path.Combine(from, "AssetsList.ini"), Path.Combine(FrameDriver.StreamingAssetsPath, "AssetsList.ini"), true);
        // CreateFromDirectory fails if the archive already exists, so a lua.u3d left over by
        // keepData is removed first.
        File.Delete(Path.Combine(FrameDriver.StreamingAssetsPath, "lua.u3d"));
        ZipFile.CreateFromDirectory(Path.Combine(from, "lua"), Path.Combine(FrameDriver.StreamingAssetsPath, "lua.u3d"));
        Fresh<Util>();
        LuaLoader.inst = Fresh<LuaLoader>();
        LuaManager.inst = Fresh<LuaManager>();
        // isStartOk is static, so it is cleared here so that Start's wait observes this start, not
        // an earlier one.
        LuaManager.isStartOk = false;
        GameManager.inst = Fresh<GameManager>();
        // A new process holds no bundles or assets from an earlier one.
        foreach (FieldInfo f in typeof(ResourceManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            (f.GetValue(null) as IDictionary)?.Clear();
        Main main = Scene.Build<Main>("Main");
        UILayer layer = main.gameObject.AddComponent<UILayer>();
        layer.msgBox = new GameObject("msgBox").transform;
        layer.msgBox.SetParent(main.transform, false);
        // The dialog gets a Message text and ok and no buttons, the children the dialog test looks
        // up by name.
        foreach (string name in new[] { "Message", "ok", "no" })
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(layer.msgBox, false);
            if (name == "Message") child.AddComponent<Text>(); else child.AddComponent<Button>();
        }
        layer.msgBox.gameObject.SetActive(false);
        Scene.Fill(layer);
        return main;
    }

    /// <summary>A new instance made by T's private constructor, after T's own static one.</summary>
    static T Fresh<T>()
    {
        // RunClassConstructor runs the static constructor only if it has not run yet. It ensures
        // the type is initialised but does not reset its statics.
        RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
        // The true argument lets Activator use a non-public constructor.
        return (T)Activator.CreateInstance(typeof(T), true);
    }

    /// <summary>New, then frames until Lua has started (Lua starts on a worker thread).</summary>
    public static Main Start(bool keepData = false)
    {
        Main main = New(keepData);
        // Frames keep being stepped until Lua signals success, up to RunUntil's default of 20
        // seconds.
        Assert.True(RunUntil(() => LuaManager.isStartOk), "Lua did not start");
        return main;
    }

    public static bool RunUntil(Func<bool> done, double seconds = 20)
    {
        // The condition is checked before each frame, false is returned once the time budget
        // passes, and a 1 ms sleep between frames gives worker threads time to run.
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
                return false;
            FrameDriver.Step();
            Thread.Sleep(1);
        }
        return true;
    }

    public static LuaState Lua { get { return LuaManager.inst.lua; } }

    public static bool Logged(string text)
    {
        // EndsWith ignores whatever prefix a log line carries, so callers pass only the end of the
        // message.
        return FrameDriver.Logs.Any(l => l.EndsWith(text));
    }
}

public class LuaStartTests
{
    [Fact]
    public void LobbyStartCopiesTheDataAndRunsMainLua()
    {
        Main main = Lobby.Start();
        foreach (string file in new[] { "AssetsList.ini", "lua.u3d" })
            Assert.Equal(File.ReadAllBytes(Path.Combine(FrameDriver.StreamingAssetsPath, file)), File.ReadAllBytes(Util.dataPath + file));
        Assert.Equal(ResBuildTime.BuildTime, File.ReadAllText(Util.dataPath + "buildtime.txt"));
        // The log line right after the big-version flag is set to false must be Main.Start.
        int flag = FrameDriver.Logs.FindIndex(l => l.EndsWith("[Lua] Main.SetBigVersionUpdateFlag false"));
        Assert.True(flag >= 0 && FrameDriver.Logs[flag + 1].EndsWith("[Lua] Main.Start"));
        Assert.Contains("[Lua] Main.Start", File.ReadAllText(Util.logPath));
        Assert.NotNull(main.GetComponent<LuaLooper>());
        Assert.Same(main.GetComponent<UILayer>().UIRoot, main.UIRoot);
    }

    [Fact]
    public void SecondStartCopiesOnlyWhenTheBuildStampIsStale()
    {
        Lobby.Start();
        // A marker version written into the data copy shows whether the next start overwrites it.
        File.WriteAllText(Util.dataPath + "AssetsList.ini", "AssetsVersion=9\nlua.u3d=1\n");
        // With the same build stamp, the data copy is left alone.
        Lobby.Start(keepData: true);
        Assert.StartsWith("AssetsVersion=9", File.ReadAllText(Util.dataPath + "AssetsList.ini"));
        // An old stamp makes the next start copy the shipped files again and write the current
        // stamp.
        File.WriteAllText(Util.dataPath + "buildtime.txt", "2017-01-01 00:00:00");
        Lobby.Start(keepData: true);
        Assert.StartsWith("AssetsVersion=2", File.ReadAllText(Util.dataPath + "AssetsList.ini"));
        Assert.Equal(ResBuildTime.BuildTime, File.ReadAllText(Util.dataPath + "buildtime.txt"));
    }

    [Fact]
    public void AVideoInTheAssetsListIsCopiedAsItIsAndLuaStarts()
    {
        Lobby.New();
        byte[] video = { 0, 0, 0, 24, 102, 116, 121, 112 };
        File.WriteAllBytes(Path.Combine(FrameDriver.StreamingAssetsPath, "intro.mp4"), video);
        // Listing the file in the shipped AssetsList.ini is what makes start-up copy it unchanged.
        File.AppendAllText(Path.Combine(FrameDriver.StreamingAssetsPath, "AssetsList.ini"), "\nintro.mp4=1\n");
        Assert.True(Lobby.RunUntil(() => LuaManager.isStartOk, 5), "Lua did not start");
        Assert.Equal(video, File.ReadAllBytes(Util.dataPath + "intro.mp4"));
    }

    [Fact]
    public void AppEventsReachLuaAndTheBackKeyOnlyOnceLuaHasStarted()
    {
        Main main = Lobby.New();
        // This Escape comes before Lua has started and produces no OnMenuBack. The final list
        // holds only one, from the later Escape.
        FrameDriver.KeyUp(KeyCode.Escape);
        FrameDriver.Step();
        Assert.True(Lobby.RunUntil(() => LuaManager.isStartOk));
        FrameDriver.SendApplicationPause(true);
        FrameDriver.SendApplicationPause(false);
        FrameDriver.KeyUp(KeyCode.Escape);
        FrameDriver.Step();
        // The pay result arrives as a Unity message to Main and reaches Lua with its argument.
        main.gameObject.SendMessage("OnPayResponse", "order-7");
        string[] lua = FrameDriver.Logs.Where(l => l.Contains("[Lua] Main.On")).Select(l => l.Substring(l.IndexOf("Main.On"))).ToArray();
        Assert.Equal(new[] { "Main.OnPause", "Main.OnResume", "Main.OnMenuBack", "Main.OnPayResponse order-7" }, lua);
    }

    [Fact]
    public void MainRunsLuaWorkOnTheNextFrameAfterItsDelayAndFromItsDialog()
    {
        Main main = Lobby.Start();
        Lobby.Lua.DoString(@"
            local M, log = LuaFramework.Main, LuaFramework.Util.Log
            M.PendingAction(function() log('pending') end)
            M.DelayRun(0.5, function() log('delayed') end)
            M.ShowMsgBox('Retry?', function() log('ok') end, function() log('no') end)");
        Transform box = main.transform.Find("msgBox");
        Assert.True(main.isShowMsgBox);
        Assert.Equal("Retry?", box.Find("Message").GetComponent<Text>().text);
        Assert.False(Lobby.Logged("pending"));
        FrameDriver.Step();
        Assert.True(Lobby.Logged("pending"));
        // 0.4 s is short of the 0.5 s delay, and the further 0.2 s passes it.
        FrameDriver.Run(0.4f);
        Assert.False(Lobby.Logged("delayed"));
        FrameDriver.Run(0.2f);
        Assert.True(Lobby.Logged("delayed"));
        // Pressing no runs only the no callback and closes the dialog.
        box.Find("no").GetComponent<Button>().onClick.Invoke();
        Assert.False(main.isShowMsgBox);
        Assert.True(Lobby.Logged("no") && !Lobby.Logged("ok"));
        // DelayRun needs the delay first, so a function in its place is a Lua error.
        Assert.Throws<LuaException>(() => Lobby.Lua.DoString("LuaFramework.Main.DelayRun(function() end)"));

        // A DelayRun from a queued action runs; an action that throws leaves the others run once.
        Lobby.Lua.DoString(@"n = 0
            LuaFramework.Main.DelayRun(0.1, function() n = n + 1 end)
            LuaFramework.Main.PendingAction(function() n = n + 10 LuaFramework.Main.DelayRun(0.1, function() n = n + 100 end) end)
            LuaFramework.Main.PendingAction(function() error('boom') end)");
        // The direct DelayRun adds 1, and the first action adds 10 and schedules a DelayRun that
        // adds 100. The erroring action stops neither, giving 111, and a repeated run of any of
        // them would change the sum.
        FrameDriver.Run(0.5f);
        Assert.Equal(111.0, Convert.ToDouble(Lobby.Lua.DoString("return n")[0]));

        bool ok = false;
        // A Main with no dialog built calls the OK callback straight away.
        Scene.New<Main>().ShowMsgBox("no dialog", () => ok = true, null);
        Assert.True(ok);
    }

    [Fact]
    public void GameManagerReloadsBundlesForLuaAndKeepsTheLoadTime()
    {
        Lobby.Start();
        // With lua.u3d deleted, the reload must make it reappear in the data folder.
        File.Delete(Util.dataPath + "lua.u3d");
        Lobby.Lua.DoString("LuaFramework.GameManager.ReloadAssetBundles({ 'lua.u3d' }, function() Reloaded = true end)");
        Assert.True(Lobby.RunUntil(() => (bool?)Lobby.Lua.DoString("return Reloaded == true")[0] == true));
        Assert.True(File.Exists(Util.dataPath + "lua.u3d"));

        File.WriteAllText(Util.dataPath + "loadTime.txt", "1234");
        Assert.Equal(1234, GameManager.BeginLoadTime());
        // EndLoadTime stores a new time, below the saved 1234 here, and BeginLoadTime returns that
        // value next.
        GameManager.EndLoadTime();
        int kept = int.Parse(File.ReadAllText(Util.dataPath + "loadTime.txt"));
        Assert.InRange(kept, 0, 1233);
        Assert.Equal(kept, GameManager.BeginLoadTime());
    }

    [Fact]
    public void LuaManagerCallsLuaAndCloses()
    {
        Main main = Lobby.Start();
        // Defines the hooks that ClearModuleLuaPath and LoadModuleLuaPath call, each recording
        // into Paths, plus a function to call by dotted name.
        Lobby.Lua.DoString("function vModuleLuaPathClear() Paths = 'cleared' end function _vModuleLualoadedFinish(p) Paths = Paths .. ',' .. p end function Main.Twice(n) return n * 2 end");
        Assert.Equal(6.0, LuaManager.inst.CallFunction("Main.Twice", 3)[0]);
        Assert.Equal(8.0, LuaManager.GetFunction("Main.Twice").Call(4)[0]);
        // A name with no Lua function gives null rather than throwing.
        Assert.Null(LuaManager.inst.CallFunction("Main.Missing"));
        LuaManager.inst.ClearModuleLuaPath();
        LuaManager.inst.LoadModuleLuaPath("Poker");
        // The clear hook ran first, then the load hook received the module name.
        Assert.Equal("cleared,Poker", Lobby.Lua.DoString("return Paths")[0]);
        LuaManager.inst.LuaGC();
        // After Close and one frame, the state is gone, LuaLooper is removed, and calls return
        // null.
        LuaManager.inst.Close();
        FrameDriver.Step();
        Assert.Null(LuaManager.inst.lua);
        Assert.Null(main.GetComponent<LuaLooper>());
        Assert.Null(LuaManager.inst.CallFunction("Main.Twice", 1));
    }

    [Fact]
    public void SplashHidesTheLoadingViewThenFadesItIn()
    {
        lanch splash = Scene.New<lanch>();
        Transform view = splash._main.transform;
        // Builds the Canvas/UICamera/LoadingView chain under the splash's main object, where the
        // image and animator are placed.
        foreach (string name in "Canvas/UICamera/LoadingView".Split('/'))
        {
            Transform child = new GameObject(name).transform;
            child.SetParent(view, false);
            view = child;
        }
        Image image = Scene.Build<Image>("bg", view);
        Animator anim = Scene.Build<Animator>("anim", view);
        // After the first frame the image is fully transparent, and the animator and the main
        // picture are hidden.
        FrameDriver.Step();
        Assert.Equal(0f, image.canvasRenderer.GetAlpha(), 3);
        Assert.False(anim.gameObject.activeSelf);
        Assert.False(splash._mainPic.activeSelf);
        Assert.True(splash._main.activeSelf);
        // The image then fades in, reaching about 0.75 alpha after 0.75 s.
        FrameDriver.Run(0.75f);
        Assert.InRange(image.canvasRenderer.GetAlpha(), 0.7f, 0.8f);
        FrameDriver.Run(1f);
        Assert.Equal(1.5f, image.canvasRenderer.GetAlpha(), 3);
    }
}
