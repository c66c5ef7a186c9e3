/*
 * Makes the static members of LuaFramework.Util callable from Lua scripts as a single class table.
 * Each Util function, field getter and field setter has its own static callback. Register binds
 * each callback to a Lua name between BeginClass and EndClass. When a script uses that name, the
 * callback checks and reads its arguments from the Lua stack, calls the matching Util member,
 * pushes any results and returns how many it pushed. Function and setter callbacks turn any
 * exception into a Lua error through toluaL_exception, while the getters and __tostring run
 * unguarded. The only shared state is Util's static fields, which the RegVar pairs read and write.
 */
using System;
using LuaInterface;

/// <summary>
/// Has no fields or instance members; every method is static and only forwards between the Lua
/// stack and LuaFramework.Util.
/// </summary>
public class LuaFramework_UtilWrap
{
	/// <summary>
	/// Must run on a LuaState before any script touches the Util table. Adding a binding means
	/// writing a callback below and registering it here, inside the BeginClass and EndClass pair.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		// Opens the class entry for LuaFramework.Util and declares System.Object as its base type;
		// every registration until EndClass attaches to this entry.
		L.BeginClass(typeof(LuaFramework.Util), typeof(System.Object));
		// Each RegFunction call maps the Lua-side name, which is what scripts call, to a callback.
		// Changing the string breaks any script using the old name, even if the callback stays the
		// same.
		L.RegFunction("GetAllSectionsItems", GetAllSectionsItems);
		L.RegFunction("GetSectionsValue", GetSectionsValue);
		L.RegFunction("Vibrate", Vibrate);
		L.RegFunction("IsNullOrEmpty", IsNullOrEmpty);
		L.RegFunction("WriteAllLines", WriteAllLines);
		L.RegFunction("Int", Int);
		L.RegFunction("Float", Float);
		L.RegFunction("Long", Long);
		L.RegFunction("Random", Random);
		L.RegFunction("RandomF", RandomF);
		L.RegFunction("Uid", Uid);
		L.RegFunction("GetTime", GetTime);
		L.RegFunction("Md5", Md5);
		L.RegFunction("Base64", Base64);
		// Lua names are case sensitive, so "md5" and "Md5" are separate entries that reach two
		// different Util methods.
		L.RegFunction("md5", md5);
		L.RegFunction("md5file", md5file);
		L.RegFunction("SaveToPlayerPrefs", SaveToPlayerPrefs);
		L.RegFunction("GetFromPlayerPrefs", GetFromPlayerPrefs);
		L.RegFunction("ClearChild", ClearChild);
		L.RegFunction("ClearMemory", ClearMemory);
		L.RegFunction("UnloadUnusedAssets", UnloadUnusedAssets);
		L.RegFunction("UObjectDestroyed", UObjectDestroyed);
		L.RegFunction("GetPlatform", GetPlatform);
		L.RegFunction("HasFile", HasFile);
		L.RegFunction("RemoveFile", RemoveFile);
		L.RegFunction("RenameFile", RenameFile);
		L.RegFunction("ToUTF8Bytes", ToUTF8Bytes);
		L.RegFunction("FromUTF8Bytes", FromUTF8Bytes);
		L.RegFunction("GetAppVersion", GetAppVersion);
		L.RegFunction("LoadAccount", LoadAccount);
		L.RegFunction("SaveAccount", SaveAccount);
		L.RegFunction("EncodeNonAsciiCharacters", EncodeNonAsciiCharacters);
		L.RegFunction("DecodeEncodedNonAsciiCharacters", DecodeEncodedNonAsciiCharacters);
		L.RegFunction("LoadFileByXXTea", LoadFileByXXTea);
		L.RegFunction("SaveFileByXXTea", SaveFileByXXTea);
		L.RegFunction("ReadFile", ReadFile);
		L.RegFunction("WriteFile", WriteFile);
		L.RegFunction("WriteBytes", WriteBytes);
		L.RegFunction("ReadBytes", ReadBytes);
		L.RegFunction("CreateDirectory", CreateDirectory);
		L.RegFunction("DeleteDirectory", DeleteDirectory);
		L.RegFunction("HasDirectory", HasDirectory);
		L.RegFunction("PlayerRequestOrderid", PlayerRequestOrderid);
		L.RegFunction("PlayerBuyProduct", PlayerBuyProduct);
		L.RegFunction("ClearDirectory", ClearDirectory);
		L.RegFunction("Log", Log);
		L.RegFunction("LogWarning", LogWarning);
		L.RegFunction("LogError", LogError);
		L.RegFunction("LogException", LogException);
		L.RegFunction("CallMethod", CallMethod);
		L.RegFunction("ParseIpFromHost", ParseIpFromHost);
		L.RegFunction("CheckRuntimeFile", CheckRuntimeFile);
		L.RegFunction("GetUUID", GetUUID);
		L.RegFunction("CheckEnvironment", CheckEnvironment);
		L.RegFunction("GetIPAddress", GetIPAddress);
		L.RegFunction("GetTimeFormat", GetTimeFormat);
		L.RegFunction("CopyClipboard", CopyClipboard);
		L.RegFunction("GetTextFromClipboard", GetTextFromClipboard);
		L.RegFunction("GetRootCanvasRect", GetRootCanvasRect);
		L.RegFunction("GetDeviceInfo", GetDeviceInfo);
		// Binds the __tostring metamethod, which Lua's tostring and print consult, to Lua_ToString
		// rather than to a Util method.
		L.RegFunction("__tostring", Lua_ToString);
		// Each RegVar pairs a getter and a setter for one Util static field. Reading the name from
		// Lua runs the getter, and assigning to it runs the setter.
		L.RegVar("appPath", get_appPath, set_appPath);
		L.RegVar("dataPath", get_dataPath, set_dataPath);
		L.RegVar("userPath", get_userPath, set_userPath);
		L.RegVar("assetPath", get_assetPath, set_assetPath);
		L.RegVar("wwwPath", get_wwwPath, set_wwwPath);
		L.RegVar("hasLog", get_hasLog, set_hasLog);
		L.RegVar("logPath", get_logPath, set_logPath);
		L.RegVar("isPlayClickEffect", get_isPlayClickEffect, set_isPlayClickEffect);
		L.RegVar("m_JavaActivity", get_m_JavaActivity, set_m_JavaActivity);
		// A null setter leaves IsEditorMode, NetAvailable and IsWifi readable but not assignable
		// from Lua, and no setter callbacks exist for them.
		L.RegVar("IsEditorMode", get_IsEditorMode, null);
		L.RegVar("NetAvailable", get_NetAvailable, null);
		L.RegVar("IsWifi", get_IsWifi, null);
		// Closes the class entry opened by BeginClass; the two calls must stay paired around all
		// registrations for this class.
		L.EndClass();
	}

	/// <summary>
	/// The attribute marks the method as a LuaCSFunction callback invoked from native Lua code,
	/// which ahead-of-time compiled players need in order to give each static callback a native
	/// entry point.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetAllSectionsItems(IntPtr L)
	{
		try
		{
			// Raises a Lua error unless exactly two arguments were passed, so a missing or extra
			// argument fails before Util is reached.
			ToLua.CheckArgsCount(L, 2);
			// CheckString raises a Lua error if stack slot 1, the first Lua argument, cannot be
			// read as a string.
			System.String arg0 = ToLua.CheckString(L, 1);
			string arg1 = ToLua.CheckString(L, 2);
			System.String o = LuaFramework.Util.GetAllSectionsItems(arg0, arg1);
			// Pushes the result string; the returned 1 tells Lua how many values this call
			// produced.
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			// Converts the caught exception into a Lua error on this state, and its return value
			// becomes the callback's result.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetSectionsValue(IntPtr L)
	{
		try
		{
			// Requires exactly three arguments, read from slots 1 to 3 and passed to Util in that
			// same order.
			ToLua.CheckArgsCount(L, 3);
			System.String arg0 = ToLua.CheckString(L, 1);
			string arg1 = ToLua.CheckString(L, 2);
			string arg2 = ToLua.CheckString(L, 3);
			System.String o = LuaFramework.Util.GetSectionsValue(arg0, arg1, arg2);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Vibrate(IntPtr L)
	{
		try
		{
			// Takes no arguments, so even one argument from Lua fails the count check.
			ToLua.CheckArgsCount(L, 0);
			LuaFramework.Util.Vibrate();
			// Returning zero means the Lua call yields no values.
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int IsNullOrEmpty(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// The string is checked here, so a non-string argument raises a Lua error before
			// Util.IsNullOrEmpty can report on it.
			System.String arg0 = ToLua.CheckString(L, 1);
			System.Boolean o = LuaFramework.Util.IsNullOrEmpty(arg0);
			// The Boolean result arrives in Lua as a real boolean, not as 0 or 1.
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int WriteAllLines(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			System.String arg0 = ToLua.CheckString(L, 1);
			// CheckStringArray converts the second Lua argument into a string[]; a value it cannot
			// convert raises a Lua error.
			System.String[] arg1 = ToLua.CheckStringArray(L, 2);
			LuaFramework.Util.WriteAllLines(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Int(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// ToVarObject takes a Lua value of any type and passes it on as an object, so no type
			// check happens here. Any conversion rules belong to Util.Int.
			System.Object arg0 = ToLua.ToVarObject(L, 1);
			System.Int32 o = LuaFramework.Util.Int(arg0);
			// The Int32 result is pushed as a Lua integer.
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Float(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.Object arg0 = ToLua.ToVarObject(L, 1);
			System.Single o = LuaFramework.Util.Float(arg0);
			// The float is widened to a double for Lua without loss, though it keeps float
			// precision. For example, 0.1f arrives as 0.100000001490116.
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Long(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.Object arg0 = ToLua.ToVarObject(L, 1);
			// The Int64 result is converted to a double by lua_pushnumber. Magnitudes up to 2^53
			// stay exact, but larger ones round, so 9007199254740993 arrives in Lua as
			// 9007199254740992.
			System.Int64 o = LuaFramework.Util.Long(arg0);
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Random(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// luaL_checknumber returns a double and the int cast truncates toward zero. For
			// example, 3.9 becomes 3 and -2.7 becomes -2 before Util.Random sees them.
			System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
			// The second bound is truncated the same way, so Random(1.5, 4.9) reaches Util as
			// Random(1, 4).
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			System.Int32 o = LuaFramework.Util.Random(arg0, arg1);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int RandomF(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// Both Lua doubles are narrowed to float, so digits beyond single precision are
			// dropped before Util.RandomF runs.
			System.Single arg0 = (float)LuaDLL.luaL_checknumber(L, 1);
			float arg1 = (float)LuaDLL.luaL_checknumber(L, 2);
			System.Single o = LuaFramework.Util.RandomF(arg0, arg1);
			// The float result is widened back to a double for Lua.
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Uid(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Takes and returns a string and does no checking beyond the argument type.
			System.String o = LuaFramework.Util.Uid(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetTime(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			// GetTime's Int64 goes through the same double conversion as Long, so values above
			// 2^53 in magnitude reach Lua rounded.
			System.Int64 o = LuaFramework.Util.GetTime();
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Md5(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Forwards to Util.Md5; the lowercase md5 callback below forwards to a different Util
			// method.
			System.String o = LuaFramework.Util.Md5(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Base64(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Takes exactly one string and pushes back the string Util.Base64 returns.
			System.String o = LuaFramework.Util.Base64(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int md5(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			System.String o = LuaFramework.Util.md5(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int md5file(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Only the path string crosses the boundary; any file access happens inside
			// Util.md5file.
			System.String o = LuaFramework.Util.md5file(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SaveToPlayerPrefs(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			System.String arg0 = ToLua.CheckString(L, 1);
			System.String arg1 = ToLua.CheckString(L, 2);
			// Key and value are both required strings, so a numeric value from Lua must pass
			// CheckString to be stored.
			LuaFramework.Util.SaveToPlayerPrefs(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetFromPlayerPrefs(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// The looked-up string is pushed back as the single result.
			System.String o = LuaFramework.Util.GetFromPlayerPrefs(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int ClearChild(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// CheckUnityObject verifies that the first argument is a Transform, and raises a Lua
			// error if it is not, before the cast.
			UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.Transform));
			// luaL_checkboolean requires a Lua boolean in slot 2; other value types raise a Lua
			// error.
			bool arg1 = LuaDLL.luaL_checkboolean(L, 2);
			LuaFramework.Util.ClearChild(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int ClearMemory(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			// Takes no arguments and returns nothing to Lua.
			LuaFramework.Util.ClearMemory();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int UnloadUnusedAssets(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			LuaFramework.Util.UnloadUnusedAssets();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int UObjectDestroyed(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// Checks against the base UnityEngine.Object type, so a wrapped object of any Unity
			// object type passes.
			UnityEngine.Object arg0 = (UnityEngine.Object)ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.Object));
			System.Boolean o = LuaFramework.Util.UObjectDestroyed(arg0);
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetPlatform(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			// No input; only the string from Util.GetPlatform is returned.
			System.String o = LuaFramework.Util.GetPlatform();
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int HasFile(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Pushes Util.HasFile's answer as a boolean.
			System.Boolean o = LuaFramework.Util.HasFile(arg0);
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int RemoveFile(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Produces no Lua results, so a script learns of a failure only through a raised Lua
			// error.
			LuaFramework.Util.RemoveFile(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int RenameFile(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// Both path strings are required, passed to Util in Lua argument order.
			System.String arg0 = ToLua.CheckString(L, 1);
			string arg1 = ToLua.CheckString(L, 2);
			// Unlike RemoveFile, RenameFile's boolean outcome is pushed back, so the script can
			// test it.
			System.Boolean o = LuaFramework.Util.RenameFile(arg0, arg1);
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int ToUTF8Bytes(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			System.Byte[] o = LuaFramework.Util.ToUTF8Bytes(arg0);
			// The byte array goes through the generic ToLua.Push overload rather than
			// lua_pushstring.
			ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int FromUTF8Bytes(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// CheckByteBuffer reads the first argument into a byte[] for decoding; an argument it
			// cannot read raises a Lua error.
			System.Byte[] arg0 = ToLua.CheckByteBuffer(L, 1);
			System.String o = LuaFramework.Util.FromUTF8Bytes(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetAppVersion(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			// The Int32 version is pushed as a Lua integer.
			System.Int32 o = LuaFramework.Util.GetAppVersion();
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int LoadAccount(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			System.String arg0 = ToLua.CheckString(L, 1);
			// The second argument must be a real Lua boolean and becomes Util.LoadAccount's second
			// parameter.
			bool arg1 = LuaDLL.luaL_checkboolean(L, 2);
			System.String o = LuaFramework.Util.LoadAccount(arg0, arg1);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SaveAccount(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			System.String arg0 = ToLua.CheckString(L, 1);
			System.String arg1 = ToLua.CheckString(L, 2);
			// Lua arguments map by position to the C# parameters: two strings, then a boolean.
			bool arg2 = LuaDLL.luaL_checkboolean(L, 3);
			LuaFramework.Util.SaveAccount(arg0, arg1, arg2);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int EncodeNonAsciiCharacters(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Passes one string through Util.EncodeNonAsciiCharacters and pushes the returned
			// string.
			System.String o = LuaFramework.Util.EncodeNonAsciiCharacters(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int DecodeEncodedNonAsciiCharacters(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Pairs with EncodeNonAsciiCharacters on the Lua side; here too, only strings cross
			// the boundary.
			System.String o = LuaFramework.Util.DecodeEncodedNonAsciiCharacters(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int LoadFileByXXTea(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Only the path goes in, and Util.LoadFileByXXTea's string result comes back out.
			System.String o = LuaFramework.Util.LoadFileByXXTea(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SaveFileByXXTea(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Takes the path first and the content second, matching Util.SaveFileByXXTea's
			// parameter order.
			System.String arg1 = ToLua.CheckString(L, 2);
			LuaFramework.Util.SaveFileByXXTea(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int ReadFile(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Returns the file content as a Lua string.
			System.String o = LuaFramework.Util.ReadFile(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int WriteFile(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Takes the path first and the text second; nothing is returned to Lua.
			string arg1 = ToLua.CheckString(L, 2);
			LuaFramework.Util.WriteFile(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int WriteBytes(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			System.String arg0 = ToLua.CheckString(L, 1);
			// The second argument is read as a byte buffer rather than as a string, which is what
			// separates this from WriteFile.
			System.Byte[] arg1 = ToLua.CheckByteBuffer(L, 2);
			LuaFramework.Util.WriteBytes(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int ReadBytes(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			System.Byte[] o = LuaFramework.Util.ReadBytes(arg0);
			// The byte array goes through ToLua.Push, as in ToUTF8Bytes.
			ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int CreateDirectory(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Produces no results; errors reach Lua only as raised exceptions.
			LuaFramework.Util.CreateDirectory(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int DeleteDirectory(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			LuaFramework.Util.DeleteDirectory(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int HasDirectory(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Pushes Util.HasDirectory's answer as a boolean.
			System.Boolean o = LuaFramework.Util.HasDirectory(arg0);
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int PlayerRequestOrderid(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Forwards one string and returns nothing to Lua.
			LuaFramework.Util.PlayerRequestOrderid(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int PlayerBuyProduct(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Same shape as PlayerRequestOrderid: one string in, no results out.
			LuaFramework.Util.PlayerBuyProduct(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int ClearDirectory(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Takes only the directory path; whatever clearing happens is inside
			// Util.ClearDirectory.
			LuaFramework.Util.ClearDirectory(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Log(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// Each logging wrapper takes exactly one string, so a script must format its message
			// before the call.
			System.String arg0 = ToLua.CheckString(L, 1);
			LuaFramework.Util.Log(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int LogWarning(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			LuaFramework.Util.LogWarning(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int LogError(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			LuaFramework.Util.LogError(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int LogException(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// CheckObject requires a wrapped System.Exception object in slot 1; plain Lua values
			// such as an error message string fail the check.
			System.Exception arg0 = (System.Exception)ToLua.CheckObject(L, 1, typeof(System.Exception));
			LuaFramework.Util.LogException(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int CallMethod(IntPtr L)
	{
		try
		{
			// Has no fixed argument count, so lua_gettop supplies the number of arguments passed
			// instead of CheckArgsCount.
			int count = LuaDLL.lua_gettop(L);
			// The first two arguments are still required: with fewer than two, CheckString on slot
			// 1 or 2 raises a Lua error.
			System.String arg0 = ToLua.CheckString(L, 1);
			string arg1 = ToLua.CheckString(L, 2);
			// Gathers the count - 2 arguments from slot 3 onward. For example, CallMethod("A",
			// "B", 1, true) gives count 4 and a two-element array, and a call with only two
			// arguments gives an empty array.
			System.Object[] arg2 = ToLua.ToParamsObject(L, 3, count - 2);
			System.Object[] o = LuaFramework.Util.CallMethod(arg0, arg1, arg2);
			// The whole object array is pushed as one Lua value, which is why this returns 1 no
			// matter how many elements it holds.
			ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int ParseIpFromHost(IntPtr L)
	{
		try
		{
			// Two arguments are required even though only slot 1 is read; the second slot stands
			// in for the out parameter and its value is ignored.
			ToLua.CheckArgsCount(L, 2);
			System.String arg0 = ToLua.CheckString(L, 1);
			System.Net.IPAddress arg1 = null;
			// Util.ParseIpFromHost fills arg1 through the out parameter; the value it holds after
			// the call is what reaches Lua.
			System.Boolean o = LuaFramework.Util.ParseIpFromHost(arg0, out arg1);
			LuaDLL.lua_pushboolean(L, o);
			ToLua.PushObject(L, arg1);
			// Two results are pushed, the boolean first and the address second, so a script
			// receives them as two return values in that order.
			return 2;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int CheckRuntimeFile(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			// The Int32 result is pushed as a Lua integer.
			System.Int32 o = LuaFramework.Util.CheckRuntimeFile();
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetUUID(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			// No input; the single string result is pushed.
			System.String o = LuaFramework.Util.GetUUID();
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int CheckEnvironment(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			// Pushes Util.CheckEnvironment's result as a boolean.
			System.Boolean o = LuaFramework.Util.CheckEnvironment();
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetIPAddress(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			System.String o = LuaFramework.Util.GetIPAddress();
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetTimeFormat(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Takes exactly one string argument and returns the formatted string from Util.
			System.String o = LuaFramework.Util.GetTimeFormat(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int CopyClipboard(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			System.String arg0 = ToLua.CheckString(L, 1);
			// Sends one string and expects nothing back.
			LuaFramework.Util.CopyClipboard(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetTextFromClipboard(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			// No input; the clipboard text from Util comes back as a string.
			System.String o = LuaFramework.Util.GetTextFromClipboard();
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetRootCanvasRect(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			UnityEngine.RectTransform o = LuaFramework.Util.GetRootCanvasRect();
			// The RectTransform goes through ToLua.Push so the script gets a wrapped Unity object.
			ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetDeviceInfo(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			// No input; the device description comes back as one string.
			System.String o = LuaFramework.Util.GetDeviceInfo();
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Lua_ToString(IntPtr L)
	{
		// Has no count check or exception guard. It converts whatever occupies slot 1, which is
		// the value tostring was applied to.
		System.Object obj = ToLua.ToObject(L, 1);

		if (obj != null)
		{
			LuaDLL.lua_pushstring(L, obj.ToString());
		}
		else
		{
			// When slot 1 yields null, nil is pushed in place of a string, and the call still
			// returns one value.
			LuaDLL.lua_pushnil(L);
		}

		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_appPath(IntPtr L)
	{
		// Getters take no arguments and have no exception guard; each one pushes the static
		// field's current value, so Lua sees any assignment made from C# or from Lua.
		LuaDLL.lua_pushstring(L, LuaFramework.Util.appPath);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_dataPath(IntPtr L)
	{
		LuaDLL.lua_pushstring(L, LuaFramework.Util.dataPath);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_userPath(IntPtr L)
	{
		LuaDLL.lua_pushstring(L, LuaFramework.Util.userPath);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_assetPath(IntPtr L)
	{
		LuaDLL.lua_pushstring(L, LuaFramework.Util.assetPath);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_wwwPath(IntPtr L)
	{
		LuaDLL.lua_pushstring(L, LuaFramework.Util.wwwPath);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_hasLog(IntPtr L)
	{
		// Boolean fields are pushed as Lua booleans.
		LuaDLL.lua_pushboolean(L, LuaFramework.Util.hasLog);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_logPath(IntPtr L)
	{
		LuaDLL.lua_pushstring(L, LuaFramework.Util.logPath);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_isPlayClickEffect(IntPtr L)
	{
		LuaDLL.lua_pushboolean(L, LuaFramework.Util.isPlayClickEffect);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_m_JavaActivity(IntPtr L)
	{
		// PushObject hands Lua whatever object the static field currently holds.
		ToLua.PushObject(L, LuaFramework.Util.m_JavaActivity);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_IsEditorMode(IntPtr L)
	{
		// One of the three read-only values; Register gives it no setter.
		LuaDLL.lua_pushboolean(L, LuaFramework.Util.IsEditorMode);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_NetAvailable(IntPtr L)
	{
		LuaDLL.lua_pushboolean(L, LuaFramework.Util.NetAvailable);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_IsWifi(IntPtr L)
	{
		LuaDLL.lua_pushboolean(L, LuaFramework.Util.IsWifi);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_appPath(IntPtr L)
	{
		try
		{
			// Setters read slot 2 because slot 1 holds the receiver of the assignment and slot 2
			// holds the assigned value; a non-string value raises a Lua error.
			System.String arg0 = ToLua.CheckString(L, 2);
			// Writes the Util static field directly, so later reads from C# and from Lua both see
			// the new value.
			LuaFramework.Util.appPath = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_dataPath(IntPtr L)
	{
		try
		{
			System.String arg0 = ToLua.CheckString(L, 2);
			LuaFramework.Util.dataPath = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_userPath(IntPtr L)
	{
		try
		{
			System.String arg0 = ToLua.CheckString(L, 2);
			LuaFramework.Util.userPath = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_assetPath(IntPtr L)
	{
		try
		{
			System.String arg0 = ToLua.CheckString(L, 2);
			LuaFramework.Util.assetPath = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_wwwPath(IntPtr L)
	{
		try
		{
			System.String arg0 = ToLua.CheckString(L, 2);
			LuaFramework.Util.wwwPath = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_hasLog(IntPtr L)
	{
		try
		{
			// luaL_checkboolean rejects non-boolean values such as 1 or a string instead of
			// converting them.
			System.Boolean arg0 = LuaDLL.luaL_checkboolean(L, 2);
			LuaFramework.Util.hasLog = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_logPath(IntPtr L)
	{
		try
		{
			System.String arg0 = ToLua.CheckString(L, 2);
			LuaFramework.Util.logPath = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_isPlayClickEffect(IntPtr L)
	{
		try
		{
			// Like hasLog, this flag accepts only a real Lua boolean.
			System.Boolean arg0 = LuaDLL.luaL_checkboolean(L, 2);
			LuaFramework.Util.isPlayClickEffect = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_m_JavaActivity(IntPtr L)
	{
		try
		{
			// CheckObject raises a Lua error unless slot 2 holds an object compatible with
			// UnityEngine.AndroidJavaObject; on success, the static field is replaced.
			UnityEngine.AndroidJavaObject arg0 = (UnityEngine.AndroidJavaObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.AndroidJavaObject));
			LuaFramework.Util.m_JavaActivity = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
