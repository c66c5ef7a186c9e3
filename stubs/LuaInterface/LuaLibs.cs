// Stand-in for the native Lua libraries tolua links in (bit, cjson over System.Text.Json; pb, sproto, lpeg... as plain tables).
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using KeraLua;

namespace LuaInterface
{
    static class LuaLibs
    {
        /// <summary>
        /// LuaBitOp's tohex keeps only the low n hex digits and gives uppercase digits for a
        /// negative n. This version formats the whole 32-bit value padded to at least n digits, so
        /// tohex(0x12345678, 4) gives "12345678" rather than "5678", and a negative n does not
        /// switch to uppercase.
        /// </summary>
        const string BitSource = @"
local function tobit(x)
  x = math.tointeger(x) or math.floor(x)
  x = x & 0xFFFFFFFF
  if x >= 0x80000000 then x = x - 0x100000000 end
  return x
end
local function fold(op)
  return function(a, ...)
    local r = tobit(a)
    for i = 1, select('#', ...) do r = op(r, tobit((select(i, ...)))) end
    return tobit(r)
  end
end
return {
  tobit = tobit,
  band = fold(function(a, b) return a & b end),
  bor = fold(function(a, b) return a | b end),
  bxor = fold(function(a, b) return a ~ b end),
  bnot = function(a) return tobit(~tobit(a)) end,
  lshift = function(a, n) return tobit((tobit(a) & 0xFFFFFFFF) << (n & 31)) end,
  rshift = function(a, n) return tobit((tobit(a) & 0xFFFFFFFF) >> (n & 31)) end,
  arshift = function(a, n) return tobit(tobit(a) >> (n & 31) | (tobit(a) < 0 and ~(0xFFFFFFFF >> (n & 31)) or 0)) end,
  tohex = function(a, n) return string.format('%0' .. (n or 8) .. 'x', tobit(a) & 0xFFFFFFFF) end,
}";

        // Stores the table on top of the stack as package.loaded[name] (and a global for a plain name); pops it.
        static void Publish(Lua l, string name)
        {
            l.GetGlobal("package");
            l.GetField(-1, "loaded");
            l.PushCopy(-3);
            l.SetField(-2, name);
            l.Pop(2);
            if (name.IndexOf('.') < 0)
            {
                l.SetGlobal(name);
            }
            else
            {
                l.Pop(1);
            }
        }

        /// <summary>
        /// A native library stood in by this call gets an empty table, so every field that library
        /// would provide, such as lpeg.match, is nil and calling it from Lua fails.
        /// </summary>
        internal static int OpenEmpty(IntPtr L, string name)
        {
            Lua l = Lua.FromIntPtr(L);
            l.NewTable();
            Publish(l, name);
            return 0;
        }

        internal static int OpenBit(IntPtr L)
        {
            Lua l = Lua.FromIntPtr(L);
            if (l.LoadString(BitSource, "=bit") != LuaStatus.OK || l.PCall(0, 1, 0) != LuaStatus.OK)
            {
                throw new LuaException(l.ToString(-1, false));
            }
            Publish(l, "bit");
            return 0;
        }

        internal static int OpenCJson(IntPtr L, string name, bool safe)
        {
            Lua l = Lua.FromIntPtr(L);
            LuaState st = LuaState.Get(L);
            l.NewTable();
            st.PushFunction(p => Guard(p, safe, Encode));
            l.SetField(-2, "encode");
            st.PushFunction(p => Guard(p, safe, Decode));
            l.SetField(-2, "decode");
            l.PushLightUserData(IntPtr.Zero);
            l.SetField(-2, "null");
            Publish(l, name);
            return 0;
        }

        static int Guard(IntPtr L, bool safe, LuaCSFunction f)
        {
            try
            {
                return f(L);
            }
            catch (Exception e)
            {
                if (!safe)
                {
                    return LuaDLL.luaL_throw(L, e.Message);
                }
                Lua l = Lua.FromIntPtr(L);
                l.PushNil();
                l.PushString(e.Message);
                return 2;
            }
        }

        static int Encode(IntPtr L)
        {
            Lua l = Lua.FromIntPtr(L);
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Write(l, 1, w, 0);
            }
            l.PushBuffer(ms.ToArray());
            return 1;
        }

        static void Write(Lua l, int idx, Utf8JsonWriter w, int depth)
        {
            idx = l.AbsIndex(idx);
            if (depth > 1000)
            {
                throw new LuaException("Cannot serialise, excessive nesting");
            }
            switch (l.Type(idx))
            {
                case LuaType.Nil:
                    w.WriteNullValue();
                    return;
                case LuaType.LightUserData:
                    w.WriteNullValue();
                    return;
                case LuaType.Boolean:
                    w.WriteBooleanValue(l.ToBoolean(idx));
                    return;
                case LuaType.Number:
                    double d = l.ToNumber(idx);
                    if (l.IsInteger(idx))
                    {
                        w.WriteNumberValue(l.ToInteger(idx));
                    }
                    else if (double.IsNaN(d) || double.IsInfinity(d))
                    {
                        throw new LuaException("Cannot serialise number: must not be NaN or Inf");
                    }
                    else if (d == Math.Floor(d) && Math.Abs(d) < 1e15)
                    {
                        w.WriteNumberValue((long)d);
                    }
                    else
                    {
                        w.WriteNumberValue(d);
                    }
                    return;
                case LuaType.String:
                    w.WriteStringValue(l.ToString(idx, false));
                    return;
                case LuaType.Table:
                    break;
                default:
                    throw new LuaException("Cannot serialise " + l.TypeName(l.Type(idx)) + ": type not supported");
            }
            long max = 0, count = 0;
            bool array = true;
            l.PushNil();
            while (l.Next(idx))
            {
                count++;
                if (l.IsInteger(-2) && l.ToInteger(-2) > 0)
                {
                    max = Math.Max(max, l.ToInteger(-2));
                }
                else
                {
                    array = false;
                }
                l.Pop(1);
            }
            // A table is written as an array only when its keys are exactly 1..count. For example,
            // {[1]=1, [3]=3} has count 2 and max 3, so it becomes the object {"1":1,"3":3}.
            // lua-cjson with default settings writes [1,null,3] instead, because it only rejects
            // arrays whose max is above 10 and above twice the count.
            if (array && count > 0 && max == count)
            {
                w.WriteStartArray();
                for (long i = 1; i <= max; i++)
                {
                    l.RawGetInteger(idx, i);
                    Write(l, -1, w, depth + 1);
                    l.Pop(1);
                }
                w.WriteEndArray();
                return;
            }
            w.WriteStartObject();
            l.PushNil();
            while (l.Next(idx))
            {
                LuaType kt = l.Type(-2);
                if (kt != LuaType.String && kt != LuaType.Number)
                {
                    throw new LuaException("Cannot serialise " + l.TypeName(kt) + ": table key must be a number or string");
                }
                w.WritePropertyName(LuaDLL.lua_tostring(l.Handle, -2));
                Write(l, -1, w, depth + 1);
                l.Pop(1);
            }
            w.WriteEndObject();
        }

        static int Decode(IntPtr L)
        {
            Lua l = Lua.FromIntPtr(L);
            if (l.Type(1) != LuaType.String)
            {
                throw new LuaException("bad argument #1 to 'decode' (string expected, got " + l.TypeName(l.Type(1)) + ")");
            }
            byte[] text = l.ToBuffer(1, false);
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                Read(l, doc.RootElement);
            }
            return 1;
        }

        static void Read(Lua l, JsonElement e)
        {
            l.CheckStack(4);
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    l.NewTable();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        Read(l, p.Value);
                        l.SetField(-2, p.Name);
                    }
                    break;
                case JsonValueKind.Array:
                    l.NewTable();
                    int i = 1;
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        Read(l, item);
                        l.RawSetInteger(-2, i++);
                    }
                    break;
                case JsonValueKind.String:
                    l.PushString(e.GetString());
                    break;
                case JsonValueKind.Number:
                    long n;
                    if (e.TryGetInt64(out n))
                    {
                        l.PushInteger(n);
                    }
                    else
                    {
                        l.PushNumber(e.GetDouble());
                    }
                    break;
                case JsonValueKind.True:
                    l.PushBoolean(true);
                    break;
                case JsonValueKind.False:
                    l.PushBoolean(false);
                    break;
                default:
                    l.PushLightUserData(IntPtr.Zero);
                    break;
            }
        }
    }
}
