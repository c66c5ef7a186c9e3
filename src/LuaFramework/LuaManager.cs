/*
 * Owns the Lua VM. Start creates the VM, opens libraries, binds C# types, runs Main.lua, calls
 * Main.Start and then attaches a LuaLooper. isStartOk gates the module-path calls into Lua, and
 * Close tears down the looper and the VM.
 */
using UnityEngine;
using LuaInterface;

namespace LuaFramework
{
    public class LuaManager
    {

        LuaManager() {
        }

        /// <summary>
        /// Set only after Main.Start has run and the looper is attached.
        /// </summary>
        public static bool isStartOk = false;
        public static LuaManager inst = new LuaManager();

        public LuaState lua;
        LuaLooper loop;

        /// <summary>
        /// The first delegate builds the VM and runs Main.lua. The second runs after it and needs
        /// the loaded Main table, so the flag call, Main.Start and the looper must follow the
        /// DoFile.
        /// </summary>
        public void Start() {
            ThreadManager.Do((() => {
                lua = new LuaState();
                lua.OpenLibs(LuaDLL.luaopen_pb);
                lua.OpenLibs(LuaDLL.luaopen_cjson);
                lua.LuaSetTop(0);
                LuaBinder.Bind(lua);
                LuaCoroutine.Register(lua,Main.inst);
                ManualWrap.Register(lua);
                InitLuaPath();
                lua.Start();    //启动LUAVM
                DoFile("Main.lua");
            }), () => {
                CallFunction("Main.SetBigVersionUpdateFlag", GameManager.inst.BigVersionUpdated);
                CallFunction("Main.Start");
                StartLooper();
                isStartOk = true;
            });
        }

        void StartLooper() {
            loop = Main.AddComponent<LuaLooper>();
            loop.luaState = lua;
        }

        /// <summary>
        /// Does nothing before startup completes, so a request made earlier is dropped.
        /// </summary>
        public void ClearModuleLuaPath()
        {
            if (isStartOk)
            {
                Util.CallMethod("_G", "vModuleLuaPathClear");    
            }
        }

        public void LoadModuleLuaPath(string mdPathName)
        {
            if (isStartOk)
            {
                Util.CallMethod("_G", "_vModuleLualoadedFinish",mdPathName);
            }   
        }

        /// <summary>
        /// Requires lua, so it is usable only after Start has created the VM.
        /// </summary>
        public void OpenLibs(){
            lua.OpenLibs(LuaDLL.luaopen_sproto_core);
            lua.OpenLibs(LuaDLL.luaopen_protobuf_c);
            lua.OpenLibs(LuaDLL.luaopen_lpeg);
            lua.OpenLibs(LuaDLL.luaopen_cjson_safe);
            lua.OpenLibs(LuaDLL.luaopen_bit);
            lua.OpenLibs(LuaDLL.luaopen_socket_core);
        }

        //Initialize the path of Lua
        void InitLuaPath() {
        }

        //Launch the Lua script
        public object[] DoFile(string filename) {
            return lua.DoFile(filename);
        }

        /// <summary>
        /// 执行Lua方法
        /// </summary>
        public static LuaFunction GetFunction(string func) {
            // Returns null before the VM exists.
            if (inst.lua != null) {
                return inst.lua.GetFunction(func);
            }
            return null;
        }
        /// <summary>
        /// 执行Lua方法
        /// </summary>
        public object[] CallFunction(string funcName ,params object[] args)
        {
            if (lua != null)
            {
                LuaFunction func = lua.GetFunction(funcName);
                if (func != null)
                {
                    return func.Call(args);
                }
            }
            return null;
        }

           
        /// <summary>
        /// 执行Lua垃圾回收。
        /// </summary>
        public void LuaGC() {
            lua.LuaGC(LuaGCOptions.LUA_GCCOLLECT);
        }

        /// <summary>
        /// 清理
        /// </summary>
        public void Close() {
            // Requires the looper from Start. It is destroyed before the state is disposed, so it
            // cannot run against a disposed state.
            loop.Destroy();
            loop = null;
            lua.Dispose();
            lua = null;
        }
    }
}
