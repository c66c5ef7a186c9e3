/*
 * Tests the calls between Lua and C# in the lobby. Lua calls Util through its wrapper,
 * DelegateFactory turns Lua functions into C# delegates and removes them, and MessageCenter queues
 * messages posted from any thread until the next frame.
 */
using System.Threading;
using LuaFramework;
using LuaInterface;
using UnityEngine;
using Xunit;

public class LuaCallTests
{
    [Fact]
    public void LuaCallsUtilThroughItsWrapAndGetsTheResults()
    {
        Lobby.Start();
        // The second GetSectionsValue puts max=9 before x in section b. It only returns 2 if the
        // key x is matched whole, not as the tail of max.
        object[] r = Lobby.Lua.DoString(@"
            local U = LuaFramework.Util
            local path = U.dataPath .. 'notes/a.txt'
            U.WriteFile(path, 'hello')
            local read, had = U.ReadFile(path), U.HasFile(path)
            U.RemoveFile(path)
            U.SaveToPlayerPrefs('name', 'Ann')
            function Echo(s) return s .. '!' end
            return U.md5('abc'), U.Base64('hi'), read, had, U.HasFile(path), U.GetFromPlayerPrefs('name'),
                U.GetSectionsValue('[a]\rx=1\r[b]\rx=2\r', 'b', 'x'), U.EncodeNonAsciiCharacters('é1'),
                U.DecodeEncodedNonAsciiCharacters('\\u00e9'), U.CallMethod('_G', 'Echo', 'hey')[0], U.GetSectionsValue('[b]\rmax=9\rx=2\r', 'b', 'x')");
        Assert.Equal(new object[] { "900150983cd24fb0d6963f7d28e17f72", "aGk=", "hello", true, false, "Ann", "2", "\\u00e91", "é", "hey!", "2" }, r);
        Assert.Equal("Ann", PlayerPrefs.GetString("name"));

        // A wrong argument count comes back through pcall as a Lua error whose message mentions
        // arguments.
        object[] bad = Lobby.Lua.DoString("return pcall(LuaFramework.Util.md5, 'a', 'b')");
        Assert.Equal(false, bad[0]);
        Assert.Contains("arguments", (string)bad[1]);
        // Without pcall, the same kind of error surfaces in C# as a LuaException.
        Assert.Throws<LuaException>(() => Lobby.Lua.DoString("LuaFramework.Util.HasFile()"));
        Assert.Equal(3.0, Lobby.Lua.DoString("return 1 + 2")[0]);
    }

    [Fact]
    public void DelegateFactoryMakesLuaFunctionsIntoDelegatesAndTakesThemOff()
    {
        Lobby.Start();
        LuaFunction f = (LuaFunction)Lobby.Lua.DoString("return function(...) Got = (Got or '') .. table.concat({ ... }, ',') .. ';' end")[0];
        int cs = 0;
        CSFunction d = (CSFunction)DelegateFactory.CreateDelegate(typeof(CSFunction), f);
        // The combined delegate calls the Lua function and then the C# counter.
        d += args => cs++;
        d("a", 1);
        // Removing the Lua function leaves only the counter. The second call therefore adds no Got
        // entry, and cs reaches 2.
        d = (CSFunction)DelegateFactory.RemoveDelegate(d, f);
        d("b");
        Assert.Equal("a,1;", Lobby.Lua.DoString("return Got")[0]);
        Assert.Equal(2, cs);
        // A delegate type the factory does not handle raises a LuaException.
        Assert.Throws<LuaException>(() => DelegateFactory.CreateDelegate(typeof(System.Func<int>), f));
        ((System.Action)DelegateFactory.CreateDelegate(typeof(System.Action)))();
    }

    [Fact]
    public void MessagesPostedFromAnyThreadReachTheirFunctionsOnTheNextFrame()
    {
        Lobby.Start();
        LuaFunction f = (LuaFunction)Lobby.Lua.DoString("return function(a, b) Msg = (Msg or '') .. a .. b end")[0];
        string cs = "";
        MessageCenter.Register("Test.Lua", new MessageFunc(f));
        MessageCenter.Register("Test.CS", new MessageFunc(new CSFunction(args => cs += args[0])));
        Thread worker = new Thread(() =>
        {
            MessageCenter.Post("Test.Lua", "x", 2);
            MessageCenter.Post("Test.CS", "y");
            // Nothing is registered under this name, so the message is dropped without an error.
            MessageCenter.Post("Test.Nobody", "z");
        });
        worker.Start();
        worker.Join();
        // Posting only queues the message, and nothing runs until a frame is stepped.
        Assert.Equal("", cs);
        FrameDriver.Step();
        Assert.Equal("x2", Lobby.Lua.DoString("return Msg")[0]);
        Assert.Equal("y", cs);
        // Call with a null function does nothing. With a function, it runs at once instead of
        // waiting for a frame.
        MessageCenter.Call(null, "ignored");
        MessageCenter.Call(new MessageFunc(f), "now", "!");
        Assert.Equal("x2now!", Lobby.Lua.DoString("return Msg")[0]);
    }
}
