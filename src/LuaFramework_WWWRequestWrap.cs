/// <summary>
/// Exposes LuaFramework.WWWRequest to Lua scripts through the tolua bridge: Register publishes a
/// Lua class whose functions and read-only properties map onto static callbacks in this wrapper.
/// Each callback receives the raw Lua state, reads its arguments from the Lua stack, calls the
/// matching WWWRequest constructor, static method or member, pushes the result back, and returns
/// how many values it pushed. Overloads are chosen by argument count and then by runtime type
/// checks. Any C# exception is caught and turned into a Lua error, so failures never cross the
/// native callback boundary as managed exceptions. Register must run before any script touches the
/// class.
/// </summary>
public class LuaFramework_WWWRequestWrap
{
	/// <summary>
	/// Builds the Lua-side class table between BeginClass and EndClass, so every RegFunction and
	/// RegVar call has to stay inside that pair. The base type is object, so no inherited members
	/// are registered here. Each RegVar passes null as its setter, which makes all twelve
	/// properties read-only from Lua. "New" is the constructor entry and "__tostring" is the
	/// metamethod Lua uses when converting an instance to a string.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(LuaFramework.WWWRequest), typeof(object), null);
		L.RegFunction("WWWSafe", new LuaInterface.LuaCSFunction(WWWSafe));
		L.RegFunction("Download", new LuaInterface.LuaCSFunction(Download));
		L.RegFunction("Upload", new LuaInterface.LuaCSFunction(Upload));
		L.RegFunction("Dispose", new LuaInterface.LuaCSFunction(Dispose));
		L.RegFunction("New", new LuaInterface.LuaCSFunction(_CreateLuaFramework_WWWRequest));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(Lua_ToString));
		L.RegVar("text", new LuaInterface.LuaCSFunction(get_text), null);
		L.RegVar("bytes", new LuaInterface.LuaCSFunction(get_bytes), null);
		L.RegVar("error", new LuaInterface.LuaCSFunction(get_error), null);
		L.RegVar("texture", new LuaInterface.LuaCSFunction(get_texture), null);
		L.RegVar("isDone", new LuaInterface.LuaCSFunction(get_isDone), null);
		L.RegVar("statusCode", new LuaInterface.LuaCSFunction(get_statusCode), null);
		L.RegVar("url", new LuaInterface.LuaCSFunction(get_url), null);
		L.RegVar("progress", new LuaInterface.LuaCSFunction(get_progress), null);
		L.RegVar("downloaded", new LuaInterface.LuaCSFunction(get_downloaded), null);
		L.RegVar("downloadLength", new LuaInterface.LuaCSFunction(get_downloadLength), null);
		L.RegVar("uploaded", new LuaInterface.LuaCSFunction(get_uploaded), null);
		L.RegVar("uploadLength", new LuaInterface.LuaCSFunction(get_uploadLength), null);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateLuaFramework_WWWRequest(System.IntPtr L)
	{
		try
		{
			// The stack height tells how many arguments the script passed, and it picks the
			// constructor overload below.
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// With a single argument there is no TypeChecker test: CheckString itself raises a Lua
			// error when argument 1 is not a string.
			if (count == 1)
			{
				System.String arg0 = LuaInterface.ToLua.CheckString(L, 1);
				LuaFramework.WWWRequest obj = new LuaFramework.WWWRequest(arg0);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 2 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(string), typeof(float)))
			{
				System.String arg0 = LuaInterface.ToLua.CheckString(L, 1);
				System.Single arg1 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
				LuaFramework.WWWRequest obj = new LuaFramework.WWWRequest(arg0, arg1);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 3 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(string), typeof(float), typeof(System.Collections.Hashtable)))
			{
				System.String arg0 = LuaInterface.ToLua.CheckString(L, 1);
				System.Single arg1 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
				System.Collections.Hashtable arg2 = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 3, typeof(System.Collections.Hashtable));
				LuaFramework.WWWRequest obj = new LuaFramework.WWWRequest(arg0, arg1, arg2);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 4 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(string), typeof(string), typeof(System.Collections.Hashtable), typeof(System.Action<float, long, long>)))
			{
				System.String arg0 = LuaInterface.ToLua.CheckString(L, 1);
				System.String arg1 = LuaInterface.ToLua.CheckString(L, 2);
				System.Collections.Hashtable arg2 = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 3, typeof(System.Collections.Hashtable));
				System.Action<float, long, long> arg3 = null;
				// A delegate argument may arrive either as a plain Lua function or as an
				// already-wrapped C# delegate object, so its Lua type decides which conversion
				// path is used.
				LuaInterface.LuaTypes funcType4 = LuaInterface.LuaDLL.lua_type(L, 4);

				if (funcType4 != LuaInterface.LuaTypes.LUA_TFUNCTION)
				{
					 // This is the non-function path: the value has to be a userdata that already
					 // holds an Action<float, long, long>, and CheckObject raises an error for
					 // anything else.
					 arg3 = (System.Action<float, long, long>)LuaInterface.ToLua.CheckObject(L, 4, typeof(System.Action<float, long, long>));
				}
				else
				{
					LuaInterface.LuaFunction func = LuaInterface.ToLua.ToLuaFunction(L, 4);
					// A Lua function is wrapped in a C# Action through DelegateFactory, so the
					// request can later call back into the script with its three progress values.
					arg3 = DelegateFactory.CreateDelegate(typeof(System.Action<float, long, long>), func) as System.Action<float, long, long>;
				}

				LuaFramework.WWWRequest obj = new LuaFramework.WWWRequest(arg0, arg1, arg2, arg3);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 8 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(string), typeof(float), typeof(System.Collections.Hashtable), typeof(byte[]), typeof(BestHTTP.HTTPMethods), typeof(System.Action<float, long, long>), typeof(System.Action<byte[]>), typeof(long)))
			{
				System.String arg0 = LuaInterface.ToLua.CheckString(L, 1);
				System.Single arg1 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
				System.Collections.Hashtable arg2 = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 3, typeof(System.Collections.Hashtable));
				System.Byte[] arg3 = LuaInterface.ToLua.CheckByteBuffer(L, 4);
				// CheckObject returns the enum boxed. Unboxing it as byte succeeds only when the
				// enum's underlying type is byte; otherwise an InvalidCastException is thrown and
				// the catch block below reports it to Lua.
				BestHTTP.HTTPMethods arg4 = (BestHTTP.HTTPMethods)(byte)LuaInterface.ToLua.CheckObject(L, 5, typeof(BestHTTP.HTTPMethods));
				System.Action<float, long, long> arg5 = null;
				LuaInterface.LuaTypes funcType6 = LuaInterface.LuaDLL.lua_type(L, 6);

				if (funcType6 != LuaInterface.LuaTypes.LUA_TFUNCTION)
				{
					 arg5 = (System.Action<float, long, long>)LuaInterface.ToLua.CheckObject(L, 6, typeof(System.Action<float, long, long>));
				}
				else
				{
					// The same function-or-delegate rule applies to the progress callback in slot
					// 6 and the byte[] completion callback in slot 7.
					LuaInterface.LuaFunction func = LuaInterface.ToLua.ToLuaFunction(L, 6);
					arg5 = DelegateFactory.CreateDelegate(typeof(System.Action<float, long, long>), func) as System.Action<float, long, long>;
				}

				System.Action<byte[]> arg6 = null;
				LuaInterface.LuaTypes funcType7 = LuaInterface.LuaDLL.lua_type(L, 7);

				if (funcType7 != LuaInterface.LuaTypes.LUA_TFUNCTION)
				{
					 arg6 = (System.Action<byte[]>)LuaInterface.ToLua.CheckObject(L, 7, typeof(System.Action<byte[]>));
				}
				else
				{
					LuaInterface.LuaFunction func = LuaInterface.ToLua.ToLuaFunction(L, 7);
					arg6 = DelegateFactory.CreateDelegate(typeof(System.Action<byte[]>), func) as System.Action<byte[]>;
				}

				// Lua numbers are doubles, so casting to long truncates toward zero. For example,
				// 1024.9 becomes 1024.
				System.Int64 arg7 = (long)LuaInterface.LuaDLL.luaL_checknumber(L, 8);
				LuaFramework.WWWRequest obj = new LuaFramework.WWWRequest(arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				// This is reached when no arity and type pattern matches, such as five arguments
				// or a number where the URL string should be. The caller gets a Lua error carrying
				// this message.
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: LuaFramework.WWWRequest.New");
			}
		}
		catch(System.Exception e)
		{
			// Converts any managed exception, whether from argument checks or from the constructor
			// itself, into a Lua error rather than letting it unwind through native code.
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int WWWSafe(System.IntPtr L)
	{
		try
		{
			// This static factory dispatches on count, and both two-argument overloads share one
			// count, so the type checks alone separate them.
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			if (count == 1 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(string)))
			{
				// ToString is used instead of CheckString because CheckTypes has already confirmed
				// the type, so no second validation is needed.
				System.String arg0 = LuaInterface.ToLua.ToString(L, 1);
				LuaFramework.WWWRequest o = LuaFramework.WWWRequest.WWWSafe(arg0);
				LuaInterface.ToLua.PushObject(L, o);
				return 1;
			}
			else if (count == 2 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(string), typeof(byte[])))
			{
				System.String arg0 = LuaInterface.ToLua.ToString(L, 1);
				System.Byte[] arg1 = LuaInterface.ToLua.CheckByteBuffer(L, 2);
				LuaFramework.WWWRequest o = LuaFramework.WWWRequest.WWWSafe(arg0, arg1);
				LuaInterface.ToLua.PushObject(L, o);
				return 1;
			}
			else if (count == 2 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(string), typeof(string)))
			{
				System.String arg0 = LuaInterface.ToLua.ToString(L, 1);
				System.String arg1 = LuaInterface.ToLua.ToString(L, 2);
				LuaFramework.WWWRequest o = LuaFramework.WWWRequest.WWWSafe(arg0, arg1);
				LuaInterface.ToLua.PushObject(L, o);
				return 1;
			}
			else if (count == 3 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(string), typeof(byte[]), typeof(string)))
			{
				System.String arg0 = LuaInterface.ToLua.ToString(L, 1);
				System.Byte[] arg1 = LuaInterface.ToLua.CheckByteBuffer(L, 2);
				System.String arg2 = LuaInterface.ToLua.ToString(L, 3);
				LuaFramework.WWWRequest o = LuaFramework.WWWRequest.WWWSafe(arg0, arg1, arg2);
				LuaInterface.ToLua.PushObject(L, o);
				return 1;
			}
			else
			{
				// Any other combination, including zero arguments, ends in a Lua error naming
				// WWWSafe.
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: LuaFramework.WWWRequest.WWWSafe");
			}
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Download(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// Slots 2 and 3 must be Lua functions, which are passed to Download as LuaFunction
			// references rather than being wrapped into C# delegates.
			if (count == 4 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(string), typeof(LuaInterface.LuaFunction), typeof(LuaInterface.LuaFunction), typeof(long)))
			{
				System.String arg0 = LuaInterface.ToLua.ToString(L, 1);
				LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.ToLuaFunction(L, 2);
				LuaInterface.LuaFunction arg2 = LuaInterface.ToLua.ToLuaFunction(L, 3);
				// lua_tonumber is enough here because the type check already passed, and the cast
				// to long truncates any fraction just as in the constructor.
				System.Int64 arg3 = (long)LuaInterface.LuaDLL.lua_tonumber(L, 4);
				LuaFramework.WWWRequest o = LuaFramework.WWWRequest.Download(arg0, arg1, arg2, arg3);
				LuaInterface.ToLua.PushObject(L, o);
				return 1;
			}
			else if (count == 5 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(string), typeof(LuaInterface.LuaFunction), typeof(LuaInterface.LuaFunction), typeof(long), typeof(string)))
			{
				System.String arg0 = LuaInterface.ToLua.ToString(L, 1);
				LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.ToLuaFunction(L, 2);
				LuaInterface.LuaFunction arg2 = LuaInterface.ToLua.ToLuaFunction(L, 3);
				System.Int64 arg3 = (long)LuaInterface.LuaDLL.lua_tonumber(L, 4);
				System.String arg4 = LuaInterface.ToLua.ToString(L, 5);
				LuaFramework.WWWRequest o = LuaFramework.WWWRequest.Download(arg0, arg1, arg2, arg3, arg4);
				LuaInterface.ToLua.PushObject(L, o);
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: LuaFramework.WWWRequest.Download");
			}
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Upload(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// Upload takes two strings and a Lua function, optionally followed by a third string
			// in the four-argument form.
			if (count == 3 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(string), typeof(string), typeof(LuaInterface.LuaFunction)))
			{
				System.String arg0 = LuaInterface.ToLua.ToString(L, 1);
				System.String arg1 = LuaInterface.ToLua.ToString(L, 2);
				LuaInterface.LuaFunction arg2 = LuaInterface.ToLua.ToLuaFunction(L, 3);
				LuaFramework.WWWRequest o = LuaFramework.WWWRequest.Upload(arg0, arg1, arg2);
				LuaInterface.ToLua.PushObject(L, o);
				return 1;
			}
			else if (count == 4 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(string), typeof(string), typeof(LuaInterface.LuaFunction), typeof(string)))
			{
				System.String arg0 = LuaInterface.ToLua.ToString(L, 1);
				System.String arg1 = LuaInterface.ToLua.ToString(L, 2);
				LuaInterface.LuaFunction arg2 = LuaInterface.ToLua.ToLuaFunction(L, 3);
				System.String arg3 = LuaInterface.ToLua.ToString(L, 4);
				LuaFramework.WWWRequest o = LuaFramework.WWWRequest.Upload(arg0, arg1, arg2, arg3);
				LuaInterface.ToLua.PushObject(L, o);
				return 1;
			}
			else
			{
				// As with the other entry points, a count or type mismatch produces a Lua error
				// instead of a default overload.
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: LuaFramework.WWWRequest.Upload");
			}
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Dispose(System.IntPtr L)
	{
		try
		{
			// Exactly one argument, the instance, is required. Extra or missing arguments raise a
			// Lua error before the cast.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.WWWRequest));
			// Returning 0 pushes no values, so a Lua call to Dispose yields nothing.
			obj.Dispose();
			return 0;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Lua_ToString(System.IntPtr L)
	{
		// This metamethod has no try/catch, so it relies on ToObject and ToString not throwing. A
		// nil or non-object in slot 1 yields nil rather than an error.
		object obj = LuaInterface.ToLua.ToObject(L, 1);

		if (obj != null)
		{
			LuaInterface.LuaDLL.lua_pushstring(L, obj.ToString());
		}
		else
		{
			LuaInterface.LuaDLL.lua_pushnil(L);
		}

		return 1;
	}

	/// <summary>
	/// Property getter: slot 1 holds the instance that Lua indexed. Every getter below follows the
	/// same pattern and only changes the member it reads and how the value is pushed.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_text(System.IntPtr L)
	{
		object o = null;

		try
		{
			// o is assigned before the cast so that the catch block can tell a nil receiver apart
			// from other failures.
			o = LuaInterface.ToLua.ToObject(L, 1);
			// Casting a null reference succeeds, so a nil receiver only fails on the member access
			// that follows, with a NullReferenceException. A wrong object type fails right here
			// with an InvalidCastException.
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)o;
			System.String ret = obj.text;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			// For a nil receiver, the exception text is replaced by a Lua-style "attempt to index"
			// message. Any other failure keeps the exception's own message.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index text on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_bytes(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)o;
			System.Byte[] ret = obj.bytes;
			// ToLua.Push chooses the Lua representation for a byte array, while the string getters
			// push directly with lua_pushstring.
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index bytes on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_error(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)o;
			System.String ret = obj.error;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index error on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_texture(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)o;
			UnityEngine.Texture2D ret = obj.texture;
			// A Texture2D goes through the general Push overload, which hands the Unity object to
			// Lua as userdata.
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index texture on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_isDone(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)o;
			System.Boolean ret = obj.isDone;
			LuaInterface.LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index isDone on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_statusCode(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)o;
			System.Int32 ret = obj.statusCode;
			// statusCode is an Int32 and fits lua_pushinteger without loss, unlike the long-valued
			// getters below.
			LuaInterface.LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index statusCode on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_url(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)o;
			System.String ret = obj.url;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index url on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_progress(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)o;
			System.Single ret = obj.progress;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index progress on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_downloaded(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)o;
			System.Int64 ret = obj.downloaded;
			// The Int64 is widened to a Lua double. Byte counts stay exact only up to 2^53, which
			// is far beyond ordinary download sizes.
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index downloaded on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_downloadLength(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)o;
			// Same conversion as downloaded. Scripts typically divide downloaded by this value for
			// a ratio, so a zero length would give an infinite or NaN result on the Lua side.
			System.Int64 ret = obj.downloadLength;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index downloadLength on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_uploaded(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)o;
			// Upload counters follow the same long-to-double path as the download counters.
			System.Int64 ret = obj.uploaded;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index uploaded on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_uploadLength(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			LuaFramework.WWWRequest obj = (LuaFramework.WWWRequest)o;
			// This is the last registered property. Its null-receiver message names uploadLength
			// so that script errors point at the right field.
			System.Int64 ret = obj.uploadLength;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index uploadLength on a nil value" : e.Message);
		}
	}
}
