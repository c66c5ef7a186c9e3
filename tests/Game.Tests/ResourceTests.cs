/*
 * Tests ResourceManager against a zip archive written as res_ui.u3d in Util.dataPath. It covers
 * asset loads by "ui/..." names, prefabs placed under Main's UIRoot or a given parent, Lua's
 * LoadAssets and LoadAssetsAsync, and bundle bookkeeping by md5.
 */
using System.IO;
using System.IO.Compression;
using LuaFramework;
using UnityEngine;
using Xunit;

public class ResourceTests
{
    /// <summary>The bundle res_ui.u3d in the app's data, as ResourceManager finds it for "ui/..." names.</summary>
    static void MakeBundle()
    {
        // Only tips.txt has content ("Welcome"); the other entries are empty and only need to
        // exist.
        using (ZipArchive zip = ZipFile.Open(Util.dataPath + "res_ui.u3d", ZipArchiveMode.Create))
        {
            foreach (string entry in new[] { "Panel.prefab", "logo.png", "tips.txt" })
                using (StreamWriter w = new StreamWriter(zip.CreateEntry(entry).Open()))
                    w.Write(entry == "tips.txt" ? "Welcome" : "");
        }
    }

    [Fact]
    public void ResourceManagerLoadsAssetsAndPrefabsFromABundle()
    {
        Main main = Lobby.Start();
        MakeBundle();
        Assert.Equal("Welcome", ((TextAsset)ResourceManager.LoadAsset("ui/hall", "tips")).text);
        Assert.NotNull(ResourceManager.LoadAsset<Sprite>("ui/hall", "logo"));
        // A name with no entry gives null.
        Assert.Null(ResourceManager.LoadAsset("ui/hall", "none"));
        Transform panel = ResourceManager.LoadPrefab("ui/hall", "Panel");
        Assert.Equal("Panel", panel.name);
        Assert.Same(main.UIRoot, panel.parent);
        // Given a parent and a name, the new instance takes the name "Tips".
        Assert.Equal("Tips", ResourceManager.LoadPrefab("ui/hall", "Panel", panel, "Tips").name);

        Lobby.Lua.DoString(@"
            local R = LuaFramework.ResourceManager
            local function got(name) return function(list) _G[name] = list.Length .. tostring(list[0] ~= nil) .. tostring(list[1] ~= nil) end end
            R.LoadAssets('ui/hall', { 'tips', 'missing' }, got('Now'))
            R.LoadAssetsAsync('ui/hall', { 'logo', 'missing' }, got('Later'))");
        // Each callback records the list length and whether entries 0 and 1 are set, so
        // "2truefalse" means the missing name left a null slot. LoadAssets answers at once, while
        // LoadAssetsAsync answers only after frames run.
        Assert.Equal("2truefalse", Lobby.Lua.DoString("return Now")[0]);
        Assert.Null(Lobby.Lua.DoString("return Later")[0]);
        FrameDriver.RunFrames(3);
        Assert.Equal("2truefalse", Lobby.Lua.DoString("return Later")[0]);
        ResourceManager.UnloadBundle("res_ui");

        // Each game module's prefab folders lie under that module's own folder.
        foreach (string module in new[] { "DaQing4RenMaJiang", "DongBei2RenMaJiang", "LeFanDouDiZhu" })
        {
            AppInfo.moduleName = module;
            // GetCurrentGameModulePrefabPath is checked for three modules, and moduleName is set
            // back afterwards because it is static.
            Assert.All(AppConst.GetCurrentGameModulePrefabPath(), p => Assert.StartsWith("Assets/_GameModule/" + module + "/", p));
        }
        AppInfo.moduleName = "DaQing4RenMaJiang";
    }

    [Fact]
    public void BundlesCountAsLoadedOnlyWithTheirMd5UntilUnloaded()
    {
        Lobby.Start();
        MakeBundle();
        AssetBundle bundle = AssetBundle.LoadFromFile(Util.dataPath + "res_ui.u3d");
        // Added with a null md5, the bundle does not count as loaded. Added with "M1", it counts
        // only for that md5, whether the name is given with or without ".u3d". After the unload, a
        // prefab taken from it reads as destroyed.
        ResourceManager.AddBundle("res_ui.u3d", bundle, null, false);
        Assert.False(ResourceManager.IsLoaded("res_ui.u3d", null));
        ResourceManager.AddBundle("res_ui.u3d", bundle, "M1", true);
        Assert.True(ResourceManager.IsLoaded("res_ui", "M1"));
        Assert.False(ResourceManager.IsLoaded("res_ui", "M2"));
        GameObject prefab = ResourceManager.LoadAsset<GameObject>("ui/x", "Panel");
        ResourceManager.UnloadBundle("res_ui.u3d");
        Assert.False(ResourceManager.IsLoaded("res_ui", "M1"));
        Assert.True(prefab == null);
    }
}
