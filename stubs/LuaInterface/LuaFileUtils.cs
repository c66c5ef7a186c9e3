// Stand-in for the tolua runtime (C# side of the Lua binding): script loading, LuaLooper, LuaCoroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using KeraLua;
using UnityEngine;

namespace LuaInterface
{
    // Reads scripts from the bundles given to AddSearchBundle (latest first), else a file at a rooted path.
    public class LuaFileUtils
    {
        static LuaFileUtils instance;
        /// <summary>
        /// beZip is never read in this stub. Scripts always come from the search bundles first and
        /// then only from a rooted file path. In tolua, beZip false reads script files through the
        /// search paths, and beZip true reads them from the bundles added with AddSearchBundle.
        /// </summary>
        public bool beZip = false;
        readonly List<KeyValuePair<string, AssetBundle>> bundles = new List<KeyValuePair<string, AssetBundle>>();

        public static LuaFileUtils Instance
        {
            get { return instance ?? (instance = new LuaFileUtils()); }
            set { instance = value; }
        }

        public void AddSearchBundle(string name, AssetBundle bundle, bool isGameModule = false)
        {
            bundles.RemoveAll(p => p.Key == name);
            bundles.Add(new KeyValuePair<string, AssetBundle>(name, bundle));
        }

        // "a.b" (require) and "a/b.lua" (DoFile) both name "a/b.lua".
        public virtual byte[] ReadFile(string fileName)
        {
            if (!fileName.EndsWith(".lua", StringComparison.OrdinalIgnoreCase))
            {
                fileName = fileName.Replace('.', '/') + ".lua";
            }
            for (int i = bundles.Count - 1; i >= 0; i--)
            {
                AssetBundle b = bundles[i].Value;
                if (b == null)
                {
                    continue;
                }
                byte[] data = b.ReadEntry(fileName) ?? b.ReadEntry(fileName + ".bytes");
                if (data != null)
                {
                    return data;
                }
            }
            return Path.IsPathRooted(fileName) && File.Exists(fileName) ? File.ReadAllBytes(fileName) : null;
        }

        // package.searchers entry: finds a module through LuaFileUtils.Instance.
        internal static int Searcher(IntPtr L)
        {
            Lua l = Lua.FromIntPtr(L);
            string name = l.ToString(1, false);
            byte[] data = Instance.ReadFile(name);
            if (data == null)
            {
                l.PushString("\n\tno file '" + name + "' in the Lua bundles");
                return 1;
            }
            if (l.LoadBuffer(data, "@" + name.Replace('.', '/') + ".lua") != LuaStatus.OK)
            {
                return LuaDLL.luaL_throw(L, l.ToString(-1, false));
            }
            l.PushString(name);
            return 2;
        }
    }

    // Calls Lua's global Update(deltaTime, unscaledDeltaTime) and LateUpdate() each frame when Lua defines them.
    public class LuaLooper : MonoBehaviour
    {
        public LuaState luaState;

        void Update()
        {
            if (luaState != null && luaState.L != null)
            {
                luaState.CallIfDefined("Update", Time.deltaTime, Time.unscaledDeltaTime);
            }
        }

        void LateUpdate()
        {
            if (luaState != null && luaState.L != null)
            {
                luaState.CallIfDefined("LateUpdate");
                luaState.Collect();
            }
        }

        public void Destroy()
        {
            luaState = null;
            UnityEngine.Object.Destroy(this);
        }
    }

    // Lua globals StartCoroutine(f, ...), WaitForSeconds(t), WaitForEndOfFrame(), WaitForFixedUpdate(), Yield(obj),
    // StopCoroutine(co): a Lua coroutine driven as an engine coroutine of the given MonoBehaviour.
    public static class LuaCoroutine
    {
        const string Source = @"
local start, wait, endframe = ...
local create, yield, pack, unpack = coroutine.create, coroutine.yield, table.pack, table.unpack
function StartCoroutine(f, ...)
  local args = pack(...)
  return start(create(function() return f(unpack(args, 1, args.n)) end))
end
function WaitForSeconds(t) return yield(wait(t)) end
function WaitForEndOfFrame() return yield(endframe()) end
function WaitForFixedUpdate() return yield(nil) end
function Yield(o) return yield(o) end
";

        public static void Register(LuaState state, MonoBehaviour behaviour)
        {
            Lua l = state.L;
            if (l.LoadString(Source, "=LuaCoroutine") != LuaStatus.OK)
            {
                throw new LuaException(l.ToString(-1, false));
            }
            state.PushFunction(L =>
            {
                Lua t = Lua.FromIntPtr(L).ToThread(1);
                if (t == null)
                {
                    return LuaDLL.luaL_throw(L, "StartCoroutine: coroutine expected");
                }
                Lua.FromIntPtr(L).PushCopy(1);
                var routine = new Routine(state, Lua.FromIntPtr(L).Ref(LuaRegistry.Index));
                ToLua.PushObject(L, behaviour.StartCoroutine(routine));
                return 1;
            });
            state.PushFunction(L =>
            {
                ToLua.PushObject(L, new WaitForSeconds((float)LuaDLL.luaL_checknumber(L, 1)));
                return 1;
            });
            state.PushFunction(L =>
            {
                ToLua.PushObject(L, new WaitForEndOfFrame());
                return 1;
            });
            if (l.PCall(3, 0, 0) != LuaStatus.OK)
            {
                throw new LuaException(l.ToString(-1, false));
            }
            state.PushFunction(L =>
            {
                Coroutine co = ToLua.ToObject(L, 1) as Coroutine;
                if (co != null)
                {
                    behaviour.StopCoroutine(co);
                }
                return 0;
            });
            l.SetGlobal("StopCoroutine");
        }

        class Routine : IEnumerator
        {
            readonly LuaState state;
            int threadRef;

            public Routine(LuaState state, int threadRef)
            {
                this.state = state;
                this.threadRef = threadRef;
            }

            public object Current { get; private set; }

            public bool MoveNext()
            {
                Lua l = state.L;
                if (l == null || threadRef == 0)
                {
                    return false;
                }
                l.RawGetInteger(LuaRegistry.Index, threadRef);
                Lua t = l.ToThread(-1);
                l.Pop(1);
                int n;
                LuaStatus status = t.Resume(null, 0, out n);
                if (status == LuaStatus.Yield)
                {
                    Current = n > 0 ? ToLua.ToObject(t.Handle, -n) : null;
                    t.Pop(n);
                    return true;
                }
                if (status != LuaStatus.OK)
                {
                    string msg = t.ToString(-1, false);
                    l.Traceback(t, msg, 0);
                    Debug.LogError(l.ToString(-1, false));
                    l.Pop(1);
                }
                l.Unref(LuaRegistry.Index, threadRef);
                threadRef = 0;
                Current = null;
                return false;
            }

            public void Reset()
            {
            }
        }
    }
}
