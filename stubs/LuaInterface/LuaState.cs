// Stand-in for the tolua runtime (C# side of the Lua binding): LuaState, LuaFunction, LuaDelegate over KeraLua (Lua 5.4).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;

namespace LuaInterface
{
    public class LuaState : IDisposable
    {
        // Lua side of the binding: error re-raising wrapper, class tables with __index/__newindex walking to the base.
        const string Boot = @"
local ERR, freeobj, geti, seti, tostr = ...
local rawget, rawset, getmetatable, type, error, select, tostring = rawget, rawset, getmetatable, type, error, select, tostring
local function pass(...) if (...) == ERR then error(select(2, ...), 2) end return ... end
local function wrap(f) return function(...) return pass(f(...)) end end
local function find(c, k)
  while c do
    local v = rawget(c, k) if v ~= nil then return v end
    local g = rawget(c, '.get') if g then v = g[k] if v then return nil, v end end
    c = rawget(c, '.base')
  end
end
local function findset(c, k)
  while c do
    local s = rawget(c, '.set') s = s and s[k] if s then return s end
    c = rawget(c, '.base')
  end
end
local function index(o, k)
  local v, g = find(getmetatable(o), k)
  if g then return g(o) end
  if v == nil and type(k) == 'number' then return geti(o, k) end
  return v
end
local function newindex(o, k, v)
  local s = findset(getmetatable(o), k)
  if s then return s(o, v) end
  if type(k) == 'number' then return seti(o, k, v) end
  error(""field or property '"" .. tostring(k) .. ""' does not exist or is read-only"", 2)
end
local static = {
  __index = function(t, k) local v, g = find(t, k) if g then return g(t) end return v end,
  __newindex = function(t, k, v) local s = findset(t, k) if s then return s(t, v) end rawset(t, k, v) end,
}
local function newclass(name)
  return setmetatable({ ['.get'] = {}, ['.set'] = {}, ['.name'] = name, __name = name,
    __index = index, __newindex = newindex, __gc = freeobj, __tostring = tostr }, static)
end
local function setbase(c, b)
  rawset(c, '.base', b)
  for _, m in ipairs({ '__eq', '__tostring', '__len', '__call' }) do
    local mine = rawget(c, m)
    if (mine == nil or mine == tostr) and rawget(b, m) ~= nil then rawset(c, m, rawget(b, m)) end
  end
end
unpack = unpack or table.unpack
loadstring = loadstring or load
table.getn = table.getn or function(t) return #t end
math.pow = math.pow or function(a, b) return a ^ b end
return wrap, newclass, setbase
";

        static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();
        static readonly IntPtr ErrSentinel = new IntPtr(0x7E5710);
        static readonly KeraLua.LuaFunction dispatch = Dispatch;
        static readonly KeraLua.LuaFunction freeObj = FreeObj;

        internal Lua L;
        readonly List<LuaCSFunction> functions = new List<LuaCSFunction>();
        readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        readonly Dictionary<object, int> handles = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        readonly Dictionary<Type, int> classes = new Dictionary<Type, int>();
        readonly Dictionary<Type, int> metaCache = new Dictionary<Type, int>();
        internal readonly Dictionary<int, LuaFunction> funcs = new Dictionary<int, LuaFunction>();
        readonly List<LuaFunction> delayed = new List<LuaFunction>();
        int nextHandle = 1, refWrap, refNewClass, refSetBase, refCache, refFuncRefs, refTraceback, curClass;

        public LuaState()
        {
            L = new Lua(true);
            L.Encoding = System.Text.Encoding.UTF8;
            states[L.Handle] = this;
            L.NewTable();
            L.NewTable();
            L.PushString("v");
            L.SetField(-2, "__mode");
            L.SetMetaTable(-2);
            refCache = L.Ref(LuaRegistry.Index);
            L.NewTable();
            refFuncRefs = L.Ref(LuaRegistry.Index);
            L.GetGlobal("debug");
            L.GetField(-1, "traceback");
            refTraceback = L.Ref(LuaRegistry.Index);
            L.Pop(1);

            if (L.LoadString(Boot, "=tolua") != LuaStatus.OK)
            {
                throw new LuaException(L.ToString(-1, false));
            }
            L.PushLightUserData(ErrSentinel);
            L.PushCFunction(freeObj);
            PushRaw(ToLua.GetElement);
            PushRaw(ToLua.SetElement);
            PushRaw(ToLua.ObjToString);
            if (L.PCall(5, 3, 0) != LuaStatus.OK)
            {
                throw new LuaException(L.ToString(-1, false));
            }
            refSetBase = L.Ref(LuaRegistry.Index);
            refNewClass = L.Ref(LuaRegistry.Index);
            refWrap = L.Ref(LuaRegistry.Index);

            ClassRef(typeof(object));
            BeginClass(typeof(Array), typeof(object), "System.Array");
            RegFunction("__len", ToLua.ArrayLength);
            RegVar("Length", ToLua.ArrayLength, null);
            EndClass();
            BeginClass(typeof(Delegate), typeof(object), "System.Delegate");
            RegFunction("__call", ToLua.CallDelegate);
            EndClass();
            PushFunction(ToLua.Print);
            L.SetGlobal("print");
            PushFunction(LuaFileUtils.Searcher);
            L.GetGlobal("package");
            L.GetField(-1, "searchers");
            L.GetGlobal("table");
            L.GetField(-1, "insert");
            L.PushCopy(-3);
            L.PushInteger(2);
            L.PushCopy(-7);
            L.Call(3, 0);
            L.Pop(4);
        }

        internal static LuaState Get(IntPtr ptr)
        {
            LuaState st;
            if (states.TryGetValue(ptr, out st))
            {
                return st;
            }
            Lua l = Lua.FromIntPtr(ptr);
            return l != null && states.TryGetValue(l.MainThread.Handle, out st) ? st : null;
        }

        // ---- calling C# from Lua ------------------------------------------------------------------------------------

        static int Dispatch(IntPtr ptr)
        {
            Lua l = Lua.FromIntPtr(ptr);
            LuaState st = Get(ptr);
            LuaCSFunction f = st.functions[(int)l.ToInteger(Lua.UpValueIndex(1))];
            return Invoke(f, ptr, l);
        }

        internal static int Invoke(LuaCSFunction f, IntPtr ptr, Lua l)
        {
            LuaDLL.pendingError = null;
            int n;
            try
            {
                n = f(ptr);
            }
            catch (Exception e)
            {
                LuaDLL.pendingError = LuaDLL.pendingError ?? e.Message;
                n = 0;
            }
            string err = LuaDLL.pendingError;
            if (err != null)
            {
                LuaDLL.pendingError = null;
                l.PushLightUserData(ErrSentinel);
                l.PushString(err);
                return 2;
            }
            return n;
        }

        void PushRaw(LuaCSFunction f)
        {
            functions.Add(f);
            L.PushInteger(functions.Count - 1);
            L.PushCClosure(dispatch, 1);
        }

        // Pushes a Lua function calling f; an error recorded by f is raised in Lua with error().
        internal void PushFunction(LuaCSFunction f)
        {
            L.RawGetInteger(LuaRegistry.Index, refWrap);
            PushRaw(f);
            L.Call(1, 1);
        }

        // ---- classes ------------------------------------------------------------------------------------------------

        int ClassRef(Type t)
        {
            int r;
            if (classes.TryGetValue(t, out r))
            {
                return r;
            }
            L.RawGetInteger(LuaRegistry.Index, refNewClass);
            L.PushString(LuaMisc.GetTypeName(t));
            L.Call(1, 1);
            r = L.Ref(LuaRegistry.Index);
            classes[t] = r;
            metaCache.Clear();
            if (t != typeof(object))
            {
                SetBase(r, ClassRef(t.BaseType ?? typeof(object)));
            }
            return r;
        }

        void SetBase(int c, int b)
        {
            L.RawGetInteger(LuaRegistry.Index, refSetBase);
            L.RawGetInteger(LuaRegistry.Index, c);
            L.RawGetInteger(LuaRegistry.Index, b);
            L.Call(2, 0);
        }

        public void BeginClass(Type t, Type baseType, string name = null)
        {
            curClass = ClassRef(t);
            if (baseType != null && baseType != t)
            {
                SetBase(curClass, ClassRef(baseType));
            }
            string[] parts = (name ?? LuaMisc.GetTypeName(t)).Split('.');
            L.PushGlobalTable();
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (L.GetField(-1, parts[i]) != LuaType.Table)
                {
                    L.Pop(1);
                    L.NewTable();
                    L.PushCopy(-1);
                    L.SetField(-3, parts[i]);
                }
                L.Remove(-2);
            }
            L.RawGetInteger(LuaRegistry.Index, curClass);
            L.SetField(-2, parts[parts.Length - 1]);
            L.Pop(1);
        }

        public void EndClass()
        {
            curClass = 0;
        }

        public void RegFunction(string name, LuaCSFunction func)
        {
            L.RawGetInteger(LuaRegistry.Index, curClass);
            PushFunction(func);
            L.SetField(-2, name);
            L.Pop(1);
        }

        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
        {
            L.RawGetInteger(LuaRegistry.Index, curClass);
            if (get != null)
            {
                L.GetField(-1, ".get");
                PushFunction(get);
                L.SetField(-2, name);
                L.Pop(1);
            }
            if (set != null)
            {
                L.GetField(-1, ".set");
                PushFunction(set);
                L.SetField(-2, name);
                L.Pop(1);
            }
            L.Pop(1);
        }

        // ---- objects: userdata holding a handle into the object table ------------------------------------------------

        internal void PushObject(Lua l, object o)
        {
            int h;
            l.RawGetInteger(LuaRegistry.Index, refCache);
            if (handles.TryGetValue(o, out h))
            {
                if (l.RawGetInteger(-1, h) == LuaType.UserData)
                {
                    l.Remove(-2);
                    return;
                }
                l.Pop(1);
            }
            h = nextHandle++;
            objects[h] = o;
            handles[o] = h;
            Marshal.WriteInt32(l.NewUserData(4), h);
            l.RawGetInteger(LuaRegistry.Index, MetaFor(o.GetType()));
            l.SetMetaTable(-2);
            l.PushCopy(-1);
            l.RawSetInteger(-3, h);
            l.Remove(-2);
        }

        int MetaFor(Type t)
        {
            int r;
            if (metaCache.TryGetValue(t, out r))
            {
                return r;
            }
            for (Type b = t; b != null; b = b.BaseType)
            {
                if (classes.TryGetValue(b, out r))
                {
                    break;
                }
            }
            metaCache[t] = r;
            return r;
        }

        internal bool TryGetObject(Lua l, int idx, out object o)
        {
            o = null;
            if (l.Type(idx) != LuaType.UserData || !l.GetMetaTable(idx))
            {
                return false;
            }
            bool ours = l.GetField(-1, ".get") == LuaType.Table;
            l.Pop(2);
            return ours && objects.TryGetValue(Marshal.ReadInt32(l.ToUserData(idx)), out o);
        }

        static int FreeObj(IntPtr ptr)
        {
            LuaState st = Get(ptr);
            if (st == null)
            {
                return 0;
            }
            Lua l = Lua.FromIntPtr(ptr);
            IntPtr p = l.ToUserData(1);
            object o;
            if (p != IntPtr.Zero)
            {
                int h = Marshal.ReadInt32(p);
                if (st.objects.Remove(h, out o))
                {
                    int cur;
                    if (st.handles.TryGetValue(o, out cur) && cur == h)
                    {
                        st.handles.Remove(o);
                    }
                }
            }
            return 0;
        }

        // ---- Lua functions ------------------------------------------------------------------------------------------

        internal LuaFunction ToFunction(Lua l, int idx)
        {
            if (l.Type(idx) != LuaType.Function)
            {
                return null;
            }
            idx = l.AbsIndex(idx);
            l.RawGetInteger(LuaRegistry.Index, refFuncRefs);
            l.PushCopy(idx);
            LuaFunction f;
            if (l.RawGet(-2) == LuaType.Number && funcs.TryGetValue((int)l.ToInteger(-1), out f))
            {
                l.Pop(2);
                f.count++;
                return f;
            }
            l.Pop(1);
            l.PushCopy(idx);
            int r = l.Ref(LuaRegistry.Index);
            l.PushCopy(idx);
            l.PushInteger(r);
            l.RawSet(-3);
            l.Pop(1);
            f = new LuaFunction(this, r);
            funcs[r] = f;
            return f;
        }

        internal void Release(LuaFunction f)
        {
            if (L == null || !funcs.Remove(f.reference))
            {
                return;
            }
            L.RawGetInteger(LuaRegistry.Index, refFuncRefs);
            L.RawGetInteger(LuaRegistry.Index, f.reference);
            L.PushNil();
            L.RawSet(-3);
            L.Pop(1);
            L.Unref(LuaRegistry.Index, f.reference);
        }

        internal void PushTraceback()
        {
            L.RawGetInteger(LuaRegistry.Index, refTraceback);
        }

        internal object[] PCallResults(int nargs, int top)
        {
            if (L.PCall(nargs, -1, top + 1) != LuaStatus.OK)
            {
                string msg = L.ToString(-1, false);
                L.SetTop(top);
                throw new LuaException(msg);
            }
            object[] res = new object[L.GetTop() - top - 1];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = ToLua.ToVarObject(L.Handle, top + 2 + i);
            }
            L.SetTop(top);
            return res;
        }

        // ---- the public surface -------------------------------------------------------------------------------------

        public void Start()
        {
        }

        public void OpenLibs(LuaCSFunction open)
        {
            int top = L.GetTop();
            open(L.Handle);
            L.SetTop(top);
        }

        public void LuaSetTop(int top)
        {
            L.SetTop(top);
        }

        public int LuaGC(LuaGCOptions what, int data = 0)
        {
            return L.GarbageCollector((LuaGC)what, data);
        }

        public object[] DoString(string chunk, string chunkName = "LuaState.DoString")
        {
            return DoBuffer(System.Text.Encoding.UTF8.GetBytes(chunk), chunkName);
        }

        public object[] DoFile(string fileName)
        {
            byte[] buf = LuaFileUtils.Instance.ReadFile(fileName);
            if (buf == null)
            {
                throw new LuaException("cannot open " + fileName);
            }
            return DoBuffer(buf, "@" + fileName);
        }

        object[] DoBuffer(byte[] buf, string name)
        {
            int top = L.GetTop();
            PushTraceback();
            if (L.LoadBuffer(buf, name) != LuaStatus.OK)
            {
                string msg = L.ToString(-1, false);
                L.SetTop(top);
                throw new LuaException(msg);
            }
            return PCallResults(0, top);
        }

        /// <summary>
        /// A missing name or a non-table step along the dotted path gives null without any message
        /// here, whereas tolua's GetFunction logs a missing function by default.
        /// </summary>
        public LuaFunction GetFunction(string name)
        {
            int top = L.GetTop();
            L.PushGlobalTable();
            foreach (string part in name.Split('.'))
            {
                if (!L.IsTable(-1) && !L.IsUserData(-1))
                {
                    L.SetTop(top);
                    return null;
                }
                L.GetField(-1, part);
                L.Remove(-2);
            }
            LuaFunction f = ToFunction(L, -1);
            L.SetTop(top);
            return f;
        }

        public void DelayDispose(LuaFunction func)
        {
            if (func != null)
            {
                delayed.Add(func);
            }
        }

        // Releases what DelayDispose queued (called by LuaLooper each frame).
        public void Collect()
        {
            LuaFunction[] list = delayed.ToArray();
            delayed.Clear();
            foreach (LuaFunction f in list)
            {
                f.Dispose();
            }
        }

        // Calls a global Lua function if it is defined; errors are logged.
        internal void CallIfDefined(string name, params object[] args)
        {
            LuaFunction f = GetFunction(name);
            if (f == null)
            {
                return;
            }
            try
            {
                f.Call(args);
            }
            catch (LuaException e)
            {
                UnityEngine.Debug.LogError(e.Message);
            }
            finally
            {
                f.Dispose();
            }
        }

        public void Dispose()
        {
            if (L == null)
            {
                return;
            }
            states.Remove(L.Handle);
            L.Close();
            L = null;
            objects.Clear();
            handles.Clear();
            funcs.Clear();
        }
    }

    public class LuaFunction : IDisposable
    {
        readonly LuaState state;
        internal readonly int reference;
        internal int count = 1;
        int oldTop = -1, argCount, resultPos;

        internal LuaFunction(LuaState state, int reference)
        {
            this.state = state;
            this.reference = reference;
        }

        public LuaState GetLuaState()
        {
            return state;
        }

        bool Alive
        {
            get { return state.L != null && state.funcs.ContainsKey(reference); }
        }

        public object[] Call(params object[] args)
        {
            if (!Alive)
            {
                return null;
            }
            Lua l = state.L;
            int top = l.GetTop();
            state.PushTraceback();
            l.RawGetInteger(LuaRegistry.Index, reference);
            int n = args == null ? 0 : args.Length;
            for (int i = 0; i < n; i++)
            {
                ToLua.Push(l.Handle, args[i]);
            }
            return state.PCallResults(n, top);
        }

        public void BeginPCall()
        {
            Lua l = state.L;
            oldTop = l.GetTop();
            argCount = 0;
            state.PushTraceback();
            l.RawGetInteger(LuaRegistry.Index, reference);
        }

        // A script error is logged here and does not unwind into the C# caller.
        public void PCall()
        {
            Lua l = state.L;
            resultPos = oldTop + 2;
            if (!Alive)
            {
                l.SetTop(oldTop);
                return;
            }
            if (l.PCall(argCount, -1, oldTop + 1) != LuaStatus.OK)
            {
                string msg = l.ToString(-1, false);
                l.SetTop(oldTop);
                // tolua's LuaFunction.PCall throws a LuaException on a script error; this stub
                // only logs it and resets the stack to oldTop.
                UnityEngine.Debug.LogError(msg);
            }
        }

        public void EndPCall()
        {
            if (oldTop >= 0 && state.L != null)
            {
                state.L.SetTop(oldTop);
            }
            oldTop = -1;
        }

        public double CheckNumber()
        {
            return LuaDLL.luaL_checknumber(state.L.Handle, resultPos++);
        }

        void PushArg(object o)
        {
            ToLua.Push(state.L.Handle, o);
            argCount++;
        }

        public void PushObject(object o) { PushArg(o); }
        public void Push(bool b) { PushArg(b); }
        public void Push(int n) { PushArg(n); }
        public void Push(char c) { PushArg(c); }
        public void Push(string s) { PushArg(s); }
        public void Push(Array a) { PushArg(a); }
        public void Push(Enum e) { PushArg(e); }
        public void Push(UnityEngine.Object o) { PushArg(o); }
        public void Push(object o) { PushArg(o); }

        public void Dispose()
        {
            if (--count <= 0)
            {
                state.Release(this);
            }
        }
    }

    public class LuaDelegate
    {
        public LuaFunction func;

        public LuaDelegate(LuaFunction func)
        {
            this.func = func;
        }
    }

    public class LuaByteBuffer
    {
        public byte[] buffer;

        public LuaByteBuffer(byte[] buf)
        {
            buffer = buf;
        }
    }
}
