using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part for one of the two programs and prints the log.
///   cooking: the launcher scene (a GameObject with LauncherPage), run until "Home" has loaded.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string which = args.Length > 0 ? args[0] : "cooking";
        string root = Path.Combine(Path.GetTempPath(), "game-start-" + which);
        FrameDriver.PersistentDataPath = Path.Combine(root, "persistent");
        FrameDriver.DataPath = Path.Combine(root, "data");
        Directory.CreateDirectory(FrameDriver.PersistentDataPath);
        Directory.CreateDirectory(FrameDriver.DataPath);
        switch (which)
        {
            case "cooking":
                return Cooking();
            default:
                Console.Error.WriteLine("usage: Start cooking");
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
}
