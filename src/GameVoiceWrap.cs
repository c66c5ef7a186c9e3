/*
 * Exposes a GameVoice MonoBehaviour to Lua scripts through the tolua binding layer. Register
 * declares the Lua class with MonoBehaviour as its base and maps each Lua name to a static entry
 * point. Most entry points read their arguments from the Lua stack at L, forward them to the
 * GameVoice object passed first, push the result and return how many values they pushed. The
 * callback properties move delegates between Lua and C#, and the handler constructors at the end
 * let Lua build those delegates from plain functions. Most entry points catch exceptions and
 * report them to Lua as errors.
 */
using System;
using LuaInterface;

public class GameVoiceWrap
{
	/// <summary>
	/// Publishes these bindings on one Lua state. The string names are what Lua code sees, so
	/// renaming a C# method here changes nothing on the Lua side, but changing a string breaks
	/// every script that uses the old name.
	/// </summary>
	public static void Register(LuaState L)
	{
		// MonoBehaviour is registered as the base, so a key not found on GameVoice is looked up on
		// the MonoBehaviour binding. Each registration up to EndClass is attached to this class.
		L.BeginClass(typeof(GameVoice), typeof(UnityEngine.MonoBehaviour));
		// Method entries expect the GameVoice object as their first Lua argument, so Lua calls
		// them with colon syntax; for example voice:Init(a, b, c) arrives as four stack values.
		L.RegFunction("Init", Init);
		L.RegFunction("SetMode", SetMode);
		L.RegFunction("JoinTeamRoom", JoinTeamRoom);
		L.RegFunction("JoinNationalRoom", JoinNationalRoom);
		L.RegFunction("QuitRoom", QuitRoom);
		L.RegFunction("OpenMic", OpenMic);
		L.RegFunction("CloseMic", CloseMic);
		L.RegFunction("OpenSpeaker", OpenSpeaker);
		L.RegFunction("CloseSpeaker", CloseSpeaker);
		L.RegFunction("ApplyMessageKey", ApplyMessageKey);
		L.RegFunction("SetMaxMessageLength", SetMaxMessageLength);
		L.RegFunction("StartRecording", StartRecording);
		L.RegFunction("StopRecording", StopRecording);
		L.RegFunction("UploadRecordedFile", UploadRecordedFile);
		L.RegFunction("DownloadRecordedFile", DownloadRecordedFile);
		L.RegFunction("PlayRecordedFile", PlayRecordedFile);
		L.RegFunction("StopPlayFile", StopPlayFile);
		L.RegFunction("GetRecordedTime", GetRecordedTime);
		// __eq gives Lua equality the UnityEngine.Object comparison in op_Equality rather than
		// plain userdata identity; __tostring below uses the object's own ToString.
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", Lua_ToString);
		// Each RegVar pairs a getter and a setter: reading voice.JoinRoomCallback runs
		// get_JoinRoomCallback, and assigning to it runs set_JoinRoomCallback.
		L.RegVar("JoinRoomCallback", get_JoinRoomCallback, set_JoinRoomCallback);
		L.RegVar("QuitRoomCallback", get_QuitRoomCallback, set_QuitRoomCallback);
		L.RegVar("MemberVoiceCallback", get_MemberVoiceCallback, set_MemberVoiceCallback);
		L.RegVar("ApplyMessageKeyCallback", get_ApplyMessageKeyCallback, set_ApplyMessageKeyCallback);
		L.RegVar("UploadReccordCallback", get_UploadReccordCallback, set_UploadReccordCallback);
		L.RegVar("DownloadRecordCallback", get_DownloadRecordCallback, set_DownloadRecordCallback);
		L.RegVar("PlayRecordCallback", get_PlayRecordCallback, set_PlayRecordCallback);
		L.RegVar("SpeechToTextCallback", get_SpeechToTextCallback, set_SpeechToTextCallback);
		L.RegVar("StreamSpeechToTextCallback", get_StreamSpeechToTextCallback, set_StreamSpeechToTextCallback);
		L.RegVar("StatusUpdateCallback", get_StatusUpdateCallback, set_StatusUpdateCallback);
		// Instance is a static member of GameVoice. Its getter reads no stack slot, and its setter
		// reads only the assigned value.
		L.RegVar("Instance", get_Instance, set_Instance);
		// These names are delegate types nested in GameVoice. Calling one from Lua with a function
		// returns a delegate object of that type, built by the constructors at the end of the
		// class.
		L.RegFunction("StatusUpdateHandler", GameVoice_StatusUpdateHandler);
		L.RegFunction("StreamSpeechToTextHandler", GameVoice_StreamSpeechToTextHandler);
		L.RegFunction("SpeechToTextHandler", GameVoice_SpeechToTextHandler);
		L.RegFunction("PlayRecordFilCompleteHandler", GameVoice_PlayRecordFilCompleteHandler);
		L.RegFunction("DownloadRecordFileCompleteHandler", GameVoice_DownloadRecordFileCompleteHandler);
		L.RegFunction("UploadReccordFileCompleteHandler", GameVoice_UploadReccordFileCompleteHandler);
		L.RegFunction("ApplyMessageKeyCompleteHandler", GameVoice_ApplyMessageKeyCompleteHandler);
		L.RegFunction("MemberVoiceHandler", GameVoice_MemberVoiceHandler);
		L.RegFunction("QuitRoomCompleteHandler", GameVoice_QuitRoomCompleteHandler);
		L.RegFunction("JoinRoomCompleteHandler", GameVoice_JoinRoomCompleteHandler);
		// EndClass closes the class opened by BeginClass, so it must follow every registration
		// above.
		L.EndClass();
	}

	/// <summary>
	/// Forwards three strings to GameVoice.Init and returns its int result as one Lua integer. The
	/// attribute marks the static method as callable from native code, which ahead-of-time compiled
	/// platforms need for function pointers handed to Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Init(IntPtr L)
	{
		try
		{
			// Exactly four stack values are required: the object plus three strings. Any other
			// count raises an error before GameVoice is touched.
			ToLua.CheckArgsCount(L, 4);
			// CheckObject validates slot 1 as a GameVoice. A wrong type throws, and the catch
			// below handles it.
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			string arg0 = ToLua.CheckString(L, 2);
			string arg1 = ToLua.CheckString(L, 3);
			string arg2 = ToLua.CheckString(L, 4);
			// Strings from slots 2, 3 and 4 become the first, second and third parameters, in that
			// order.
			int o = obj.Init(arg0, arg1, arg2);
			LuaDLL.lua_pushinteger(L, o);
			// Returning 1 tells Lua that one pushed value, the integer, is the call's result.
			return 1;
		}
		catch(Exception e)
		{
			// toluaL_exception turns the C# exception into a Lua error. The caller sees an error
			// in Lua instead of an exception escaping into the native Lua runtime.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Forwards one number to GameVoice.SetMode and pushes the int it returns.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetMode(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			// luaL_checknumber raises an error if slot 2 is not a number. The cast then drops the
			// fraction toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			int o = obj.SetMode(arg0);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Passes the string in slot 2 and the number in slot 3 to GameVoice.JoinTeamRoom. The call
	/// takes the same shape as QuitRoom below.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int JoinTeamRoom(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			string arg0 = ToLua.CheckString(L, 2);
			// The number is truncated toward zero as in SetMode; 3.7 is passed as 3.
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 3);
			int o = obj.JoinTeamRoom(arg0, arg1);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Expects four values: the object, one string and two numbers. Each number is truncated to int
	/// before GameVoice.JoinNationalRoom runs.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int JoinNationalRoom(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 4);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			string arg0 = ToLua.CheckString(L, 2);
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 3);
			int arg2 = (int)LuaDLL.luaL_checknumber(L, 4);
			int o = obj.JoinNationalRoom(arg0, arg1, arg2);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Like JoinTeamRoom, takes one string and one truncated number and pushes GameVoice.QuitRoom's
	/// int result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int QuitRoom(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			string arg0 = ToLua.CheckString(L, 2);
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 3);
			int o = obj.QuitRoom(arg0, arg1);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Only the object is accepted. An extra argument fails the count check, so voice:OpenMic() is
	/// the only valid call form.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OpenMic(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			int o = obj.OpenMic();
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes nothing beyond the object and pushes the int returned by GameVoice.CloseMic.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CloseMic(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			int o = obj.CloseMic();
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same one-argument form as OpenMic, forwarding to GameVoice.OpenSpeaker.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OpenSpeaker(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			int o = obj.OpenSpeaker();
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same one-argument form, forwarding to GameVoice.CloseSpeaker and pushing its int result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CloseSpeaker(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			int o = obj.CloseSpeaker();
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Passes one number from slot 2, truncated to int, to GameVoice.ApplyMessageKey and pushes the
	/// int it returns.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ApplyMessageKey(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			int o = obj.ApplyMessageKey(arg0);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Forwards one truncated number; a Lua value of 15.5 reaches GameVoice.SetMaxMessageLength as
	/// 15.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetMaxMessageLength(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			int o = obj.SetMaxMessageLength(arg0);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Forwards the single string in slot 2 to GameVoice.StartRecording.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StartRecording(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			string arg0 = ToLua.CheckString(L, 2);
			int o = obj.StartRecording(arg0);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only the object and pushes GameVoice.StopRecording's int result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StopRecording(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			int o = obj.StopRecording();
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Reads a string and then a number, truncated to int, and passes both to
	/// GameVoice.UploadRecordedFile in that order.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UploadRecordedFile(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			string arg0 = ToLua.CheckString(L, 2);
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 3);
			int o = obj.UploadRecordedFile(arg0, arg1);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two strings from slots 2 and 3 and a truncated number from slot 4 map, in order, to the
	/// three parameters of GameVoice.DownloadRecordedFile.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int DownloadRecordedFile(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 4);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			string arg0 = ToLua.CheckString(L, 2);
			string arg1 = ToLua.CheckString(L, 3);
			int arg2 = (int)LuaDLL.luaL_checknumber(L, 4);
			int o = obj.DownloadRecordedFile(arg0, arg1, arg2);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Forwards the string in slot 2 to GameVoice.PlayRecordedFile.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int PlayRecordedFile(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			string arg0 = ToLua.CheckString(L, 2);
			int o = obj.PlayRecordedFile(arg0);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only the object and forwards to GameVoice.StopPlayFile.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StopPlayFile(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			int o = obj.StopPlayFile();
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Unlike the other methods, this one returns a float from GameVoice.GetRecordedTime for the
	/// string in slot 2.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetRecordedTime(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			GameVoice obj = (GameVoice)ToLua.CheckObject(L, 1, typeof(GameVoice));
			string arg0 = ToLua.CheckString(L, 2);
			float o = obj.GetRecordedTime(arg0);
			// lua_pushnumber keeps the fractional part of the float result, which lua_pushinteger
			// would drop.
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Both slots are converted with ToObject and cast to UnityEngine.Object. A value that is not a
	/// Unity object makes the cast throw, and the catch reports it as a Lua error.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int op_Equality(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object arg0 = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// Uses UnityEngine.Object's overloaded ==, which treats a destroyed Unity object as
			// equal to null, so results can differ from reference equality.
			bool o = arg0 == arg1;
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Has no try block. When ToObject yields null, nil is pushed instead of calling ToString on
	/// null.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Lua_ToString(IntPtr L)
	{
		object obj = ToLua.ToObject(L, 1);
		if (obj != null)
		{
			LuaDLL.lua_pushstring(L, obj.ToString());
		}
		else
		{
			LuaDLL.lua_pushnil(L);
		}
		return 1;
	}

	/// <summary>
	/// Reads JoinRoomCallback from the object in slot 1 and pushes that delegate to Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_JoinRoomCallback(IntPtr L)
	{
		// obj is declared outside the try so the catch can tell a nil receiver apart from other
		// failures.
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			// A null obj passes this cast. The member access on the next line then throws
			// NullReferenceException, and the catch reports it with the nil-value message.
			GameVoice o = (GameVoice)obj;
			GameVoice.JoinRoomCompleteHandler ret = o.JoinRoomCallback;
			ToLua.Push(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			// When obj is null, the message names the property in the way Lua reports indexing
			// nil; otherwise the exception's own message is kept.
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index JoinRoomCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same pattern as get_JoinRoomCallback, applied to QuitRoomCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_QuitRoomCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.QuitRoomCompleteHandler ret = o.QuitRoomCallback;
			ToLua.Push(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index QuitRoomCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same pattern, applied to MemberVoiceCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_MemberVoiceCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.MemberVoiceHandler ret = o.MemberVoiceCallback;
			ToLua.Push(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index MemberVoiceCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same pattern, applied to ApplyMessageKeyCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_ApplyMessageKeyCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.ApplyMessageKeyCompleteHandler ret = o.ApplyMessageKeyCallback;
			ToLua.Push(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index ApplyMessageKeyCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same pattern, applied to the property spelled UploadReccordCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_UploadReccordCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.UploadReccordFileCompleteHandler ret = o.UploadReccordCallback;
			ToLua.Push(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index UploadReccordCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same pattern, applied to DownloadRecordCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_DownloadRecordCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.DownloadRecordFileCompleteHandler ret = o.DownloadRecordCallback;
			ToLua.Push(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index DownloadRecordCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same pattern, applied to PlayRecordCallback, whose type is PlayRecordFilCompleteHandler.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_PlayRecordCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.PlayRecordFilCompleteHandler ret = o.PlayRecordCallback;
			ToLua.Push(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index PlayRecordCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same pattern, applied to SpeechToTextCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_SpeechToTextCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.SpeechToTextHandler ret = o.SpeechToTextCallback;
			ToLua.Push(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index SpeechToTextCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same pattern, applied to StreamSpeechToTextCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_StreamSpeechToTextCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.StreamSpeechToTextHandler ret = o.StreamSpeechToTextCallback;
			ToLua.Push(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index StreamSpeechToTextCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same pattern, applied to StatusUpdateCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_StatusUpdateCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.StatusUpdateHandler ret = o.StatusUpdateCallback;
			ToLua.Push(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index StatusUpdateCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Has no try block and no argument check. It reads only the static GameVoice.Instance and
	/// pushes whatever that static holds.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Instance(IntPtr L)
	{
		ToLua.Push(L, GameVoice.Instance);
		return 1;
	}

	/// <summary>
	/// Assigns the value in slot 2 to JoinRoomCallback on the object in slot 1. It returns 0
	/// because an assignment gives Lua no result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_JoinRoomCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.JoinRoomCompleteHandler arg0=null;
			// The Lua type of slot 2 decides the branch: a function is wrapped, and any other
			// value must already be a delegate.
			LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

			// A value that is not a Lua function must already be a delegate of this exact handler
			// type, such as one made by the JoinRoomCompleteHandler constructor registered above.
			// Other values make CheckObject throw.
			if (funcType2 != LuaTypes.LUA_TFUNCTION)
			{
				 arg0 = (GameVoice.JoinRoomCompleteHandler)ToLua.CheckObject(L, 2, typeof(GameVoice.JoinRoomCompleteHandler));
			}
			else
			{
				// DelegateFactory wraps the Lua function in a delegate of the handler type, so
				// GameVoice can invoke it like any C# delegate.
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.JoinRoomCompleteHandler), func) as GameVoice.JoinRoomCompleteHandler;
			}

			// The assignment replaces any earlier callback instead of combining with it.
			o.JoinRoomCallback = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index JoinRoomCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same two-branch setter as set_JoinRoomCallback, applied to QuitRoomCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_QuitRoomCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.QuitRoomCompleteHandler arg0=null;
			LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

			if (funcType2 != LuaTypes.LUA_TFUNCTION)
			{
				 arg0 = (GameVoice.QuitRoomCompleteHandler)ToLua.CheckObject(L, 2, typeof(GameVoice.QuitRoomCompleteHandler));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.QuitRoomCompleteHandler), func) as GameVoice.QuitRoomCompleteHandler;
			}

			o.QuitRoomCallback = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index QuitRoomCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same two-branch setter, applied to MemberVoiceCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_MemberVoiceCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.MemberVoiceHandler arg0=null;
			LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

			if (funcType2 != LuaTypes.LUA_TFUNCTION)
			{
				 arg0 = (GameVoice.MemberVoiceHandler)ToLua.CheckObject(L, 2, typeof(GameVoice.MemberVoiceHandler));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.MemberVoiceHandler), func) as GameVoice.MemberVoiceHandler;
			}

			o.MemberVoiceCallback = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index MemberVoiceCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same two-branch setter, applied to ApplyMessageKeyCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_ApplyMessageKeyCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.ApplyMessageKeyCompleteHandler arg0=null;
			LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

			if (funcType2 != LuaTypes.LUA_TFUNCTION)
			{
				 arg0 = (GameVoice.ApplyMessageKeyCompleteHandler)ToLua.CheckObject(L, 2, typeof(GameVoice.ApplyMessageKeyCompleteHandler));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.ApplyMessageKeyCompleteHandler), func) as GameVoice.ApplyMessageKeyCompleteHandler;
			}

			o.ApplyMessageKeyCallback = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index ApplyMessageKeyCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same two-branch setter, applied to UploadReccordCallback with the
	/// UploadReccordFileCompleteHandler type.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_UploadReccordCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.UploadReccordFileCompleteHandler arg0=null;
			LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

			if (funcType2 != LuaTypes.LUA_TFUNCTION)
			{
				 arg0 = (GameVoice.UploadReccordFileCompleteHandler)ToLua.CheckObject(L, 2, typeof(GameVoice.UploadReccordFileCompleteHandler));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.UploadReccordFileCompleteHandler), func) as GameVoice.UploadReccordFileCompleteHandler;
			}

			o.UploadReccordCallback = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index UploadReccordCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same two-branch setter, applied to DownloadRecordCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_DownloadRecordCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.DownloadRecordFileCompleteHandler arg0=null;
			LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

			if (funcType2 != LuaTypes.LUA_TFUNCTION)
			{
				 arg0 = (GameVoice.DownloadRecordFileCompleteHandler)ToLua.CheckObject(L, 2, typeof(GameVoice.DownloadRecordFileCompleteHandler));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.DownloadRecordFileCompleteHandler), func) as GameVoice.DownloadRecordFileCompleteHandler;
			}

			o.DownloadRecordCallback = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index DownloadRecordCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same two-branch setter, applied to PlayRecordCallback. The delegate type here is
	/// PlayRecordFilCompleteHandler, as spelled.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_PlayRecordCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.PlayRecordFilCompleteHandler arg0=null;
			LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

			if (funcType2 != LuaTypes.LUA_TFUNCTION)
			{
				 arg0 = (GameVoice.PlayRecordFilCompleteHandler)ToLua.CheckObject(L, 2, typeof(GameVoice.PlayRecordFilCompleteHandler));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.PlayRecordFilCompleteHandler), func) as GameVoice.PlayRecordFilCompleteHandler;
			}

			o.PlayRecordCallback = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index PlayRecordCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same two-branch setter, applied to SpeechToTextCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_SpeechToTextCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.SpeechToTextHandler arg0=null;
			LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

			if (funcType2 != LuaTypes.LUA_TFUNCTION)
			{
				 arg0 = (GameVoice.SpeechToTextHandler)ToLua.CheckObject(L, 2, typeof(GameVoice.SpeechToTextHandler));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.SpeechToTextHandler), func) as GameVoice.SpeechToTextHandler;
			}

			o.SpeechToTextCallback = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index SpeechToTextCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same two-branch setter, applied to StreamSpeechToTextCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_StreamSpeechToTextCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.StreamSpeechToTextHandler arg0=null;
			LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

			if (funcType2 != LuaTypes.LUA_TFUNCTION)
			{
				 arg0 = (GameVoice.StreamSpeechToTextHandler)ToLua.CheckObject(L, 2, typeof(GameVoice.StreamSpeechToTextHandler));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.StreamSpeechToTextHandler), func) as GameVoice.StreamSpeechToTextHandler;
			}

			o.StreamSpeechToTextCallback = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index StreamSpeechToTextCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// Same two-branch setter, applied to StatusUpdateCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_StatusUpdateCallback(IntPtr L)
	{
		object obj = null;
		try
		{
			obj = ToLua.ToObject(L, 1);
			GameVoice o = (GameVoice)obj;
			GameVoice.StatusUpdateHandler arg0=null;
			LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

			if (funcType2 != LuaTypes.LUA_TFUNCTION)
			{
				 arg0 = (GameVoice.StatusUpdateHandler)ToLua.CheckObject(L, 2, typeof(GameVoice.StatusUpdateHandler));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.StatusUpdateHandler), func) as GameVoice.StatusUpdateHandler;
			}

			o.StatusUpdateCallback = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, obj == null ? "attempt to index StatusUpdateCallback on a nil value" : e.Message);
		}
	}

	/// <summary>
	/// For this static member, the assigned value is read from slot 2 and slot 1 is never read.
	/// CheckUnityObject requires a GameVoice and throws for any other value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_Instance(IntPtr L)
	{	
		try
		{
			GameVoice arg0 = (GameVoice)ToLua.CheckUnityObject(L, 2, typeof(GameVoice));
			GameVoice.Instance = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Builds a StatusUpdateHandler from the Lua function in slot 1 and pushes it. CheckLuaFunction
	/// rejects anything else. The result fits the non-function branch of set_StatusUpdateCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameVoice_StatusUpdateHandler(IntPtr L)
	{
		try
		{
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.StatusUpdateHandler), func);
			ToLua.Push(L, arg0);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same constructor pattern, producing a StreamSpeechToTextHandler for
	/// StreamSpeechToTextCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameVoice_StreamSpeechToTextHandler(IntPtr L)
	{
		try
		{
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.StreamSpeechToTextHandler), func);
			ToLua.Push(L, arg0);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same constructor pattern, producing a SpeechToTextHandler.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameVoice_SpeechToTextHandler(IntPtr L)
	{
		try
		{
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.SpeechToTextHandler), func);
			ToLua.Push(L, arg0);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same constructor pattern, producing a PlayRecordFilCompleteHandler for PlayRecordCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameVoice_PlayRecordFilCompleteHandler(IntPtr L)
	{
		try
		{
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.PlayRecordFilCompleteHandler), func);
			ToLua.Push(L, arg0);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same constructor pattern, producing a DownloadRecordFileCompleteHandler.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameVoice_DownloadRecordFileCompleteHandler(IntPtr L)
	{
		try
		{
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.DownloadRecordFileCompleteHandler), func);
			ToLua.Push(L, arg0);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same constructor pattern, producing an UploadReccordFileCompleteHandler for
	/// UploadReccordCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameVoice_UploadReccordFileCompleteHandler(IntPtr L)
	{
		try
		{
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.UploadReccordFileCompleteHandler), func);
			ToLua.Push(L, arg0);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same constructor pattern, producing an ApplyMessageKeyCompleteHandler.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameVoice_ApplyMessageKeyCompleteHandler(IntPtr L)
	{
		try
		{
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.ApplyMessageKeyCompleteHandler), func);
			ToLua.Push(L, arg0);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same constructor pattern, producing a MemberVoiceHandler.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameVoice_MemberVoiceHandler(IntPtr L)
	{
		try
		{
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.MemberVoiceHandler), func);
			ToLua.Push(L, arg0);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same constructor pattern, producing a QuitRoomCompleteHandler.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameVoice_QuitRoomCompleteHandler(IntPtr L)
	{
		try
		{
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.QuitRoomCompleteHandler), func);
			ToLua.Push(L, arg0);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same constructor pattern, producing a JoinRoomCompleteHandler. It returns 1 because only the
	/// new delegate is pushed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameVoice_JoinRoomCompleteHandler(IntPtr L)
	{
		try
		{
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate arg0 = DelegateFactory.CreateDelegate(typeof(GameVoice.JoinRoomCompleteHandler), func);
			ToLua.Push(L, arg0);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
