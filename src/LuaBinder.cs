using LuaInterface;

/// <summary>
/// Registers the wrap classes in the build. Each puts its class under its full type name, the name its Lua
/// callers use (LuaFramework.Util, LuaFramework.WWWRequest, GameVoice).
/// </summary>
public static class LuaBinder
{
    public static void Bind(LuaState L)
    {
        LuaFramework_UtilWrap.Register(L);
        LuaFramework_WWWRequestWrap.Register(L);
        GameVoiceWrap.Register(L);
    }
}
