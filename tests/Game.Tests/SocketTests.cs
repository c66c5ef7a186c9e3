/*
 * Drives SocketClient against real loopback TCP listeners. It checks the bytes of sent frames, the
 * parsing of received frames that arrive together or split, and the status codes delivered as
 * "Socket" messages. Commands filters the recorded messages by client. In these tests -1 follows a
 * connect, -3 the server closing and -2 a failed connect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LuaInterface;
using UnityEngine;
using Xunit;

/// <summary>
/// SocketClient against TCP listeners on 127.0.0.1 inside the test. The "Socket" messages are handed over by
/// MessageCenter.DealMessage, the main thread's call, in WebServer.Wait's frames.
/// </summary>
public class SocketTests
{
    /// <summary>
    /// Filled by the single handler registered in the static constructor and never cleared, so
    /// Commands selects entries by client.
    /// </summary>
    static readonly List<object[]> socketMessages = new List<object[]>();

    static SocketTests()
    {
        MessageCenter.Register("Socket", new MessageFunc(args => socketMessages.Add(args)));
    }

    static byte[] Read(NetworkStream s, int n)
    {
        // NetworkStream.Read may return fewer bytes than asked, so reading repeats until n bytes
        // have arrived.
        byte[] b = new byte[n];
        for (int got = 0; got < n;)
            got += s.Read(b, got, n - got);
        return b;
    }

    /// <summary>A frame as the server sends it: length, type, 4-byte cmd, 4-byte seq, 2-byte command, body.</summary>
    static byte[] Frame(ushort command, byte[] body, int? subCommand = null)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        // The length counts everything after its own 4 bytes: 1 type byte + 4 + 4 + 2 command
        // bytes = 11, plus 4 for a sub command, plus the body. For example, a 3-byte body gives
        // 14.
        w.Write(11 + (subCommand.HasValue ? 4 : 0) + body.Length);
        w.Write((byte)1); w.Write(0u); w.Write(0u); w.Write(command);
        if (subCommand.HasValue) w.Write(subCommand.Value);
        w.Write(body);
        return ms.ToArray();
    }

    static int[] Commands(SocketClient c)
    {
        return socketMessages.Where(m => m[0] == c).Select(m => (int)m[1]).ToArray();
    }

    [Fact]
    public void SocketSendsFramesReceivesMessagesAndReportsTheServerClosing()
    {
        Scene.Reset();
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        int port = ((IPEndPoint)server.LocalEndpoint).Port;
        SocketClient client = new SocketClient();
        client.Connect("127.0.0.1", port);
        TcpClient peer = server.AcceptTcpClient();
        NetworkStream s = peer.GetStream();
        Assert.True(WebServer.Wait(() => Commands(client).Contains(-1)));

        client.Send(1001, new LuaByteBuffer(new byte[] { 9, 8 }), 2, 7);
        // The length is 11 + 2 = 13. The third argument fills the type byte and the fourth fills
        // the 4-byte cmd field. The 4-byte seq field is 0, and 0xE9 0x03 is 1001 in little-endian
        // order.
        Assert.Equal(new byte[] { 13, 0, 0, 0, 2, 7, 0, 0, 0, 0, 0, 0, 0, 0xE9, 0x03, 9, 8 }, Read(s, 17));
        client.Send(300, new LuaByteBuffer(new byte[] { 5 }), 39, 6);   // forwarded to a game: command 1039
        // The length is 16 = 11 + 4 + 1. The type byte is 4, and the command is 1039 (0x040F). The
        // original 300 follows as a 4-byte sub command (0x2C 0x01 0 0) before the body.
        Assert.Equal(new byte[] { 16, 0, 0, 0, 4, 6, 0, 0, 0, 0, 0, 0, 0, 0x0F, 0x04, 0x2C, 0x01, 0, 0, 5 }, Read(s, 20));

        // two frames in one write, then a frame split across two writes
        byte[] both = Frame(2002, new byte[] { 1, 2, 3 }).Concat(Frame(1039, new byte[] { 4 }, 77)).ToArray();
        s.Write(both, 0, both.Length);
        byte[] split = Frame(2003, new byte[] { 6, 7 });
        s.Write(split, 0, 6);
        // Waiting for 77 shows that a 1039 frame is reported under its sub command. Six bytes of
        // the split frame alone bring no message; the 2003 frame is reported only once the rest
        // arrives.
        Assert.True(WebServer.Wait(() => Commands(client).Contains(77)));
        s.Write(split, 6, split.Length - 6);
        Assert.True(WebServer.Wait(() => Commands(client).Contains(2003)));
        object[][] got = socketMessages.Where(m => m[0] == client && (int)m[1] > 0).ToArray();
        Assert.Equal(new[] { 2002, 77, 2003 }, got.Select(m => (int)m[1]));
        Assert.Equal(new byte[] { 1, 2, 3 }, ((LuaByteBuffer)got[0][2]).buffer);
        Assert.Equal(new byte[] { 4 }, ((LuaByteBuffer)got[1][2]).buffer);
        Assert.Equal(new byte[] { 6, 7 }, ((LuaByteBuffer)got[2][2]).buffer);

        peer.Close();
        Assert.True(WebServer.Wait(() => Commands(client).Contains(-3)));   // the server closed: bytesRead < 1

        client.ReConnect();
        TcpClient again = server.AcceptTcpClient();
        again.ReceiveTimeout = 5000;
        // ReConnect opens a new connection, which is reported as a second -1.
        Assert.True(WebServer.Wait(() => Commands(client).Count(c => c == -1) == 2));
        client.Close();
        // A read returning 0 bytes means the peer ended the stream.
        Assert.Equal(0, again.GetStream().Read(new byte[1], 0, 1));   // the client's Close ends the stream
        server.Stop();
    }

    [Fact]
    public void SocketToAPortNobodyListensOnGivesTheDisconnectStatus()
    {
        Scene.Reset();
        // A port taken from a listener that is then stopped has no one listening, so the connect
        // reports only -2.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        SocketClient client = new SocketClient();
        client.Connect("127.0.0.1", port);
        Assert.True(WebServer.Wait(() => Commands(client).Length > 0));
        Assert.Equal(new[] { -2 }, Commands(client));
    }
}
