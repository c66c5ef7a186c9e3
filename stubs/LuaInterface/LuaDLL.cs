// Stand-in for the tolua runtime (C# side of the Lua binding): LuaDLL over KeraLua's native Lua 5.4, and the small types.
using System;
using KeraLua;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr L);

    public enum LuaTypes
    {
        LUA_TNONE = -1, LUA_TNIL = 0, LUA_TBOOLEAN = 1, LUA_TLIGHTUSERDATA = 2, LUA_TNUMBER = 3,
        LUA_TSTRING = 4, LUA_TTABLE = 5, LUA_TFUNCTION = 6, LUA_TUSERDATA = 7, LUA_TTHREAD = 8,
    }

    public enum LuaGCOptions
    {
        LUA_GCSTOP = 0, LUA_GCRESTART = 1, LUA_GCCOLLECT = 2, LUA_GCCOUNT = 3, LUA_GCCOUNTB = 4, LUA_GCSTEP = 5,
    }

    public class LuaException : Exception
    {
        public LuaException(string msg) : base(msg)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class NoToLuaAttribute : Attribute
    {
    }

    // Errors are never raised with lua_error from C# (a longjmp across managed frames). The functions below record the
    // message as pending; the trampoline that called the C# function returns a sentinel and the Lua-side wrapper
    // raises it with error() (see LuaState.Invoke).
    public static class LuaDLL
    {
        [ThreadStatic] internal static string pendingError;

        internal static Lua Get(IntPtr L)
        {
            return Lua.FromIntPtr(L);
        }

        public static int toluaL_exception(IntPtr L, Exception e, string msg = null)
        {
            pendingError = msg ?? e.Message;
            return 0;
        }

        public static int luaL_throw(IntPtr L, string msg)
        {
            pendingError = msg;
            return 0;
        }

        public static int tolua_argerror(IntPtr L, int narg, string msg)
        {
            string m = "bad argument #" + narg + " (" + msg + ")";
            pendingError = m;
            Get(L).PushString(m);
            return 1;
        }

        public static int lua_gettop(IntPtr L) { return Get(L).GetTop(); }
        public static void lua_pop(IntPtr L, int n) { Get(L).Pop(n); }
        public static LuaTypes lua_type(IntPtr L, int idx) { return (LuaTypes)Get(L).Type(idx); }

        public static string lua_tostring(IntPtr L, int idx)
        {
            Lua l = Get(L);
            if (!l.IsStringOrNumber(idx))
            {
                return null;
            }
            // The conversion works on a copy, so a number at idx stays a number; the native
            // lua_tolstring behind tolua's lua_tostring turns it into a string in place.
            l.PushCopy(idx);
            string s = l.ToString(-1, false);
            l.Pop(1);
            return s;
        }

        public static double lua_tonumber(IntPtr L, int idx) { return Get(L).ToNumber(idx); }

        public static double luaL_checknumber(IntPtr L, int idx)
        {
            Lua l = Get(L);
            if (!l.IsNumber(idx))
            {
                // Throws a managed LuaException, where tolua's native luaL_checknumber raises a
                // Lua error.
                throw new LuaException("bad argument #" + idx + " (number expected, got " + l.TypeName(idx) + ")");
            }
            return l.ToNumber(idx);
        }

        public static bool luaL_checkboolean(IntPtr L, int idx)
        {
            Lua l = Get(L);
            if (l.Type(idx) != LuaType.Boolean)
            {
                throw new LuaException("bad argument #" + idx + " (boolean expected, got " + l.TypeName(idx) + ")");
            }
            return l.ToBoolean(idx);
        }

        public static void lua_pushnil(IntPtr L) { Get(L).PushNil(); }
        public static void lua_pushboolean(IntPtr L, bool b) { Get(L).PushBoolean(b); }
        public static void lua_pushinteger(IntPtr L, long n) { Get(L).PushInteger(n); }
        public static void lua_pushnumber(IntPtr L, double n) { Get(L).PushNumber(n); }

        public static void lua_pushstring(IntPtr L, string s)
        {
            if (s == null)
            {
                Get(L).PushNil();
            }
            else
            {
                Get(L).PushString(s);
            }
        }

        // Each luaopen_* leaves a library table of its name in package.loaded (and in globals for plain names).
        public static int luaopen_bit(IntPtr L) { return LuaLibs.OpenBit(L); }
        public static int luaopen_cjson(IntPtr L) { return LuaLibs.OpenCJson(L, "cjson", false); }
        public static int luaopen_cjson_safe(IntPtr L) { return LuaLibs.OpenCJson(L, "cjson.safe", true); }
        /// <summary>
        /// pb, sproto.core, protobuf.c, lpeg and socket.core open as empty tables, without any of
        /// the functions the real native libraries register.
        /// </summary>
        public static int luaopen_pb(IntPtr L) { return LuaLibs.OpenEmpty(L, "pb"); }
        public static int luaopen_sproto_core(IntPtr L) { return LuaLibs.OpenEmpty(L, "sproto.core"); }
        public static int luaopen_protobuf_c(IntPtr L) { return LuaLibs.OpenEmpty(L, "protobuf.c"); }
        public static int luaopen_lpeg(IntPtr L) { return LuaLibs.OpenEmpty(L, "lpeg"); }
        public static int luaopen_socket_core(IntPtr L) { return LuaLibs.OpenEmpty(L, "socket.core"); }
    }
}
