// Stand-in for the tolua runtime (C# side of the Lua binding): ToLua value conversions, TypeChecker, LuaMisc.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using KeraLua;

namespace LuaInterface
{
    public static class ToLua
    {
        static Lua Get(IntPtr L)
        {
            return Lua.FromIntPtr(L);
        }

        static LuaException ArgError(Lua l, int idx, string expected)
        {
            return new LuaException("bad argument #" + idx + " (" + expected + " expected, got " + TypeName(l, idx) + ")");
        }

        static string TypeName(Lua l, int idx)
        {
            object o;
            LuaState st = LuaState.Get(l.Handle);
            if (st != null && st.TryGetObject(l, idx, out o) && o != null)
            {
                return LuaMisc.GetTypeName(o.GetType());
            }
            return l.TypeName(l.Type(idx));
        }

        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = Get(L).GetTop();
            if (n != count)
            {
                throw new LuaException("no overload for method takes '" + n + "' arguments");
            }
        }

        public static string CheckString(IntPtr L, int idx)
        {
            Lua l = Get(L);
            if (l.IsNil(idx))
            {
                return null;
            }
            if (!l.IsStringOrNumber(idx))
            {
                throw ArgError(l, idx, "string");
            }
            return LuaDLL.lua_tostring(L, idx);
        }

        public static string ToString(IntPtr L, int idx)
        {
            return LuaDLL.lua_tostring(L, idx);
        }

        public static object ToObject(IntPtr L, int idx)
        {
            Lua l = Get(L);
            object o;
            LuaState st = LuaState.Get(L);
            return st != null && st.TryGetObject(l, idx, out o) ? o : null;
        }

        // Converts any Lua value to C#: numbers as double, tables as object[] (a sequence) or Dictionary<string, object>.
        public static object ToVarObject(IntPtr L, int idx)
        {
            Lua l = Get(L);
            switch (l.Type(idx))
            {
                case LuaType.Number: return l.ToNumber(idx);
                case LuaType.String: return LuaDLL.lua_tostring(L, idx);
                case LuaType.Boolean: return l.ToBoolean(idx);
                case LuaType.Function: return LuaState.Get(L).ToFunction(l, idx);
                case LuaType.UserData: return ToObject(L, idx);
                case LuaType.Table: return ToTable(l, idx);
                default: return null;
            }
        }

        /// <summary>
        /// Copies the table into C#: if every key is an integer and the keys "1" to "n" are all
        /// present, the result is object[] in key order. Any other table, including an empty one,
        /// becomes a Dictionary keyed by lua_tostring of each key. tolua instead returns a LuaTable
        /// reference, or a Unity value type for tables it tags as one, so changes made in C# reach
        /// the Lua table there but not here.
        /// </summary>
        static object ToTable(Lua l, int idx)
        {
            idx = l.AbsIndex(idx);
            var dict = new Dictionary<string, object>();
            bool seq = true;
            l.PushNil();
            while (l.Next(idx))
            {
                if (!l.IsInteger(-2))
                {
                    seq = false;
                }
                dict[LuaDLL.lua_tostring(l.Handle, -2) ?? "?"] = ToVarObject(l.Handle, -1);
                l.Pop(1);
            }
            if (!seq || dict.Count == 0)
            {
                return dict;
            }
            object[] arr = new object[dict.Count];
            for (int i = 0; i < arr.Length; i++)
            {
                object v;
                if (!dict.TryGetValue((i + 1).ToString(), out v))
                {
                    return dict;
                }
                arr[i] = v;
            }
            return arr;
        }

        public static object[] ToParamsObject(IntPtr L, int stackPos, int count)
        {
            object[] res = new object[Math.Max(count, 0)];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = ToVarObject(L, stackPos + i);
            }
            return res;
        }

        public static LuaFunction ToLuaFunction(IntPtr L, int idx)
        {
            Lua l = Get(L);
            return l.Type(idx) == LuaType.Function ? LuaState.Get(L).ToFunction(l, idx) : null;
        }

        public static LuaFunction CheckLuaFunction(IntPtr L, int idx)
        {
            Lua l = Get(L);
            if (l.IsNil(idx))
            {
                return null;
            }
            if (l.Type(idx) != LuaType.Function)
            {
                throw ArgError(l, idx, "function");
            }
            return LuaState.Get(L).ToFunction(l, idx);
        }

        public static byte[] CheckByteBuffer(IntPtr L, int idx)
        {
            Lua l = Get(L);
            switch (l.Type(idx))
            {
                case LuaType.Nil: return null;
                case LuaType.String: return l.ToBuffer(idx, false);
            }
            object o = ToObject(L, idx);
            if (o is byte[])
            {
                return (byte[])o;
            }
            if (o is LuaByteBuffer)
            {
                return ((LuaByteBuffer)o).buffer;
            }
            throw ArgError(l, idx, "byte[]");
        }

        public static string[] CheckStringArray(IntPtr L, int idx)
        {
            Lua l = Get(L);
            if (l.IsNil(idx))
            {
                return null;
            }
            if (l.IsTable(idx))
            {
                int n = (int)l.RawLen(idx);
                string[] res = new string[n];
                for (int i = 0; i < n; i++)
                {
                    l.RawGetInteger(idx, i + 1);
                    res[i] = LuaDLL.lua_tostring(L, -1);
                    l.Pop(1);
                }
                return res;
            }
            object o = ToObject(L, idx);
            if (o is string[])
            {
                return (string[])o;
            }
            throw ArgError(l, idx, "string[]");
        }

        public static object CheckObject(IntPtr L, int idx, Type t)
        {
            Lua l = Get(L);
            object o;
            if (l.IsNil(idx))
            {
                return null;
            }
            if (Convert(l, idx, t, out o))
            {
                return o;
            }
            throw ArgError(l, idx, LuaMisc.GetTypeName(t));
        }

        public static object CheckUnityObject(IntPtr L, int idx, Type t)
        {
            return CheckObject(L, idx, t);
        }

        // Converts the Lua value at idx to type t when it fits.
        internal static bool Convert(Lua l, int idx, Type t, out object o)
        {
            o = null;
            LuaType lt = l.Type(idx);
            if (lt == LuaType.Nil || lt == LuaType.None)
            {
                return !t.IsValueType;
            }
            if (lt == LuaType.UserData)
            {
                o = ToObject(l.Handle, idx);
                if (o != null && t.IsEnum && o.GetType() != t && o is IConvertible)
                {
                    o = Enum.ToObject(t, o);
                }
                return o != null && t.IsInstanceOfType(o);
            }
            if (lt == LuaType.Number)
            {
                double d = l.ToNumber(idx);
                if (t.IsEnum)
                {
                    o = Enum.ToObject(t, (long)d);
                    return true;
                }
                Type u = t == typeof(object) || t == typeof(ValueType) ? typeof(double) : t;
                if (u.IsPrimitive && u != typeof(bool) && u != typeof(IntPtr))
                {
                    o = u == typeof(char) ? (object)(char)(long)d : System.Convert.ChangeType(u == typeof(float) || u == typeof(double) ? d : Math.Truncate(d), u);
                    return true;
                }
                if (t == typeof(string))
                {
                    o = LuaDLL.lua_tostring(l.Handle, idx);
                    return true;
                }
                return false;
            }
            if (lt == LuaType.String)
            {
                if (t == typeof(byte[]))
                {
                    o = l.ToBuffer(idx, false);
                    return true;
                }
                o = LuaDLL.lua_tostring(l.Handle, idx);
                return t.IsAssignableFrom(typeof(string));
            }
            if (lt == LuaType.Boolean)
            {
                o = l.ToBoolean(idx);
                return t == typeof(bool) || t == typeof(object);
            }
            if (lt == LuaType.Function && (t == typeof(LuaFunction) || t == typeof(object)))
            {
                o = LuaState.Get(l.Handle).ToFunction(l, idx);
                return true;
            }
            // Tables convert only to object, and only as a copy; tolua can also pass a table to a
            // LuaTable parameter.
            if (lt == LuaType.Table && t == typeof(object))
            {
                o = ToTable(l, idx);
                return true;
            }
            return false;
        }

        public static void Push(IntPtr L, Delegate d) { PushObject(L, d); }
        public static void Push(IntPtr L, byte[] b) { PushObject(L, b); }
        public static void Push(IntPtr L, UnityEngine.Object o) { PushObject(L, o); }
        public static void Push(IntPtr L, Array a) { PushObject(L, a); }

        internal static void Push(IntPtr L, object o)
        {
            PushObject(L, o);
        }

        // C# to Lua: primitives and enums as Lua values, strings and byte buffers as Lua strings, everything else as
        // userdata that comes back as the same object. A destroyed engine object is nil.
        public static void PushObject(IntPtr L, object o)
        {
            Lua l = Get(L);
            if (o == null || (o is UnityEngine.Object && (UnityEngine.Object)o == null))
            {
                l.PushNil();
                return;
            }
            switch (o)
            {
                case string s: l.PushString(s); return;
                case bool b: l.PushBoolean(b); return;
                case byte[] buf: l.PushBuffer(buf); return;
                case LuaByteBuffer lb: l.PushBuffer(lb.buffer ?? new byte[0]); return;
                case LuaFunction f: l.RawGetInteger(LuaRegistry.Index, f.reference); return;
                case char c: l.PushInteger(c); return;
                case float fl: l.PushNumber(fl); return;
                case double db: l.PushNumber(db); return;
                case decimal dc: l.PushNumber((double)dc); return;
                case Enum e: l.PushInteger(System.Convert.ToInt64(e)); return;
                // A ulong above long.MaxValue wraps to a negative Lua integer here; tolua pushes
                // 64-bit integers as its own int64 and uint64 values rather than as plain numbers.
                case ulong ul: l.PushInteger((long)ul); return;
                case IConvertible ic when o.GetType().IsPrimitive: l.PushInteger(ic.ToInt64(null)); return;
            }
            LuaState.Get(L).PushObject(l, o);
        }

        // ---- functions the binding itself registers ----------------------------------------------------------------

        internal static int GetElement(IntPtr L)
        {
            IList list = ToObject(L, 1) as IList;
            int i = (int)Get(L).ToNumber(2);
            if (list == null || i < 0 || i >= list.Count)
            {
                Get(L).PushNil();
                return 1;
            }
            PushObject(L, list[i]);
            return 1;
        }

        internal static int SetElement(IntPtr L)
        {
            IList list = ToObject(L, 1) as IList;
            if (list == null)
            {
                return LuaDLL.luaL_throw(L, "attempt to index a non-list object");
            }
            Type et = list is Array ? list.GetType().GetElementType() : typeof(object);
            list[(int)Get(L).ToNumber(2)] = CheckObject(L, 3, et);
            return 0;
        }

        internal static int ArrayLength(IntPtr L)
        {
            Array a = ToObject(L, 1) as Array;
            Get(L).PushInteger(a == null ? 0 : a.Length);
            return 1;
        }

        internal static int ObjToString(IntPtr L)
        {
            object o = ToObject(L, 1);
            Get(L).PushString(o == null ? "nil" : o.ToString());
            return 1;
        }

        internal static int CallDelegate(IntPtr L)
        {
            Delegate d = (Delegate)ToObject(L, 1);
            var ps = d.Method.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                args[i] = CheckObject(L, i + 2, ps[i].ParameterType);
            }
            object r = d.DynamicInvoke(args);
            if (d.Method.ReturnType == typeof(void))
            {
                return 0;
            }
            PushObject(L, r);
            return 1;
        }

        /// <summary>
        /// Joins the values with tabs; tolua's print also puts the calling chunk name and line in
        /// front.
        /// </summary>
        internal static int Print(IntPtr L)
        {
            Lua l = Get(L);
            int n = l.GetTop();
            var parts = new string[n];
            for (int i = 1; i <= n; i++)
            {
                parts[i - 1] = l.ToString(i, true);
            }
            UnityEngine.Debug.Log(string.Join("\t", parts));
            return 0;
        }
    }

    public static class TypeChecker
    {
        public static bool CheckTypes(IntPtr L, int begin, params Type[] types)
        {
            Lua l = Lua.FromIntPtr(L);
            for (int i = 0; i < types.Length; i++)
            {
                int idx = begin + i;
                Type t = types[i];
                LuaType lt = l.Type(idx);
                object o;
                if (lt == LuaType.Function && (typeof(Delegate).IsAssignableFrom(t) || t == typeof(LuaFunction)))
                {
                    continue;
                }
                if (lt == LuaType.Nil && (!t.IsValueType))
                {
                    continue;
                }
                // Here tables match only object; tolua's checker also accepts tables for LuaTable
                // and for its Lua value types such as Vector3.
                if (lt == LuaType.Table && t != typeof(object))
                {
                    return false;
                }
                if (!ToLua.Convert(l, idx, t, out o))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public static class LuaMisc
    {
        public static string GetTypeName(Type t)
        {
            if (t.IsArray)
            {
                return GetTypeName(t.GetElementType()) + "[]";
            }
            string name = (t.FullName ?? t.Name).Replace('+', '.');
            if (t.IsGenericType)
            {
                name = name.Substring(0, name.IndexOf('`')) + "<" + string.Join(",", t.GetGenericArguments().Select(GetTypeName)) + ">";
            }
            return name;
        }
    }
}
