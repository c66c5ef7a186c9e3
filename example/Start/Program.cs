using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using LuaFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>
/// The start: does the engine's part for one of the two programs and prints the log.
///   cooking: the launcher scene (a GameObject with LauncherPage), run until "Home" has loaded.
///   lobby: the object holding LuaFramework.Main and UILayer (with its hidden message box) and the shipped
///          StreamingAssets (the Lua bundle zipped from StreamingAssets/lua), run until Lua's Main.Start has run.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string which = args.Length > 0 ? args[0] : "cooking";
        string root = Path.Combine(Path.GetTempPath(), "game-start-" + which);
        FrameDriver.PersistentDataPath = Path.Combine(root, "persistent");
        FrameDriver.DataPath = Path.Combine(root, "data");
        FrameDriver.StreamingAssetsPath = Path.Combine(root, "StreamingAssets");
        Directory.CreateDirectory(FrameDriver.PersistentDataPath);
        Directory.CreateDirectory(FrameDriver.DataPath);
        switch (which)
        {
            case "cooking":
                return Cooking();
            case "lobby":
                return Lobby();
            default:
                Console.Error.WriteLine("usage: Start cooking|lobby");
                return 2;
        }
    }

    static int Cooking()
    {
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene \"" + scene.name + "\" loaded");
        SceneManager.LoadScene("Launcher");
        GameObject launcher = new GameObject("Launcher");
        launcher.AddComponent<LauncherPage>().blaskMask = new GameObject("blaskMask");
        bool home = FrameDriver.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 30f);
        Console.WriteLine(home
            ? "Home loaded after " + Time.time.ToString("0.0") + " s, GameMgr._homePageMoudle = " + GameMgr._homePageMoudle
            : "Home did not load");
        return home ? 0 : 1;
    }

    static int Lobby()
    {
        ShipStreamingAssets(FrameDriver.StreamingAssetsPath);
        GameObject main = new GameObject("Main");
        main.AddComponent<Main>();
        UILayer layer = main.AddComponent<UILayer>();
        layer.UIRoot = new GameObject("UIRoot").transform;
        layer.UIRoot.SetParent(main.transform, false);
        layer.msgBox = new GameObject("MsgBox").transform;
        layer.msgBox.SetParent(layer.UIRoot, false);
        new GameObject("Message").AddComponent<Text>().transform.SetParent(layer.msgBox, false);
        new GameObject("ok").AddComponent<Button>().transform.SetParent(layer.msgBox, false);
        new GameObject("no").AddComponent<Button>().transform.SetParent(layer.msgBox, false);
        layer.msgBox.gameObject.SetActive(false);
        // Lua starts on a worker thread: frames run at about the engine's pace until it is done, bounded in real time.
        Stopwatch clock = Stopwatch.StartNew();
        while (!LuaManager.isStartOk && clock.Elapsed.TotalSeconds < 30)
        {
            FrameDriver.Step();
            Thread.Sleep(15);
        }
        FrameDriver.RunFrames(2);
        Console.WriteLine(LuaManager.isStartOk
            ? "Lua started after " + Time.frameCount + " frames; the log is in " + Util.logPath
            : "Lua did not start");
        return LuaManager.isStartOk ? 0 : 1;
    }

    /// <summary>The data shipped beside the program, with StreamingAssets/lua zipped into the Lua bundle lua.u3d.</summary>
    static void ShipStreamingAssets(string to)
    {
        string from = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        if (Directory.Exists(to))
        {
            Directory.Delete(to, true);
        }
        Directory.CreateDirectory(to);
        File.Copy(Path.Combine(from, "AssetsList.ini"), Path.Combine(to, "AssetsList.ini"));
        ZipFile.CreateFromDirectory(Path.Combine(from, "lua"), Path.Combine(to, "lua.u3d"));
    }
}
