// Stand-in for the publisher's ad SDK (ModuleManager): records the module the game says it entered.
using UnityEngine;

public class ModuleManager
{
    private static ModuleManager instance;

    static ModuleManager()
    {
        FrameDriver.Resetting += delegate { instance = null; };
    }

    public static ModuleManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ModuleManager();
            }
            return instance;
        }
    }

    /// <summary>The module last entered (null before any).</summary>
    public string current { get; private set; }

    public void EnterModule(string module, bool showAds = false)
    {
        current = module;
    }
}
