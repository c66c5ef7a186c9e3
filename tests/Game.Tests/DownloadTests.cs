using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LuaFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// A small HTTP server on 127.0.0.1 for the tests: serves Files by path (from a "Range: bytes=N-" offset with 206),
/// 404 for any other path; records "METHOD path" of each request and the last request body; the path "/stall" gets
/// its headers and half its body, then nothing more.
/// </summary>
public sealed class WebServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public readonly string Url;
    public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    public readonly List<string> Requests = new List<string>();
    public byte[] Posted;

    public WebServer()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(Url);
        listener.Start();
        new Thread(() =>
        {
            try { while (true) { HttpListenerContext c = listener.GetContext(); ThreadPool.QueueUserWorkItem(_ => Answer(c)); } }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
    }

    void Answer(HttpListenerContext c)
    {
        try
        {
            string path = c.Request.Url.AbsolutePath, range = c.Request.Headers["Range"];
            MemoryStream body = new MemoryStream();
            c.Request.InputStream.CopyTo(body);
            lock (Requests)
            {
                Requests.Add(c.Request.HttpMethod + " " + path);
                if (body.Length > 0) Posted = body.ToArray();
            }
            byte[] data;
            if (path == "/stall")
            {
                c.Response.ContentLength64 = 1000;
                c.Response.OutputStream.Write(new byte[500], 0, 500);
                c.Response.OutputStream.Flush();
                return;
            }
            if (!Files.TryGetValue(path, out data))
            {
                c.Response.StatusCode = 404;
                c.Response.Close();
                return;
            }
            int from = range == null ? 0 : int.Parse(range.Substring(6).TrimEnd('-'));
            if (from > 0) c.Response.StatusCode = 206;
            c.Response.ContentLength64 = data.Length - from;
            c.Response.OutputStream.Write(data, from, data.Length - from);
            c.Response.Close();
        }
        catch (Exception) { }
    }

    public void Dispose()
    {
        listener.Close();
    }

    /// <summary>Frames (each followed by MessageCenter.DealMessage, as Main.Update does) paced by real time, so that the
    /// game's time-outs count real seconds, until done or the given seconds.</summary>
    public static bool Wait(Func<bool> done, double seconds = 10)
    {
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (!done() && clock.Elapsed.TotalSeconds < seconds)
        {
            Thread.Sleep(5);
            double now = clock.Elapsed.TotalSeconds;
            FrameDriver.Step((float)Math.Min(now - last, 0.1));
            last = now;
            MessageCenter.DealMessage();
        }
        return done();
    }
}

/// <summary>ThreadManager.DownloadFile / ThreadDownloadFile against the test server.</summary>
public class DownloadTests
{
    /// <summary>Starts its download in its Start, inside a frame, as the program does, so the WebClient's events run on the frame thread.</summary>
    public class Host : MonoBehaviour
    {
        public IEnumerator download;
        IEnumerator Start() { return download; }
    }

    static readonly byte[] Data = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();

    /// <summary>Makes a host that starts the download in the next frame, and returns the completion and progress calls it gets.</summary>
    static (List<object[]> done, List<object[]> progress, string path) Download(WebServer web, string name)
    {
        Host host = Scene.New<Host>();
        List<object[]> done = new List<object[]>(), progress = new List<object[]>();
        string path = Path.Combine(FrameDriver.PersistentDataPath, "dl", "a.u3d");
        host.download = ThreadManager.DownloadFile(web.Url + name, path, new MessageFunc(a => done.Add(a)), new MessageFunc(a => progress.Add(a)));
        return (done, progress, path);
    }

    [Fact]
    public void DownloadedFileLandsAtThePathWithProgressAndCompletion()
    {
        using WebServer web = new WebServer();
        web.Files["/pack/a.u3d"] = Data;
        var (done, progress, path) = Download(web, "pack/a.u3d");
        Assert.True(WebServer.Wait(() => done.Count > 0));
        ThreadDownloadFile file = (ThreadDownloadFile)done[0][0];
        Assert.Null(file.error);
        Assert.Equal(Data, File.ReadAllBytes(path));
        Assert.False(File.Exists(path + ".data"));
        Assert.Equal(new object[] { 100, (long)Data.Length }, progress.Last());
        Assert.True(progress.Select(p => (int)p[0]).SequenceEqual(progress.Select(p => (int)p[0]).OrderBy(p => p).Distinct()));
        Assert.True(WebServer.Wait(() => file.isComplete));
    }

    [Fact]
    public void MissingFileGivesTheErrorAndNoFile()
    {
        using WebServer web = new WebServer();
        var (done, progress, path) = Download(web, "pack/none.u3d");
        Assert.True(WebServer.Wait(() => done.Count > 0));
        Assert.Contains("404", ((ThreadDownloadFile)done[0][0]).error);
        Assert.Equal("neterror", progress.Last()[0]);
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void ServerThatStopsAnsweringGivesTheTimeOut()
    {
        using WebServer web = new WebServer();
        var (done, progress, path) = Download(web, "stall");
        Assert.True(WebServer.Wait(() => progress.Count > 0));   // half the file came, then nothing
        Assert.Equal(50, progress[0][0]);
        FrameDriver.Run(5f, 0.1f);
        Assert.Empty(done);
        FrameDriver.Run(1f, 0.1f);
        Assert.Equal("time out", ((ThreadDownloadFile)done[0][0]).error);
        Assert.Equal("neterror", progress.Last()[0]);
        Assert.False(File.Exists(path));
        // The cancelled transfer ends only when the server drops its connection, and its completion runs at a later
        // frame: close the server and let that run here, not in the next test's frames.
        web.Dispose();
        WebServer.Wait(() => done.Count > 1);
    }

    [Fact]
    public void WorkThatThrowsOnItsThreadStillCompletes()
    {
        Lobby.Start();
        bool completed = false;
        ThreadManager.Do(() => throw new InvalidOperationException("broken work"), () => completed = true);
        Assert.True(Lobby.RunUntil(() => completed, 5));
        Assert.True(Lobby.Logged("broken work"));
    }
}
