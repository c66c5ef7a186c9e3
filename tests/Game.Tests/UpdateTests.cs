using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The version server (ConnectUpdate) and the game module update (GameManager) against servers on 127.0.0.1.</summary>
public class UpdateTests
{
    static byte[] Version(ReqFullVersion v)
    {
        byte[] body = new byte[Marshal.SizeOf<ReqFullVersion>()];
        MemoryMarshal.Write(body, in v);
        return BitConverter.GetBytes((short)body.Length).Concat(body).ToArray();
    }

    [Fact]
    public void VersionServerReplyReachesLuaAndNoReplyGivesTheTimeOut()
    {
        Lobby.Start();
        Lobby.Lua.DoString(@"UpdateManager = {
            ConnectUpdateCallBack = function(big, v, size) LuaFramework.Util.Log('update '..big..' '..v..' '..size) end,
            ConnectUpdateTimeOut = function() LuaFramework.Util.Log('update timeout') end }");
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        int port = ((IPEndPoint)server.LocalEndpoint).Port;

        new ConnectUpdate().ConnectUpdateServer("127.0.0.1", port, 5, 2);
        NetworkStream s = server.AcceptTcpClient().GetStream();
        byte[] asked = new byte[34];
        for (int got = 0; got < 34;) got += s.Read(asked, got, 34 - got);
        Assert.Equal(32, BitConverter.ToInt16(asked, 0));
        ReqFullVersion request = MemoryMarshal.Read<ReqFullVersion>(asked.AsSpan(2));
        Assert.Equal((5, 2), (request.nGameID, request.lPlatform));
        byte[] reply = Version(new ReqFullVersion { lBigVersion = 3, lVersion = 7, lVersionSize = 1234 });
        s.Write(reply, 0, 1);   // the length comes in two reads
        s.Flush();
        System.Threading.Thread.Sleep(20);
        s.Write(reply, 1, reply.Length - 1);
        Assert.True(WebServer.Wait(() => Lobby.Logged("update 3 7 1234")));

        ConnectUpdate silent = new ConnectUpdate();
        silent.ConnectUpdateServer("127.0.0.1", port, 5, 2);
        NetworkStream s2 = server.AcceptTcpClient().GetStream();
        silent.TimeOut();
        Assert.True(Lobby.Logged("update timeout"));
        reply = Version(new ReqFullVersion { lBigVersion = 9, lVersion = 9, lVersionSize = 9 });
        s2.Write(reply, 0, reply.Length);   // too late: dropped
        WebServer.Wait(() => false, 0.3);
        Assert.DoesNotContain(FrameDriver.Logs, l => l.EndsWith("update 9 9 9"));
        server.Stop();
    }

    static byte[] Bundle(string asset)
    {
        MemoryStream ms = new MemoryStream();
        using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            using (StreamWriter w = new StreamWriter(zip.CreateEntry(asset + ".txt").Open()))
                w.Write(asset);
        return ms.ToArray();
    }

    static readonly byte[] CardsA = Bundle("a"), CardsB = Bundle("b");
    static string Dir { get { return Util.dataPath + "poker/"; } }

    /// <summary>The lobby started, the module "poker" at version 1 on disk, and Lua's callback recording its calls.</summary>
    static Main Module(WebServer web, string version, string remoteIni)
    {
        Main main = Lobby.Start();
        Directory.CreateDirectory(Dir);
        File.WriteAllText(Dir + "pokerAssetsList.ini", "cardsA.u3d=1\ncardsB.u3d=1\n");
        File.WriteAllBytes(Dir + "cardsA.u3d", CardsA);
        File.WriteAllBytes(Dir + "cardsB.u3d", CardsA);
        web.Files["/poker/" + version + "/pokerAssetsList.ini"] = Encoding.UTF8.GetBytes(remoteIni);
        Lobby.Lua.DoString("function onModule(v) LuaFramework.Util.Log('module:' .. tostring(v)) end");
        return main;
    }

    static string[] Calls()
    {
        return FrameDriver.Logs.Where(l => l.Contains("module:")).Select(l => l.Substring(l.IndexOf("module:") + 7)).ToArray();
    }

    static bool Loaded(string name)
    {
        return ResourceManager.IsLoaded(name, Util.md5file(Dir + name).ToUpper());
    }

    static void Update(Main main, WebServer web, string version, string end, bool confirm)
    {
        GameManager.DownloadGameModule("poker", version, web.Url, Lobby.Lua.GetFunction("onModule"));
        if (confirm)
        {
            Assert.True(WebServer.Wait(() => main.isShowMsgBox));
            main.transform.Find("msgBox/ok").GetComponent<Button>().onClick.Invoke();
        }
        Assert.True(WebServer.Wait(() => Calls().LastOrDefault() == end), string.Join(",", Calls()));
    }

    [Fact]
    public void ModuleUpdateDownloadsOnlyTheChangedBundleThenLoadsAndRecordsIt()
    {
        using WebServer web = new WebServer();
        Main main = Module(web, "3", "cardsA.u3d=1\ncardsB.u3d=2\n");
        web.Files["/poker/3/cardsB.u3d"] = CardsB;
        Update(main, web, "3", "start", true);
        Assert.Equal(new[] { "GET /poker/3/pokerAssetsList.ini", "GET /poker/3/cardsB.u3d" }, web.Requests);
        Assert.Equal(CardsB, File.ReadAllBytes(Dir + "cardsB.u3d"));
        Assert.False(File.Exists(Dir + "cardsB.u3d.temp"));
        Assert.Equal("cardsA.u3d=1\ncardsB.u3d=2\n", File.ReadAllText(Dir + "pokerAssetsList.ini"));
        string[] calls = Calls();
        Assert.Equal(new[] { "0", "1/1" }, calls.Take(2));
        Assert.Equal(new[] { "100", "start" }, calls.Skip(calls.Length - 2));
        Assert.True(Loaded("cardsB.u3d"));
        Assert.False(Loaded("cardsA.u3d"));

        Update(main, web, "3", "noupdate", false);   // up to date: the module's bundles are loaded
        Assert.True(Loaded("cardsA.u3d") && Loaded("cardsB.u3d"));
        GameManager.inst.ClearModuleBund();
        Assert.False(Loaded("cardsA.u3d") || Loaded("cardsB.u3d"));
    }

    [Fact]
    public void ModuleUnloadsAndABundleTheServerLacksGivesNeterror()
    {
        using WebServer web = new WebServer();
        Main main = Module(web, "1", "cardsA.u3d=1\ncardsB.u3d=1\n");
        Update(main, web, "1", "noupdate", false);
        Assert.True(Loaded("cardsA.u3d") && Loaded("cardsB.u3d"));
        GameManager.UnLoadGameMoudle("poker");
        Assert.False(Loaded("cardsA.u3d") || Loaded("cardsB.u3d"));

        web.Files["/poker/2/pokerAssetsList.ini"] = Encoding.UTF8.GetBytes("cardsA.u3d=1\ncardsB.u3d=2\n");
        Update(main, web, "2", "neterror", true);
        Assert.Equal("cardsA.u3d=1\ncardsB.u3d=1\n", File.ReadAllText(Dir + "pokerAssetsList.ini"));
        Assert.False(File.Exists(Dir + "cardsB.u3d.temp"));
    }
}
