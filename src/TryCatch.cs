/*
 * Wraps a ManualFunction as a LuaCSFunction. The wrapper stores the Lua state in static L, resets
 * static ret, runs the function and returns ret as its result count. An exception is reported as a
 * Lua argument error, and 0 is returned. The static classType must be set before construction,
 * because each instance copies it into type.
 */
using System;
using System.Collections.Generic;
using LuaInterface;
using LuaFramework;

public class TryCatchInfo
{
	public Type type;
	public string name;
	public bool isStatic;
	
	
	public System.Object Self
	{ 
		get{
			// For instance methods, the target object is read from Lua stack slot 1; static
			// wrappers return null.
			return isStatic?null:ToLua.ToObject (TryCatch.L, 1);
		}
	}
}
public class TryCatch : TryCatchInfo
{
	public ManualFunction manualFunc;
	
	static List<TryCatch> list = new List<TryCatch>();

	public static  Type classType;
	/// <summary>
	/// L and ret are static, so only one wrapped call can use them at a time; each wrapper
	/// overwrites them on entry.
	/// </summary>
	public static  IntPtr L;
	public static int ret= 0;
	
	public LuaCSFunction luaCsFunc;
	public LuaCSFunction _luaCsFunc;
	
	public TryCatch(ManualFunction func, string name, bool isStatic = false)
	{
		
		type = classType;
		manualFunc = func ;
		this.name = name;
		this.isStatic = isStatic;
		
		
		_luaCsFunc = (p) =>{
			try{
				TryCatch.L = p;
				ret = 0;
				manualFunc(this);
				return TryCatch.ret;
			}catch(Exception err){
				
				string errMsg = err.Message;
				
				// When tolua_argerror returns nonzero, the message on top of the Lua stack is
				// logged with the type and method name, then popped.
				if(LuaDLL.tolua_argerror(TryCatch.L,1,errMsg)!=0){
					string msg = LuaDLL.lua_tostring(L, -1)+"("+type.ToString ()+"."+this.name+")";
					LuaDLL.lua_pop(TryCatch.L, 1); 
					Util.Log(msg);
				}
				return 0;
			}
		};

		luaCsFunc = _luaCsFunc;
		
		// Adding to the static list keeps every wrapper and its delegate reachable for the life of
		// the process.
		list.Add(this);
		
	}
}
