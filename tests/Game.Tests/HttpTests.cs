/*
 * Tests the lobby's network helpers against local fixtures: UtilPing's one-call-behind ping
 * results, Util's host lookup and network flags, WWWRequest jobs started from Lua against a local
 * WebServer, and BaiduUtil's GPS hand-off to Lua and its great-circle distance. The Lua tests
 * share one pattern. Lobby.Start brings up a Lua state. The helper sets the server URL and data
 * folder as Lua globals and runs a chunk that starts requests and defines done(). It steps frames
 * until done() holds, then returns the chosen Lua values joined by spaces, so one string assertion
 * checks them all.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using LuaFramework;
using UnityEngine;
using Xunit;

/// <summary>UtilPing, the network checks, the HTTP jobs (WWWRequest from Lua) and BaiduUtil's location of the lobby client.</summary>
public class HttpTests
{
    [Fact]
    public void GetPingGivesThePreviousMeasurementAndMinusOneWhileUnfinished()
    {
        Scene.New<UtilPing>();
        // The first call only starts a measurement, and its return value is not checked.
        UtilPing.GetPing("127.0.0.1");
        // Two frames let the loopback ping finish, so the next call has a finished result to
        // return.
        FrameDriver.RunFrames(2);
        Assert.Equal(1, UtilPing.GetPing("127.0.0.1"));   // the loopback answered in 1 ms
        Assert.Equal(-1, UtilPing.GetPing("127.0.0.1"));  // no frame ran: the last ping is not done
        Assert.Equal(1, UtilPing.GetNetworkType());         // the stand-in's network is a LAN
    }

    [Fact]
    public void UtilResolvesLocalhostAndSeesTheNetwork()
    {
        IPAddress ip;
        Assert.True(Util.ParseIpFromHost("localhost", out ip));
        Assert.True(IPAddress.IsLoopback(ip));
        Assert.True(Util.NetAvailable);
        Assert.True(Util.IsWifi);
    }

    /// <summary>
    /// This is 120,000 non-constant bytes, so a download or upload must reproduce the exact
    /// sequence to pass the byte comparisons below.
    /// </summary>
    static readonly byte[] Big = Enumerable.Range(0, 120000).Select(i => (byte)(i * 13)).ToArray();

    /// <summary>Runs a Lua chunk with URL and DIR set, frames until its global "done()" is true, then gives the values of result as text.</summary>
    static string Lua(WebServer web, string chunk, string result)
    {
        // URL and DIR are set as Lua globals ahead of the chunk, so the chunk can build request
        // URLs and file paths from them.
        Lobby.Lua.DoString("URL, DIR = '" + web.Url + "', '" + Util.dataPath + "'\n" + chunk);
        // Wait keeps calling done() until it returns true, and the assertion fails if the wait
        // runs out first.
        Assert.True(WebServer.Wait(() => (bool)Lobby.Lua.DoString("return done()")[0]));
        // table.pack stores the count in t.n, so nil values still appear as the word nil instead
        // of cutting the list short. tostring prints Lua floats with a decimal, which is why
        // progress shows as 1.0.
        return (string)Lobby.Lua.DoString("local t = table.pack(" + result + ") for i = 1, t.n do t[i] = tostring(t[i]) end return table.concat(t, ' ')")[0];
    }

    [Fact]
    public void WWWRequestFromLuaGetsPostsAndReportsA404()
    {
        Lobby.Start();
        using WebServer web = new WebServer();
        web.Files["/hello.txt"] = Encoding.UTF8.GetBytes("hello");
        string r = Lua(web, @"
            local W = LuaFramework.WWWRequest
            get, safe, post, missing = W.New(URL .. 'hello.txt'), W.WWWSafe(URL .. 'hello.txt'), W.WWWSafe(URL .. 'hello.txt', 'a=1'), W.New(URL .. 'none')
            function done() return get.isDone and safe.isDone and post.isDone and missing.isDone end",
            "get.text, get.statusCode, get.error, get.progress, safe.text, post.text, missing.error, missing.statusCode, missing.isDone");
        // The missing file still completes: isDone is true, statusCode is 404, and error carries a
        // message that contains the code.
        Assert.Equal("hello 200 nil 1.0 hello hello 状态码：404 404 true", r);
        Assert.Equal("a=1", Encoding.UTF8.GetString(web.Posted));
        // The four requests run concurrently, so their arrival order varies, and sorting makes the
        // check stable. The WWWSafe call given a body is the only POST.
        Assert.Equal(new[] { "GET /hello.txt", "GET /hello.txt", "GET /none", "POST /hello.txt" }, web.Requests.OrderBy(q => q));
    }

    [Fact]
    public void WWWRequestFromLuaDownloadsToAFileResumesAndUploads()
    {
        Lobby.Start();
        using WebServer web = new WebServer();
        web.Files["/big.bin"] = Big;
        web.Files["/up"] = Encoding.UTF8.GetBytes("ok");
        File.WriteAllBytes(Util.dataPath + "up.bin", Big.Take(1000).ToArray());
        string r = Lua(web, @"
            local W = LuaFramework.WWWRequest
            local f = io.open(DIR .. 'big.bin', 'wb')
            dl = W.Download(URL .. 'big.bin', function(p, now, total) dlp = {p, now, total} end, function(bytes) f:write(bytes) end, 0)
            rs = W.Download(URL .. 'big.bin', function(p, now, total) rsp = {p, now, total} end, function(bytes) rsn = (rsn or 0) + #bytes end, 100000)
            up = W.Upload(URL .. 'up', DIR .. 'up.bin', function(p, now, total) upp = {p, now, total} end)
            bad = W.Download(URL .. 'big.bin', function() end, function(bytes) error('disk full') end, 0)
            function done() if dl.isDone and f then f:close() f = nil end return dl.isDone and rs.isDone and up.isDone and bad.isDone end",
            "dlp[1], dlp[2], dlp[3], dl.error, rsp[1], rsp[2], rsp[3], rsn, upp[1], upp[3], up.text");
        // The full download reports 1.0 at 120000 of 120000. The resume from offset 100000 hands
        // Lua only 120000 - 100000 = 20000 bytes, yet it still reports the whole file's position
        // and size. The upload reports a total of 1000, the size of up.bin.
        Assert.Equal("1.0 120000 120000 nil 1.0 120000 120000 20000 1.0 1000 ok", r);
        Assert.Equal(Big, File.ReadAllBytes(Util.dataPath + "big.bin"));
        Assert.Equal(Big.Take(1000), web.Posted);
        // An error raised inside the data callback becomes the request's error text.
        Assert.Contains("disk full", (string)Lobby.Lua.DoString("return bad.error")[0]);   // the fragment was not taken
    }

    [Fact]
    public void WWWRequestTimesOutAfterTheTimeoutItIsGiven()
    {
        using WebServer web = new WebServer();
        // The stall path never answers, so only the timeout of 1 given here can end the request.
        WWWRequest stalled = new WWWRequest(web.Url + "stall", 1);
        Assert.True(WebServer.Wait(() => stalled.isDone, 3));
        Assert.Equal("请求超时", stalled.error);
    }

    [Fact]
    public void LuaFunctionsBecomeWWWRequestDelegatesThroughDelegateFactory()
    {
        Lobby.Start();
        using WebServer web = new WebServer();
        File.WriteAllBytes(Util.dataPath + "up.bin", new byte[] { 1, 2, 3 });
        // This four-argument New takes a URL, a file to upload, nil, and a Lua function that
        // arrives as the progress delegate. For the 3-byte file, progress ends at 1.0 with 3 of 3.
        string r = Lua(web, @"
            up = LuaFramework.WWWRequest.New(URL .. 'up', DIR .. 'up.bin', nil, function(p, now, total) upp = {p, now, total} end)
            function done() return up.isDone end",
            "upp[1], upp[2], upp[3]");
        Assert.Equal("1.0 3 3", r);
    }

    [Fact]
    public void GetGPSHandsTheDevicesLocationToLuaAndTheDistanceIsTheGreatCircle()
    {
        Lobby.Start();
        // GetGPS reports to this Lua global table. Its callback logs latitude, longitude and error
        // code, so the test can read the result from the log.
        Lobby.Lua.DoString(@"BaiduMapWeb = { OnPhoneLocationResponseResult = function(lat, lng, err)
            LuaFramework.Util.Log('gps [' .. lat .. '] [' .. lng .. '] ' .. err) end }");
        BaiduUtil baidu = Scene.Build<BaiduUtil>("Baidu");
        FrameDriver.LocationEnabled = false;
        baidu.GetGPS();
        // The location reaches Lua only after a frame. With location off, the coordinates are
        // empty and the code is LocationServiceDisable.
        FrameDriver.Step();
        Assert.True(Lobby.Logged("gps [] [] LocationServiceDisable"));
        FrameDriver.LocationEnabled = true;
        FrameDriver.Location = new LocationInfo(31.5f, 121.25f);
        baidu.GetGPS();
        FrameDriver.Step();
        Assert.True(Lobby.Logged("gps [31.5] [121.25] Success"));

        // The equatorial radius 6378137 m times pi/180 gives 111319.49 m, one degree of arc.
        Assert.Equal(111319.49, baidu.LantitudeLongitudeDist(0, 0, 1, 0), 2);   // a degree on the equator
        // This is the haversine term for points at (-0.5°, -0.5°) and (0.5°, 0.5°): sin²(0.5°) for
        // the latitude change plus cos²(0.5°)·sin²(0.5°) for the longitude change.
        double a = Math.Pow(Math.Sin(Math.PI / 360), 2) + Math.Pow(Math.Cos(Math.PI / 360) * Math.Sin(Math.PI / 360), 2);
        // The expected distance is 2R·asin(√a) with R = 6378137 m, matched to one decimal place.
        Assert.Equal(2 * 6378137.0 * Math.Asin(Math.Sqrt(a)), baidu.LantitudeLongitudeDist(-0.5, -0.5, 0.5, 0.5), 1);
    }
}
