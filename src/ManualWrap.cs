using System;
using UnityEngine;
using UnityEngine.Events;
using LuaInterface;
using LuaFramework;

/// <summary>
/// A hand-written Lua function: it reads its arguments from TryCatch.L and sets TryCatch.ret to the number of
/// results it pushed.
/// </summary>
public delegate void ManualFunction(TryCatch info);

/// <summary>
/// Hand-written registrations for the LuaFramework members that take Lua callbacks and have no generated wrap.
/// Each runs through TryCatch, so a C# exception (a wrong argument) becomes a Lua error; the Lua functions become
/// the delegates C# wants through DelegateFactory.
/// </summary>
public static class ManualWrap
{
    public static void Register(LuaState L)
    {
        BeginClass(L, typeof(Main), typeof(MonoBehaviour));
        RegFunction(L, "PendingAction", PendingAction);
        RegFunction(L, "DelayRun", DelayRun);
        RegFunction(L, "ShowMsgBox", ShowMsgBox);
        L.EndClass();

        BeginClass(L, typeof(GameManager), typeof(object));
        RegFunction(L, "ReloadAssetBundles", ReloadAssetBundles);
        L.EndClass();

        BeginClass(L, typeof(ResourceManager), typeof(object));
        RegFunction(L, "LoadAssets", LoadAssets);
        RegFunction(L, "LoadAssetsAsync", LoadAssetsAsync);
        L.EndClass();
    }

    static void BeginClass(LuaState L, Type type, Type baseType)
    {
        TryCatch.classType = type;
        L.BeginClass(type, baseType);
    }

    static void RegFunction(LuaState L, string name, ManualFunction func)
    {
        L.RegFunction(name, new TryCatch(func, name, true).luaCsFunc);
    }

    /// <summary>
    /// The Lua function at idx as a delegate of type T; nil gives null.
    /// </summary>
    static T ToDelegate<T>(int idx) where T : class
    {
        LuaFunction func = ToLua.CheckLuaFunction(TryCatch.L, idx);
        return func == null ? null : DelegateFactory.CreateDelegate(typeof(T), func) as T;
    }

    static void PendingAction(TryCatch info)
    {
        ToLua.CheckArgsCount(TryCatch.L, 1);
        Main.inst.PendingAction(ToDelegate<Action>(1));
    }

    static void DelayRun(TryCatch info)
    {
        ToLua.CheckArgsCount(TryCatch.L, 2);
        Main.inst.DelayRun((float)LuaDLL.luaL_checknumber(TryCatch.L, 1), ToDelegate<Action>(2));
    }

    static void ShowMsgBox(TryCatch info)
    {
        ToLua.CheckArgsCount(TryCatch.L, 3);
        Main.inst.ShowMsgBox(ToLua.CheckString(TryCatch.L, 1), ToDelegate<UnityAction>(2), ToDelegate<UnityAction>(3));
    }

    static void ReloadAssetBundles(TryCatch info)
    {
        ToLua.CheckArgsCount(TryCatch.L, 2);
        GameManager.inst.ReloadAssetBundles(ToLua.CheckStringArray(TryCatch.L, 1), ToLua.CheckLuaFunction(TryCatch.L, 2));
    }

    static void LoadAssets(TryCatch info)
    {
        ToLua.CheckArgsCount(TryCatch.L, 3);
        ResourceManager.LoadAssets(ToLua.CheckString(TryCatch.L, 1), ToLua.CheckStringArray(TryCatch.L, 2), ToLua.CheckLuaFunction(TryCatch.L, 3));
    }

    static void LoadAssetsAsync(TryCatch info)
    {
        ToLua.CheckArgsCount(TryCatch.L, 3);
        ResourceManager.LoadAssetsAsync(ToLua.CheckString(TryCatch.L, 1), ToLua.CheckStringArray(TryCatch.L, 2), ToLua.CheckLuaFunction(TryCatch.L, 3));
    }
}
