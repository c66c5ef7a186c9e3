/*
 * Records microphone audio at 8 kHz, Speex-encodes it, splits it into fixed-size packets and sends
 * them through socketClient. On receipt, packets are reassembled per user, decoded and played.
 * Start must run first: it reads the device list, initialises Speex and creates the shared cache
 * and packet dictionary that the static methods use. A recording cycle is StartRecord, then
 * StopRecord, which sets curAudioLength, then VoiceProcess to send. Received bytes go to
 * RevClipData, Update drains one per frame into CollectClipData, and the last packet of a message
 * completes the clip, which is played and kept per user for replay.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using LuaInterface;
using LuaFramework;

//录音采样频率为8K
public class VoiceChatUtl : MonoBehaviour
{
    /// <summary>
    /// Samples per second, both for recording and for every clip created for playback.
    /// </summary>
    const int RECORD_SAMPLE_RATE = 8000;
    /// <summary>
    /// StopRecord rejects recordings whose whole seconds fall below this.
    /// </summary>
    const int RECORD_MIN_TIME = 1;
    /// <summary>
    /// Microphone clip length in seconds; recording does not loop, so it stops at this length.
    /// </summary>
    const int RECORD_MAX_TIME = 60;
    /// <summary>
    /// Passed with SPEEX_QUALITY to SpeexInit in Start.
    /// </summary>
    const int SPEEX_CODE = 18010;
    const int SPEEX_QUALITY = 8;
    /// <summary>
    /// Payload bytes per packet, and also the fixed size of VoiceData.data, so every packet has the
    /// same marshalled size.
    /// </summary>
    const int PACKAGE_DATA_SIZE = 4000;
    static string[] devices = null;
    public static AudioClip clip;
    /// <summary>
    /// Recording length in whole seconds, rounded up by StopRecord. It sizes the sample read before
    /// encoding and is sent as audioLength for the decoder.
    /// </summary>
    public static int curAudioLength = 0;

    static bool isSpeex = true;

    public static SocketClient socketClient = null;

    /// <summary>
    /// Packets received so far for each user_id, kept until that user's last packet arrives.
    /// </summary>
    static Dictionary<int, List<VoiceData>> voiceDict;

    /// <summary>
    /// Received packets waiting for Update; both RevClipData and Update lock it while touching it.
    /// </summary>
    static List<byte[]> voiceCacheList;

    /// <summary>
    /// Last decoded clip per user; each new message replaces it, and PlayLastVoiceClip reads it.
    /// </summary>
    static Dictionary<int, AudioClip> userAudioClips = new Dictionary<int, AudioClip>();

    /// <summary>
    /// Packed with no padding: five ints, the 4000-byte array and data_length make 4024 bytes. That
    /// is the size StructToBytes produces and BytesToStuct requires, and the field order is the
    /// byte order on the wire.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct VoiceData
    {
        public int user_id;
        public int package_num;
        public int package_index;
        public int totalData_length;
        public int audioLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PACKAGE_DATA_SIZE)]
        public byte[] data;
        public int data_length;
    }

    /// <summary>
    /// Fills devices and both collections; StartRecord, StopRecord, RevClipData and CollectClipData
    /// read them.
    /// </summary>
    void Start()
    {
        devices = Microphone.devices;
        if (devices.Length == 0)
        {
            Debug.Log("Microphone.devices is null");
        }
        SpeexInterface.SpeexInit(SPEEX_QUALITY, SPEEX_CODE);

        voiceCacheList = new List<byte[]>();
        voiceDict = new Dictionary<int, List<VoiceData>>();
    }

    public static bool StartRecord()
    {
        Debug.Log("StartRecord");
        if (devices.Length == 0)
        {
            Debug.Log("No Record Device!");
            return false;
        }

        // Ends any recording on the default device (null) before starting a new one into clip.
        Microphone.End(null);
        clip = Microphone.Start(null, false, RECORD_MAX_TIME, RECORD_SAMPLE_RATE);

        return true;
    }

    public static void CancelRecord()
    {
        Microphone.End(null);
        curAudioLength = 0;
    }

    private static void ShowTip(string str)
    {
        Util.CallMethod("ViewManager", "ShowTip", new object[] { str });
    }

    public static void VoiceProcess(int userid, int roomID)
    {
        SendVoiceDataByClip(userid, roomID);
    }

    public static bool StopRecord()
    {
        Debug.Log("StopRecord");
        if (devices.Length == 0)
        {
            Debug.Log("No Record Device!");
            return false;
        }

        int length = 0;
        // The position counts samples, so dividing by the rate gives whole seconds. For example,
        // 20000 samples give length 2 and curAudioLength 3; rounding up makes the later read cover
        // the tail.
        int pos = Microphone.GetPosition(null);
        if (Microphone.IsRecording(null))
        {
            length = pos / RECORD_SAMPLE_RATE;
            curAudioLength = length + 1;
        }
        else
        {
            // If recording has already stopped, the clip ran to its 60-second end, so the full
            // length is used.
            length = RECORD_MAX_TIME;
            curAudioLength = RECORD_MAX_TIME;
        }
        Microphone.End(null);

        // Less than one second (fewer than 8000 samples) reports failure, although curAudioLength
        // is already set.
        if (length < RECORD_MIN_TIME)
        {

            return false;
        }

        return true;
    }

    static byte[] GetRecordData()
    {
        Debug.Log("GetRecordData");
        byte[] clipData = null;

        if (isSpeex)
        {
            // The Speex path encodes only curAudioLength seconds of samples; the raw path sends
            // the whole clip as float bytes.
            float[] data = GetData4Compress();
            clipData = SpeexInterface.SpeexEncode(data);
        }
        else
        {
            clipData = GetClipData();
        }

        Debug.Log("########SEND DATA: " + clipData.ToString());

        return clipData;
    }

    static void SendVoiceDataByClip(int userid, int roomid)
    {
        byte[] data = GetRecordData();
        int dataLength = data.Length;
        // Ceiling division: 9500 bytes give 2 full packets plus a remainder, so packageNum is 3.
        int packageNum = dataLength / PACKAGE_DATA_SIZE;
        if (dataLength % PACKAGE_DATA_SIZE != 0)
        {
            packageNum++;
        }
        int index = 1;
        int remainData = dataLength;
        int startpos = 0;
        // Indices start at 1. For 9500 bytes, the packets carry 4000, 4000 and 1500 bytes; the
        // last still uses a 4000-byte array with data_length 1500, so the marshalled size stays
        // fixed. A remainder of exactly 4000 takes the second branch.
        while (remainData > 0)
        {
            if (remainData > PACKAGE_DATA_SIZE)
            {
                byte[] clipData = new byte[PACKAGE_DATA_SIZE];
                Buffer.BlockCopy(data, startpos, clipData, 0, PACKAGE_DATA_SIZE);
                SendVoiceClipData(userid, roomid, packageNum, index, dataLength, clipData, PACKAGE_DATA_SIZE);
                remainData -= PACKAGE_DATA_SIZE;
                startpos += PACKAGE_DATA_SIZE;
                index++;
            }
            else
            {
                byte[] clipData = new byte[PACKAGE_DATA_SIZE];
                Buffer.BlockCopy(data, startpos, clipData, 0, remainData);
                SendVoiceClipData(userid, roomid, packageNum, index, dataLength, clipData, remainData);
                startpos += remainData;
                remainData = 0;
                index++;
            }
        }
        // After the loop, startpos equals dataLength when every byte has been sent.
        if (dataLength != startpos)
        {
            Debug.LogError("SendVoiceDataByClip, data clip error");
        }
    }

    static void SendVoiceClipData(int userid, int roomid, int pkgNum, int index, int totalDataLength, byte[] dataClip, int dataLength)
    {
        Debug.Log("SendVoiceClipData");
        // Each packet repeats the total length and packet count so the receiver can tell when the
        // last one arrives.
        VoiceData voiceData = new VoiceData();
        voiceData.user_id = userid;
        voiceData.package_num = pkgNum;
        voiceData.package_index = index;
        voiceData.totalData_length = totalDataLength;
        voiceData.audioLength = curAudioLength;
        voiceData.data = dataClip;
        voiceData.data_length = dataLength;

        ushort cmd = 10147;

        // With no socketClient, the packet is built but nothing is sent.
        if (socketClient != null)
        {
            byte[] data = StructToBytes(voiceData);

            socketClient.SendVoice(cmd, data, 4, roomid);
        }
    }

    /// <summary>
    /// Sends the whole recording as one struct, leaving the user and package fields at 0.
    /// </summary>
    static void SendVoiceData(int id)
    {
        VoiceData voiceData = new VoiceData();
        voiceData.audioLength = curAudioLength;
        voiceData.data = GetRecordData();
        voiceData.data_length = voiceData.data.Length;

        Debug.Log("SendVoiceData");

        ushort cmd = 10147;
        if (socketClient != null)
        {
            byte[] data = StructToBytes(voiceData);

            socketClient.SendVoice(cmd, data, 4, id);
        }
    }

    static byte[] GetClipData()
    {
        if (clip == null)
        {
            Debug.Log("GetClipData audio.clip is null");
            return null;
        }

        Debug.Log("采样：" + clip.samples + "  通道:" + clip.channels);
        // Raw path: every sample of every channel, 4 bytes per float, copied byte for byte.
        float[] temp = new float[clip.samples * clip.channels];
        clip.GetData(temp, 0);
        byte[] tempData = new byte[temp.Length * 4];
        Buffer.BlockCopy(temp, 0, tempData, 0, tempData.Length);

        return tempData;
    }

    static float[] GetData4Compress()
    {
        if (clip == null)
        {
            Debug.Log("GetClipData audio.clip is null");
            return null;
        }

        Debug.Log("采样：" + clip.samples + "  通道:" + clip.channels);
        // Reads 8000 samples per second times curAudioLength; 3 seconds read 24000 samples from
        // the start of the clip.
        float[] data = new float[clip.frequency * curAudioLength];
        clip.GetData(data, 0);

        return data;
    }

    public void PlayCurRecord(AudioSource audio)
    {
        if (clip == null)
        {
            Debug.Log("GetClipData audio.clip is null");
            return;
        }

        audio.clip = clip;
        audio.mute = false;
        audio.Play();
    }

    public static void RevClipData(byte[] data)
    {
        // Only queues the bytes; decoding and playback happen later in Update.
        lock (voiceCacheList)
        {
            voiceCacheList.Add(data);
        }
    }

    void Update()
    {
        if (voiceCacheList != null)
        {
            lock (voiceCacheList)
            {
                if (voiceCacheList.Count > 0)
                {
                    // Handles one packet per frame, oldest first, so packets reach CollectClipData
                    // in arrival order.
                    CollectClipData(voiceCacheList[0]);
                    voiceCacheList.RemoveAt(0);
                }
            }
        }
    }

    public static void CollectClipData(byte[] data)
    {
        Debug.Log("CollectClipData");
        // Returns null when data is shorter than the 4024-byte struct; longer input is read only
        // up to that size.
        object objData = BytesToStuct(data, typeof(VoiceData));
        if (objData == null)
        {
            Debug.LogError("CollectClipData data size Error");
            return;
        }
        VoiceData voiceData = (VoiceData)objData;
        // Rejects a data_length outside the array so the copies below stay within its bounds.
        if (!IsDataLengthValid(voiceData))
        {
            Debug.LogError("CollectClipData data_length Error");
            return;
        }
        //保存数据
        if (voiceDict.ContainsKey(voiceData.user_id))
        {
            voiceDict[voiceData.user_id].Add(voiceData);
        }
        else
        {
            List<VoiceData> tempList = new List<VoiceData>();
            tempList.Add(voiceData);
            voiceDict.Add(voiceData.user_id, tempList);
        }

        // The packet whose index is at or above package_num ends the message. Packets are joined
        // in the order they were stored, not by package_index.
        if (voiceData.package_index >= voiceData.package_num)
        {
            List<VoiceData> subDataList = voiceDict[voiceData.user_id];
            long collectedLength = 0;
            for (int i = 0; i < subDataList.Count; ++i)
            {
                collectedLength += subDataList[i].data_length;
            }
            // The sum is kept in a long, so an oversized total is caught here and the user's
            // packets are dropped rather than overflowing the int array size.
            if (collectedLength > int.MaxValue)
            {
                Debug.LogError("CollectClipData length Error");
                subDataList.Clear();
                voiceDict.Remove(voiceData.user_id);
                return;
            }
            //拷贝到新数组
            byte[] clipData = new byte[(int)collectedLength];
            int pos = 0;
            // For example, 4000, 4000 and 1500 bytes land at offsets 0, 4000 and 8000 and end at
            // 9500, to be compared with totalData_length. A mismatch is only logged, and the clip
            // still plays.
            for (int i = 0; i < subDataList.Count; ++i)
            {
                VoiceData tData = subDataList[i];
                Buffer.BlockCopy(tData.data, 0, clipData, pos, tData.data_length);
                pos += tData.data_length;
            }
            if (pos != voiceData.totalData_length)
            {
                Debug.LogError("CollectClipData length Error");
            }

            //播放数据
            PlayCollectedData(voiceData.user_id, clipData, voiceData.audioLength);

            //清除数据
            subDataList.Clear();
            // Removing the entry lets the user's next message start a new list.
            voiceDict.Remove(voiceData.user_id);
        }
    }

    public static void PlayCollectedData(int userId, byte[] data, int audioLength)
    {
        Debug.Log("REV:PlayCollectedData");

        float[] clipData;
        if (isSpeex)
        {
            // The sender's audioLength tells the decoder how many seconds to produce.
            clipData = SpeexInterface.SpeexDecode(data, audioLength);
        }
        else
        {
            clipData = new float[data.Length];
            Buffer.BlockCopy(data, 0, clipData, 0, clipData.Length);
        }

        AudioClip aClip = null;
        // Mono, 8 kHz and not streamed; the clip is stored per user before the notification, so it
        // can be replayed later.
        aClip = AudioClip.Create("PlayClipData", clipData.Length, 1, RECORD_SAMPLE_RATE, false);
        aClip.SetData(clipData, 0);
        userAudioClips[userId] = aClip;

        // Notifies with the user and duration before playback starts.
        Util.CallMethod("Game", "PlayReceivedChatData", userId, audioLength);


        AudioSource.PlayClipAtPoint(aClip, new Vector3(0, 0, 0));
    }

    /// <summary>
    /// Plays one packet on its own, using only its first data_length bytes, with no reassembly.
    /// </summary>
    public static void PlayClipData(byte[] data)
    {
        Debug.Log("REV:PlayClipData");

        object objData = BytesToStuct(data, typeof(VoiceData));
        if (objData == null)
        {
            Debug.LogError("PlayClipData data size Error");
            return;
        }
        VoiceData voiceData = (VoiceData)objData;
        if (!IsDataLengthValid(voiceData))
        {
            Debug.LogError("PlayClipData data_length Error");
            return;
        }
        float[] clipData;
        if (isSpeex)
        {
            byte[] realData = new byte[voiceData.data_length];
            Buffer.BlockCopy(voiceData.data, 0, realData, 0, voiceData.data_length);
            clipData = SpeexInterface.SpeexDecode(realData, voiceData.audioLength);
        }
        else
        {
            clipData = new float[data.Length];
            Buffer.BlockCopy(data, 0, clipData, 0, clipData.Length);
        }

        AudioClip aClip = null;
        aClip = AudioClip.Create("PlayClipData", clipData.Length, 1, RECORD_SAMPLE_RATE, false);
        aClip.SetData(clipData, 0);
        AudioSource.PlayClipAtPoint(aClip, new Vector3(0, 0, 0));
    }

    /// <summary>
    /// Encodes the current recording the same way as sending does and writes it under
    /// persistentDataPath/AssetsFiles, creating the folder first. time.txt gets Time.time, and
    /// soundfile.wav holds the encoded bytes with no header written here.
    /// </summary>
    public static void SaveData2Local()
    {
        Debug.Log("SaveData2Local");
        byte[] clipData;

        if (isSpeex)
        {
            float[] data = GetData4Compress();
            clipData = SpeexInterface.SpeexEncode(data);
        }
        else
        {
            clipData = GetClipData();
        }

        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/AssetsFiles"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/AssetsFiles");
        }

        string timeFileName = Application.persistentDataPath + "/AssetsFiles/time.txt";
        System.IO.File.WriteAllText(timeFileName, "时间=" + Time.time);

        string voceFileName = Application.persistentDataPath + "/AssetsFiles/soundfile.wav";
        Debug.Log(voceFileName);
        Debug.Log("clipData is bull ==" + (clipData == null));
        if (clipData != null)
        {
            System.IO.File.WriteAllBytes(voceFileName, clipData);
        }
    }

    public static void PlayLocalClipData()
    {
        Debug.Log("PlayLocalClipData");
        string fileName = Application.persistentDataPath + "/AssetsFiles/soundfile.wav";
        if (!System.IO.File.Exists(fileName))
        {
            Debug.Log("文件不存在：" + fileName);
            return;
        }

        byte[] localData = System.IO.File.ReadAllBytes(fileName);
        float[] clipData;
        if (isSpeex)
        {
            // Decodes using the current curAudioLength, so the result matches only while that
            // value still describes the saved recording.
            clipData = SpeexInterface.SpeexDecode(localData, curAudioLength);
        }
        else
        {
            clipData = new float[localData.Length];
            Buffer.BlockCopy(localData, 0, clipData, 0, clipData.Length);
        }
        AudioClip aClip = null;

        aClip = AudioClip.Create("playRecordClip", clipData.Length, 1, RECORD_SAMPLE_RATE, false);
        aClip.SetData(clipData, 0);

        AudioSource.PlayClipAtPoint(aClip, new Vector3(0, 0, 0));
    }

    public static int PlayLastVoiceClip(int user_dbid)
    {
        AudioClip aClip;
        if (userAudioClips.TryGetValue(user_dbid, out aClip))
        {
            AudioSource.PlayClipAtPoint(aClip, new Vector3(0, 0, 0));

            // Clip length in seconds, truncated and then increased by 1, so 2.4 s gives 3. A
            // result of -1 means no clip is stored for that user.
            return (int)(aClip.length) + 1;
        }

        return -1;
    }

    public static bool RemoveUserLastClip(int user_dbid)
    {
        // True only if a clip was stored for that user.
        return userAudioClips.Remove(user_dbid);
    }

    #region 辅助函数

    static bool IsDataLengthValid(VoiceData voiceData)
    {
        // Keeps data_length within the array so the BlockCopy calls that use it cannot read past
        // its end.
        return voiceData.data != null && voiceData.data_length >= 0 && voiceData.data_length <= voiceData.data.Length;
    }

    /// <summary>
    /// 结构变字节数组
    /// </summary>
    static byte[] StructToBytes(object structObj)
    {
        //得到结构体的大小
        int size = Marshal.SizeOf(structObj);

        //创建byte数组
        byte[] bytes = new byte[size];

        //分配结构体大小的内存空间  
        IntPtr structPtr = Marshal.AllocHGlobal(size);

        //将结构体拷到分配好的内存空间  
        Marshal.StructureToPtr(structObj, structPtr, false);

        //从内存空间拷到byte数组  
        Marshal.Copy(structPtr, bytes, 0, size);

        //释放内存空间
        Marshal.FreeHGlobal(structPtr);

        //返回byte数组 
        return bytes;
    }

    /// <summary>
    /// 字节数组变结构
    /// </summary>

    static object BytesToStuct(byte[] bytes, Type type)
    {
        //得到结构体的大小
        int size = Marshal.SizeOf(type);

        //byte数组长度小于结构体的大小
        if (size > bytes.Length)
        {
            //返回空
            return null;
        }

        //分配结构体大小的内存空间
        IntPtr structPtr = Marshal.AllocHGlobal(size);

        //将byte数组拷到分配好的内存空间 
        Marshal.Copy(bytes, 0, structPtr, size);

        //将内存空间转换为目标结构体 
        object obj = Marshal.PtrToStructure(structPtr, type);

        //释放内存空间
        Marshal.FreeHGlobal(structPtr);

        //返回结构体
        return obj;
    }
    #endregion 辅助函数
}
