/*
 * Asynchronous TCP client that asks an update server for version data. ConnectUpdateServer
 * resolves the host, which a cache file can override, and starts the connect. Once connected,
 * SendData sends a 2-byte length followed by the raw bytes of a ReqFullVersion struct. RecvHeader
 * then reads a 2-byte length and Receive reads that many body bytes; the body is turned back into
 * the struct, and the version values are queued for UpdateManager before the socket closes. The
 * isTimeout flag, guarded by a static lock, lets only one of TimeOut or a received reply notify
 * UpdateManager.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
using LuaInterface;
using LuaFramework;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the state of one body read. It travels as the async state, so each Receive call resumes at
/// nowSize until bodySize bytes are in bodyData.
/// </summary>
public class SocketData
{
	
	public int bodySize;
	public int nowSize;
	public byte[] bodyData;
	
}

public class ConnectUpdate
{
	public Socket clientSocket;
	
	/// <summary>
	/// Static, so the lock is shared by all ConnectUpdate instances, not held per connection.
	/// </summary>
	static object locker = new object();
	public int _nGameID=0;
	public int _lPlatform=0;
	
	bool isTimeout;
	~ConnectUpdate() {

	}
	
	public void ConnectUpdateServer(string IP, int Port, int gameid, int lplatform)
	{		
		// A second call while still connected is ignored, which keeps the existing socket and its
		// callbacks.
		if (clientSocket != null && clientSocket.Connected)
			return;
		_nGameID = gameid;
		_lPlatform = lplatform;
        string filePath = string.Empty;
        filePath = "/mnt/sdcard/qp.game.cache/UpdateServer.txt";
        if (File.Exists(filePath))
        {
            string str = File.ReadAllText(filePath);
            string[] Infos = str.Split(':');
            IP = Infos[0];
            Port = int.Parse(Infos[1]);
        }    
		IPAddress ipAddress;
		// If the host cannot be resolved, no socket is created, so no callback or UpdateManager
		// call follows.
		if (!Util.ParseIpFromHost(IP, out ipAddress))
		{
			Util.Log(string.Format("Parse ip from {0} failed", IP));
			return;
		}


		clientSocket = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

        Util.Log("版本更新服务器=========>IP=" + IP + "  port=" + Port+"\tGameID="+gameid+"\tPlatform="+lplatform);
        clientSocket.BeginConnect(IP, Port, new AsyncCallback(ConnectCallback), clientSocket);
	}
	
	public void TimeOut()
	{
		lock(locker)
		{
			if (isTimeout)
				return;
			
			isTimeout = true;
			Util.CallMethod("UpdateManager","ConnectUpdateTimeOut");
		}
		
		Util.Log("版本服务器没有返回消息，不求等了！");
	}
	
	private void SendCallback(IAsyncResult asyncConnect)
	{
		Socket handlerSend = (Socket)asyncConnect.AsyncState;
		try{
			handlerSend.EndSend(asyncConnect);
		}catch(Exception e) {
			Util.Log (e.ToString());
		}
	}
	
	private void ConnectCallback(IAsyncResult asyncConnect)
	{
		// Once TimeOut has fired, the callback returns without ending the connect or sending
		// anything.
		if (isTimeout)
			return;
		
		if(clientSocket.Connected)
		{
			Socket handlerSend = (Socket)asyncConnect.AsyncState;
			handlerSend.EndConnect(asyncConnect);
			SendData();
			Util.Log("数据更新服务器连接成功！");
			// Starts the framed read: two header bytes into headData, handled by RecvHeader.
			clientSocket.BeginReceive(headData, 0, headData.Length, SocketFlags.None, new AsyncCallback(RecvHeader), clientSocket);
			
		}else{
			Util.Log("连接版本服务器失败！");
			DisConnect();
		}
	}
	
	/// <summary>
	/// lLen counts header bytes received so far, so a header split across two reads is still put
	/// together in headData.
	/// </summary>
	int lLen = 0;
	byte[] headData = new byte[2];//包头数据
	private void RecvHeader(IAsyncResult aResult)
	{
		try
		{
			if (!clientSocket.Connected || isTimeout)
				return;
			
			int nRecv = clientSocket.EndReceive(aResult);
			if (nRecv == 0) // the server closed the connection
			{
				DisConnect();
				return;
			}
			lLen += nRecv;
			
			if (lLen == 2) //消息头读完
			{
				lLen = 0;
				// BitConverter uses the machine's byte order; on a little-endian device the bytes
				// {0x10, 0x00} give a body length of 16.
				int bodyLen = BitConverter.ToInt16(headData, 0);
					
				SocketData socketdata = new SocketData();
				socketdata.bodySize = bodyLen;
				socketdata.bodyData = new byte[bodyLen];
				clientSocket.BeginReceive(socketdata.bodyData, 0, socketdata.bodySize, SocketFlags.None,new AsyncCallback(Receive), socketdata);
				
	
			}else {
				
				// Partial header: ask only for the remaining bytes, written at offset lLen.
				clientSocket.BeginReceive(headData, lLen, headData.Length - lLen, SocketFlags.None,new AsyncCallback(RecvHeader), clientSocket);
			}

		} catch (Exception e) {

			DisConnect();
			Debug.Log(e.ToString());
		}
	}

	private void Receive(IAsyncResult asyncConnect)
	{

		try
		{

            if (!clientSocket.Connected)
				return;
			
			SocketData socketdata = asyncConnect.AsyncState as SocketData;
			// Adds each partial read until nowSize reaches bodySize; until then the else branch
			// requests the rest at the current offset.
			socketdata.nowSize += clientSocket.EndReceive(asyncConnect);
			if (socketdata.nowSize == socketdata.bodySize) {
				// A zero-length body skips decoding and goes straight back to reading the next
				// header.
				if (socketdata.bodySize > 0) {
					byte[] RFV_Buff = new byte[socketdata.bodySize];
					Array.Copy(socketdata.bodyData,0,RFV_Buff,0,socketdata.bodySize);
					// A body shorter than the struct makes GetReqFullVersion throw; the outer
					// catch then disconnects.
					ReqFullVersion RFV = GetReqFullVersion(RFV_Buff);

					string text = string.Format("获得版本信息=> lBigVersion:{0}\nlPlatform:{1}\nlReserved1:{2}\nlUpdateFlag:{3}\nlVersion:{4}\nlVersionSize:{5}\nError:{6}\nGameID:{7}",
					                            RFV.lBigVersion,RFV.lPlatform,RFV.lReserved1,RFV.lUpdateFlag,RFV.lVersion,RFV.lVersionSize,RFV.nError,RFV.nGameID);
					Util.Log (text);
					try{
						lock(locker)
						{
							
							// If TimeOut already ran, the result is dropped. Otherwise setting the
							// flag makes any later TimeOut return early.
							if (isTimeout)
								return;
							
							isTimeout = true;             


							// The UpdateManager call is queued through PendingAction instead of
							// being run from inside this socket callback.
							Main.inst.PendingAction( ()=>{
								Util.CallMethod("UpdateManager","ConnectUpdateCallBack",RFV.lBigVersion,RFV.lVersion,RFV.lVersionSize);
							});
								
							
						}
						DisConnect();
						
						return;
					} catch(Exception err){
						Debug.LogError(err.ToString());
					}
					
				}
				clientSocket.BeginReceive(headData, 0, headData.Length, SocketFlags.None, new AsyncCallback(RecvHeader), clientSocket);
				
			} else {
				clientSocket.BeginReceive(socketdata.bodyData,socketdata.nowSize,socketdata.bodySize - socketdata.nowSize, SocketFlags.None,new AsyncCallback(Receive), socketdata);
			}

        }catch(Exception e){

			DisConnect();
			Debug.Log(e.ToString());
		}
	}
	
	public void SendData()
	{
		if (!clientSocket.Connected)
		{
			DisConnect();
			return;
		}
		
		ReqFullVersion head = new ReqFullVersion();
		head.nGameID = _nGameID;
		head.lPlatform = _lPlatform;
		
		// FullVersionLen is a short, so GetBytes yields exactly the 2 length bytes that the
		// receiving side reads as a header.
		byte[] bodySizeQ = BitConverter.GetBytes(FullVersionLen);
		byte[] data = MakeHeader(head);
		
		byte[] senddataQ = bodySizeQ.Concat(data).ToArray();

        clientSocket.BeginSend(senddataQ, 0, senddataQ.Length, SocketFlags.None, new AsyncCallback(SendCallback),clientSocket);
		
	}
	
	public void DisConnect()
	{
		// Does nothing if no socket was created. Disconnect runs only on a connected socket, but
		// Close always runs.
		if (clientSocket != null)
		{
			if (clientSocket.Connected)
				clientSocket.Disconnect(true);
			clientSocket.Close();
			Util.Log("已经成功断开与版本服务连接！");
		}
	}
	
	/// <summary>
	/// Evaluated once when the type is initialized; it is the struct's size in bytes as laid out in
	/// memory.
	/// </summary>
	static unsafe short FullVersionLen = (short)sizeof(ReqFullVersion);
	
	/// <summary>
	/// 结构体转字节数组
	/// </summary>
	private static unsafe byte[] MakeHeader(ReqFullVersion head)
	{
		// Copies the struct's in-memory bytes through a pinned pointer, so the wire layout and
		// byte order are those of the struct on this machine.
		byte[] arr = new byte[sizeof(ReqFullVersion)];
		fixed (byte* p = arr)
		{
			*(ReqFullVersion*)p = head;
		}
		return arr;
	}
	//字节数组转结构体
	private static unsafe ReqFullVersion GetReqFullVersion( byte[] arr)
	{
		// Shorter arrays are rejected; for longer ones, only the first sizeof(ReqFullVersion)
		// bytes are read.
		if (arr.Length < sizeof(ReqFullVersion))
		{
			throw new ArgumentException();
		}
		ReqFullVersion structObj;
		fixed (byte* p = arr)
		{
			structObj = *(ReqFullVersion*)p;
		}
		return structObj;
	}
}
