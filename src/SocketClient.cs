/*
 * A TCP client that connects asynchronously, frames each outgoing packet as a 4-byte length
 * followed by a header and body, and splits the incoming stream back into those packets. Connect
 * stores the target and calls ReConnect, which starts BeginConnect plus a background thread that
 * waits on mConnLock for up to 10 seconds. On success OnConnect pulses that thread and starts the
 * read loop OnRead → OnReceive → OnReceivedMessage. Parsed packets and connection events are
 * posted to MessageCenter under "Socket". Voice packets go to VoiceChatUtl instead, and the
 * constructor registers the instance there and as the static current client.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LuaInterface;
using LuaFramework;
using System.Linq;

public class SocketClient
{
    TcpClient client = null;
    NetworkStream outStream = null;
    MemoryStream memStream;
    BinaryReader reader;
    public int iSocketPort;
    private byte[] byteBuffer = new byte[MAX_READ];
    public string iSocketAddress = string.Empty;
    /// <summary>
    /// -1 while a connect is pending, 1 once OnConnect sees the socket connected, and 0 when it is
    /// not; CheckConnectTimeout treats any negative value as still pending.
    /// </summary>
    public int ConnectionStatus = -1;
    IAsyncResult onReadAsyncResult = null;

    private const int CMD_GAME_DATA = 1039;
    private const int CMD_VOICE_DATA = 10147;

    /// <summary>
    /// Length of the receive header: 1-byte type + 4 + 4 + 2-byte command = 11. Shorter packets are
    /// dropped.
    /// </summary>
    private const int HEAD_BASE_LEN = 11;
    private const int MAX_READ = 8192;

    private const int SOCKET_CONNECT = -1;
    private const int SOCKET_DISCONNECT = -2;
    private const int SOCKET_EXCEPTION = -3;

    private static SocketClient _SocketClient = null;

    /// <summary>
    /// Static, so every instance shares this one monitor for the handshake between OnConnect and
    /// CheckConnectTimeout.
    /// </summary>
    private static readonly byte[] mConnLock = new byte[0];

    public SocketClient(){
        VoiceChatUtl.socketClient = this;
        memStream = new MemoryStream();
        reader = new BinaryReader(memStream);
        SetSocketClient (this);
    }

    public static SocketClient GetSocketClient(){
        return _SocketClient;
    }

    public static void SetSocketClient(SocketClient socketClient){
        _SocketClient = socketClient;
    }

    ~SocketClient()
    {
        Close();
        reader.Close();
        memStream.Close();
    }

    /// <summary>
    /// 连线服务器
    /// </summary>
    public void Connect(string addr, int port)
    {
        iSocketAddress = addr;
        iSocketPort = port;
        ReConnect();
    }

    public void ReConnect()
    {
        try
        {
            IPAddress ip;
            if (!Util.ParseIpFromHost(iSocketAddress, out ip))
            {
                OnDisconnected(SOCKET_DISCONNECT, string.Format("Parse ip from {0} failed", iSocketAddress));
                return;
            }

            // The socket is created for the resolved address's family, so an IPv6 result gets an
            // IPv6 socket. BeginConnect still receives the original host string.
            client = new TcpClient(ip.AddressFamily);
            client.SendTimeout = 10000;
            client.ReceiveTimeout = 10000;
            client.NoDelay = true;
            ConnectionStatus = -1;
            client.BeginConnect(iSocketAddress, iSocketPort, new AsyncCallback(OnConnect), null);

            System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(CheckConnectTimeout));
            t.IsBackground = true;
            t.Start();
        }
        catch (Exception e){
            LuaFramework.Util.Log("Socket ReConnect");

            OnDisconnected(SOCKET_DISCONNECT, e); }
    }

    //timeout 10s
    private void CheckConnectTimeout()
    {
        lock (mConnLock)
        {
            // Monitor.Wait releases mConnLock while waiting, which lets OnConnect take it and
            // pulse. If the pulse comes before this wait starts, the wait runs the full 10 s, but
            // ConnectionStatus is then 1, so no timeout is reported.
            System.Threading.Monitor.Wait(mConnLock, 10000);
            TcpClient c = client;   // Close may null client meanwhile
            if (c != null && !c.Connected && ConnectionStatus < 0)
            {
                OnDisconnected(SOCKET_DISCONNECT, new TimeoutException("Socket Connect Timeout."));
            }
        }
    }

    void OnConnect(IAsyncResult asr)
    {
        // Drops bytes buffered from any earlier connection before the first read starts.
        memStream.SetLength(0);
        try
        {
            lock (mConnLock)
            {
                // The BeginConnect callback also runs when the connect fails, and Connected tells
                // the two cases apart.
                ConnectionStatus = client.Connected ? 1 : 0;
                if (ConnectionStatus == 0)
                {
                    PostMessage(SOCKET_DISCONNECT);
                    return;
                }

                outStream = client.GetStream();           
                // The first BeginRead starts the receive loop, and each OnRead completion starts
                // the next one.
                onReadAsyncResult = client.GetStream().BeginRead(byteBuffer, 0, MAX_READ, new AsyncCallback(OnRead), null);

                PostMessage(SOCKET_CONNECT);
                System.Threading.Monitor.PulseAll(mConnLock);
            }
        }
        catch (Exception e) { OnDisconnected(SOCKET_DISCONNECT, e); }

    }

    void OnRead(IAsyncResult asr)
    {
        // After Close has set client to null, a read callback returns here without posting
        // anything.
        if (client == null || !client.Connected)
            return;
        int bytesRead = 0;
        try
        {
            lock (client.GetStream())
            {
                //读取字节流到缓冲区
                bytesRead = client.GetStream().EndRead(asr);
            }
            // A read of zero bytes means the peer closed the stream, and it is reported as
            // SOCKET_EXCEPTION.
            if (bytesRead < 1)
            {
                //包尺寸有问题，断线处理
                OnDisconnected(SOCKET_EXCEPTION, "bytesRead < 1");
                return;
            }
            OnReceive(byteBuffer, bytesRead);   //分析数据包内容，抛给逻辑层
            //分析完，再次监听服务器发过来的新消息
            lock (client.GetStream())
            {
                Array.Clear(byteBuffer, 0, byteBuffer.Length);   //清空数组
                onReadAsyncResult = client.GetStream().BeginRead(byteBuffer, 0, MAX_READ, new AsyncCallback(OnRead), null);
            }
        }
        catch (Exception ex)
        {
            OnDisconnected(SOCKET_DISCONNECT, ex);
        }
    }

    void OnWrite(IAsyncResult r)
    {
        if (client == null || !client.Connected)
            return;
        try
        {
            outStream.EndWrite(r);
        }
        catch (Exception ex)
        {
            OnDisconnected(SOCKET_DISCONNECT, ex);
        }

    }

    void OnReceive(byte[] bytes, int length)
    {
        // Appends the new bytes to any partial packet kept from earlier calls, then takes out each
        // complete packet: a 4-byte little-endian length read by ReadUInt32, then that many bytes.
        // Example: with 4 + 10 bytes buffered and a length of 20, only 10 bytes remain, so the
        // position rewinds 4 and all 14 bytes are kept for the next read.
        memStream.Seek(0, SeekOrigin.End);
        memStream.Write(bytes, 0, length);
        //Reset to beginning
        memStream.Seek(0, SeekOrigin.Begin);
        while (RemainingBytes() >= 4)
        {
            int messageLen = (int)reader.ReadUInt32();
            if (RemainingBytes() >= messageLen)
            {
                // Each packet is copied into its own stream, so OnReceivedMessage can read to the
                // end without touching the shared buffer.
                MemoryStream ms = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(ms);
                writer.Write(reader.ReadBytes(messageLen));
                ms.Seek(0, SeekOrigin.Begin);
                OnReceivedMessage(ms);
            }
            else
            {
                memStream.Position = memStream.Position - 4;
                break;
            }
        }
        //Create a new stream with any leftover bytes
        byte[] leftover = reader.ReadBytes((int)RemainingBytes());
        memStream.SetLength(0);
        memStream.Write(leftover, 0, leftover.Length);
    }

    void OnDisconnected(int dis, Exception e)
    {
        // Close runs first, so client is null before listeners hear of the disconnect. A
        // SocketException also gets its error code logged.
        Close();   //关掉客户端链接

        PostMessage(dis);

        if (e is System.Net.Sockets.SocketException) LuaFramework.Util.Log( e.ToString() + " SocketErrorCode: " + (e as System.Net.Sockets.SocketException).ErrorCode);
        else LuaFramework.Util.Log(e.ToString());
    }

    void OnDisconnected(int dis, string msg)
    {
        Close();
        PostMessage(dis);
        LuaFramework.Util.Log("SocketErrorCode: " + msg);
    }

    private long RemainingBytes()
    {
        return memStream.Length - memStream.Position;
    }

    void OnReceivedMessage(MemoryStream ms)
    {
        if (ms.Length >= HEAD_BASE_LEN)
        {
            BinaryReader r = new BinaryReader(ms);
            // After the 11-byte header, command CMD_GAME_DATA is followed by a 4-byte inner
            // command that replaces it before dispatch. The rest of the packet is the payload.
            byte nType = r.ReadByte();
            uint svrIds = r.ReadUInt32();
            uint seq = r.ReadUInt32();
            int nCommand = r.ReadUInt16();
            if (nCommand == CMD_GAME_DATA)
            {
                nCommand = r.ReadInt32();
            }
            if (nCommand == CMD_VOICE_DATA)
            {
                byte[] bytes = r.ReadBytes((int)(ms.Length - ms.Position));
                VoiceChatUtl.RevClipData(bytes);
            }
            else
            {
                LuaByteBuffer buffer = new LuaByteBuffer(r.ReadBytes((int)(ms.Length - ms.Position)));
                PostMessage(nCommand, buffer);
            }
        }
    }

    /// <summary>
    /// 关闭链接
    /// </summary>
    public void Close()
    {
        // Releases the pending read's wait handle, then shuts down and closes the socket. Calling
        // Close again finds both fields null and does nothing.
        if (onReadAsyncResult != null)
        {
            onReadAsyncResult.AsyncWaitHandle.Close();
            onReadAsyncResult = null;
        }

        TcpClient c = client;   // the read callback that closing the stream wakes closes too
        client = null;
        if (c != null)
        {
            if (c.Connected)
            {
                if (c.GetStream() != null) c.GetStream().Close();
                if (c.Client.Connected) c.Client.Shutdown(SocketShutdown.Both);
            }
            c.Close();
        }
    }

    
    protected void PostMessage(int cmd, object buffer = null)
    {
        // Listeners always receive [client, command, buffer]; buffer is null for connection
        // events.
        MessageCenter.Post("Socket", new object[] { this, cmd, buffer });
    }

    private void WriteMessage(byte[] message)
    {
        // Nothing is sent without a connected client. Each call starts its own BeginWrite with no
        // queue, and a failure here or in OnWrite goes to OnDisconnected.
        if (client == null || !client.Connected)
            return;
        try
        {
            outStream.BeginWrite(message, 0, message.Length, new AsyncCallback(OnWrite), null);
        }
        catch (Exception ex)
        {
            OnDisconnected(SOCKET_DISCONNECT, ex);
        }
    }

    public void Send(ushort nCommand, LuaByteBuffer msg, byte nTargetType, int nServerID = 0)
    {
        byte[] headBytes;
        // For type 39 the header is 15 bytes: type 4, a 4-byte nServerID, a zero sequence,
        // CMD_GAME_DATA, and nCommand as a 4-byte inner command. Otherwise it is 11 bytes,
        // matching HEAD_BASE_LEN.
        if (nTargetType == 39)    //转发游戏
        {
            LuaFramework.ByteBuffer header = new LuaFramework.ByteBuffer();
            header.WriteByte(4);
            header.WriteInt(nServerID);               //link
            header.WriteInt(0);               //seq
            header.WriteShort(CMD_GAME_DATA);   //1039
            header.WriteInt(nCommand);         // subCmd
            headBytes = header.ToBytes();
        }
        else
        {
            LuaFramework.ByteBuffer header = new LuaFramework.ByteBuffer();
            header.WriteByte(nTargetType);     // type
            // The ushort cast keeps only the low 16 bits, so 70000 becomes 4464.
            header.WriteShort((ushort)nServerID);          // nLinksvrid
            header.WriteShort(0);          // nGamesvrid
            header.WriteInt(0);          // seq
            header.WriteShort(nCommand);
            headBytes = header.ToBytes();
        }

        // len
        byte[] lenBytes = System.BitConverter.GetBytes(headBytes.Length + msg.buffer.Length);
        // 合并
        byte[] totalMsg = lenBytes.Concat(headBytes).Concat(msg.buffer).ToArray();
        WriteMessage(totalMsg);
    }
    /// <summary>
    /// Uses the same framing as Send, but the body is a raw byte array and not a LuaByteBuffer.
    /// </summary>
    public void SendVoice(ushort nCommand, byte[] msg, byte nTargetType, int nServerID = 0)
    {
        byte[] headBytes;
        if (nTargetType == 39)    //转发游戏
        {
            LuaFramework.ByteBuffer header = new LuaFramework.ByteBuffer();
            header.WriteByte(4);
            header.WriteInt(nServerID);               //link
            header.WriteInt(0);               //seq
            header.WriteShort(CMD_GAME_DATA);   //1039
            header.WriteInt(nCommand);         // subCmd
            headBytes = header.ToBytes();
        }
        else
        {
            LuaFramework.ByteBuffer header = new LuaFramework.ByteBuffer();
            header.WriteByte(nTargetType);     // type
            header.WriteShort((ushort)nServerID);          // nLinksvrid
            header.WriteShort(0);          // nGamesvrid
            header.WriteInt(0);          // seq
            header.WriteShort(nCommand);
            headBytes = header.ToBytes();
        }

        // len
        byte[] lenBytes = System.BitConverter.GetBytes(headBytes.Length + msg.Length);
        // 合并
        byte[] totalMsg = lenBytes.Concat(headBytes).Concat(msg).ToArray();
        WriteMessage(totalMsg);
    }

}
