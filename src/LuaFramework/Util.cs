/*
 * Static helpers for a Unity client: path setup, lookups in INI-style text, hashing and encoding,
 * file and directory I/O, logging, and network, clipboard and device access. Creating the private
 * static instance runs the constructor, which fills the shared path fields and, on Android, caches
 * the current activity. Platform-dependent methods branch on Application.platform. They send iOS
 * calls to XcodeSDKManager, Android calls to the cached activity, and other platforms to Unity or
 * file-based fallbacks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using UnityEngine;

namespace LuaFramework {
    public class Util {
        public static string appPath;
        public static string dataPath;
        public static string userPath;
        public static string assetPath;
        public static string wwwPath;
        public static AndroidJavaObject m_JavaActivity;
        public static bool hasLog = true;
        public static string logPath = null;
        public static bool isPlayClickEffect = false;

		/// <summary>
		/// Creating this instance runs the private constructor. Static field initialization happens
		/// before any static field of Util is first used, so appPath, wwwPath, m_JavaActivity and
		/// the others are filled before they are read.
		/// </summary>
		private static Util inst = new Util();
        
		/// <summary>
		/// Every path comes from Unity's persistent or streaming-assets folder and ends with '/',
		/// so file names can be appended directly; for example, dataPath is persistentDataPath +
		/// "/Data/".
		/// </summary>
		Util()
		{       
            appPath = Application.persistentDataPath + "/";      //这个也算是目录/data/data/[packagename]/files/
            assetPath = Application.streamingAssetsPath + "/";  //获取当前资源路径   ../../android/data/[packagename]/files
            dataPath = appPath + "Data/";     //数据目录
            userPath = appPath + "UserData/";
            wwwPath = assetPath;
            if (Application.platform != RuntimePlatform.Android) wwwPath = "file:///" + assetPath;  // 安卓只需要/assets，不需要加上file      
            logPath = appPath + "outLog.txt";

            if (Application.platform == RuntimePlatform.Android)
            {
                // The activity is cached once here; on Android, CopyClipboard,
                // GetTextFromClipboard and GetDeviceInfo call Java methods on it.
                AndroidJavaClass jcPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                m_JavaActivity = jcPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        /// <summary>
        /// Returns each non-blank, trimmed line under the header [sections], each followed by "\n",
        /// and stops collecting at the next line that contains both '[' and ']'. Splitting on '\r'
        /// and '\n' separately leaves empty entries for CRLF text, which the blank check drops.
        /// Example: "[a]\r\nx=1\r\n\r\n[b]\r\ny=2" with sections "a" gives "x=1\n". If the header
        /// appears again, collecting resumes, so repeated sections are joined. A missing section
        /// gives an empty string.
        /// </summary>
        public static string GetAllSectionsItems(string fileStrs, string sections)
        {
            string text = string.Empty;
            string[] lines = fileStrs.Split('\r', '\n');
            bool sk = false;
            for (int i = 0; i < lines.Length; i++)
            {
                if (sk)
                {
                    if (lines[i].Contains("[") && lines[i].Contains("]")) sk = false;
                    else if (lines[i].Trim().Length > 0) text += lines[i].Trim() + "\n";
                }

                // The header test runs after the collect step, so the header line itself is never
                // added to the output.
                if (lines[i].Trim().Equals("[" + sections + "]"))
                {
                    sk = true;
                }
            }
            return text;
        }

        /// <summary>
        /// Uses the same section scan, but returns the rest of the first trimmed line in the
        /// section that starts with key + "=", without trimming after '='. Example: the line "
        /// port= 80 " with key "port" trims to "port= 80" and yields " 80". A missing section or
        /// key gives an empty string. "port =", with a space before '=', does not match.
        /// </summary>
        public static string GetSectionsValue(string fileStrs, string sections, string key)
        {
            string value = string.Empty;
            string[] lines = fileStrs.Split('\r', '\n');
            bool sk = false;
            for (int i = 0; i < lines.Length; i++)
            {
                if (sk)
                {
                    if (lines[i].Contains("[") && lines[i].Contains("]")) sk = false;
                    else if (lines[i].Trim().Length > 0 && lines[i].Trim().StartsWith(key + "="))
                    {
                        value = lines[i].Trim().Substring(key.Length + 1);
                        break;
                    }
                }

                if (lines[i].Trim().Equals("[" + sections + "]"))
                {
                    sk = true;
                }
            }
            return value;
        }

        /// <summary>
        /// 震动
        /// </summary>
        public static void Vibrate()
        {
            // Exceptions from Handheld.Vibrate are caught and only logged, so callers never see a
            // failure.
            try
            {
                Handheld.Vibrate();
            }
            catch (Exception err)
            {
                Debug.Log("震动出错......................");
            }
        }

        /// <summary>
        /// 判断字符串空或空
        /// </summary>
        /// <param name="str"></param>
        public static bool IsNullOrEmpty(string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// 逐行写入
        /// </summary>
        /// <param name="path"></param>
        /// <param name="lines"></param>
        public static void WriteAllLines(string path, string[] lines)
        {
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// 转为整数
        /// </summary>
        public static int Int(object o)
        {
            return Convert.ToInt32(o);
        }

        /// <summary>
        /// 转为浮点数
        /// </summary>
        public static float Float(object o)
        {
            // Converts to float, rounds to two decimals in double precision, then casts back; for
            // example, "2.567" becomes 2.57. The float result may not be exactly two decimals.
            return (float)System.Math.Round(Convert.ToSingle(o), 2);
        }

        /// <summary>
        /// 转为长整数
        /// </summary>
        public static long Long(object o)
        {
            return Convert.ToInt64(o);
        }

        /// <summary>
        /// 随机范围
        /// </summary>
        public static int Random(int min, int max)
        {
            // With int arguments, UnityEngine.Random.Range excludes max, so Random(1, 4) returns
            // 1, 2 or 3. The float overload used by RandomF includes max.
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>
        /// 随机范围
        /// </summary>
        public static float RandomF(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>
        /// UID
        /// </summary>
        public static string Uid(string uid)
        {
            // Returns the text after the last '_'; "srv_12_345" gives "345". With no '_',
            // LastIndexOf gives -1, so Remove(0, 0) returns the whole string.
            int position = uid.LastIndexOf('_');
            return uid.Remove(0, position + 1);
        }

        /// <summary>
        /// 时间戳换算
        /// </summary>
        public static long GetTime()
        {
            // Milliseconds elapsed since the Unix epoch, taken from the raw tick difference
            // between UtcNow and the epoch DateTime.
            TimeSpan ts = new TimeSpan(DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks);
            return (long)ts.TotalMilliseconds;
        }

        /// <summary>
        /// MD5编码
        /// </summary>
        // 计算一个字符串的MD5值 
        public static string Md5(string input)
        {
            // Use input string to calculate MD5 hash  
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            // Hashes the UTF-8 bytes. Each of the 16 digest bytes becomes two lowercase hex digits
            // through "x2", giving a 32-character string.
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            byte[] hashBytes = md5.ComputeHash(inputBytes);

            // Convert the byte array to hexadecimal string  
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashBytes.Length; i++)
            {
                sb.Append(hashBytes[i].ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Base64编码
        /// </summary>
        public static string Base64(string input)
        {
            return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(input));
        }

        /// <summary>
        /// Gives the same lowercase hex digest as Md5 but builds it with ToString(value, 16) plus
        /// PadLeft(2, '0'), so byte 0x0a becomes "0a" and not "a".
        /// </summary>
        public static string md5(string source)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] data = Encoding.UTF8.GetBytes(source);
            byte[] md5Data = md5.ComputeHash(data, 0, data.Length);
            md5.Clear();

            string destString = string.Empty;
            for (int i = 0; i < md5Data.Length; i++)
            {
                destString += System.Convert.ToString(md5Data[i], 16).PadLeft(2, '0');
            }

            destString = destString.PadLeft(32, '0');
            return destString;
        }

        /// <summary>
        /// Streams the file through MD5 and returns 32 lowercase hex characters. Any failure, such
        /// as a missing or locked file, is rethrown as a plain Exception that carries only the
        /// original message.
        /// </summary>
        public static string md5file(string file)
        {
            try
            {
                FileStream fs = new FileStream(file, FileMode.Open);
                MD5 md5 = new MD5CryptoServiceProvider(); 
                byte[] retVal = md5.ComputeHash(fs);
                fs.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("md5file() fail, error:" + ex.Message);
            }
        }

        /// <summary>
        /// 存储到本地
        /// </summary>
        public static void SaveToPlayerPrefs(string key, string data)
        {
            PlayerPrefs.SetString(key, data);
        }

        public static string GetFromPlayerPrefs(string key)
        {
            // Returns an empty string for a key that was never saved, so an absent key and an
            // empty saved value look the same.
            return PlayerPrefs.GetString(key, string.Empty);
        }

        /// <summary>
        /// 清除所有子节点
        /// </summary>
        /// 
        // flag = true 立即删除
        public static void ClearChild(Transform go, bool flag = false)
        {
            if (go == null) return;
            // Loops from the last child down, because DestroyImmediate detaches the child at once
            // and would shift the indices of a forward loop. With flag false, Destroy defers
            // removal to the end of the frame, so childCount is unchanged when this returns.
            for (int i = go.childCount - 1; i >= 0; i--)
            {
                if(flag)
                    GameObject.DestroyImmediate(go.GetChild(i).gameObject);
                else
                    GameObject.Destroy(go.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// 内存清理
        /// </summary>
        public static void ClearMemory()
        {
            // Runs the managed collector, then the Lua collector through LuaManager.inst, then
            // Unity's unload of unreferenced assets. LuaManager.inst must be set before this is
            // called.
            GC.Collect(); LuaManager.inst.LuaGC(); Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public static void UnloadUnusedAssets()
        {
            Resources.UnloadUnusedAssets();
        }

        public static bool UObjectDestroyed(UnityEngine.Object obj)
        {
            // UnityEngine.Object's overloaded == also returns true for objects whose native side
            // has been destroyed, so this reports destroyed objects as well as null references.
            return obj == null;
        }

        public static string GetPlatform()
        {
            // RemoveFile compares against these strings. The Windows editor and player both map to
            // "WIN32", and any platform not listed gives "UNKNOWN".
            switch(Application.platform)
            {
                case RuntimePlatform.Android:   //安卓
                    return "ANDROID";
                case RuntimePlatform.IPhonePlayer:  //IPhone
                    return "IOS";
                case RuntimePlatform.WindowsPlayer: //windows电脑
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.WindowsEditor: //模拟器
                    return "WIN32";
                case RuntimePlatform.OSXEditor: //苹果编辑平台
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                default:
                    return "UNKNOWN";
            }
        }

        /// <summary>
        /// 是否编辑模式
        /// </summary>
        public static bool IsEditorMode
        {
            // Only the macOS and Windows editors count; every other platform reports false.
            get { return Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor; }
        }

        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        public static bool HasFile(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        public static void RemoveFile(string path)
        {
            // unity 4.3 win 平台下移除文件发生错误，需要先移动
            if (GetPlatform() == "WIN32")
            {
                //unity 4.3 WIN平台，如果在移动过程中有异常会锁住资源,避免这种情况，我们直接先删除存在文件
                if (HasFile(path))
                {
                    // On Windows the file is renamed to path + ".del" and that name is deleted.
                    // File.Move throws if path + ".del" already exists.
                    File.Move(path, path + ".del");
                    File.Delete(path + ".del");
                }
            }
            // Runs on every platform. After the Windows branch the file is normally gone, so this
            // check finds nothing there.
            if (HasFile(path)) File.Delete(path);
        }

        /// <summary>
        /// 文件改名
        /// </summary>
        public static bool RenameFile(string path, string newpath)
        {
            // Any file at newpath is removed first, because File.Move does not overwrite. The
            // method also returns true when path does not exist and nothing is moved, and returns
            // false only when an exception is thrown.
            try {
                if (HasFile(path))
                {
                    RemoveFile(newpath);
                    File.Move(path, newpath);
                }
            }
            catch (Exception) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 转为UTF8字节数组
        /// </summary>
        public static byte[] ToUTF8Bytes(string input)
        {
            return Encoding.UTF8.GetBytes(input);
        }

        /// <summary>
        /// 取UTF8编码的字符串
        /// </summary>
        public static string FromUTF8Bytes(byte[] input)
        {
            return Encoding.UTF8.GetString(input);
        }

        public static int GetAppVersion()
        {
            return AppConst.Version;
        }

        /// <summary>
        /// On iOS with isKeychain set, path is ignored and the data comes from XcodeSDKManager;
        /// otherwise the file at path is read through XXTeaFile. SaveAccount makes the same choice,
        /// so a value round-trips only when it is saved and loaded with the same isKeychain flag.
        /// </summary>
        public static string LoadAccount(string path, bool isKeychain)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer && isKeychain)
            {
                return XcodeSDKManager.Instance.GetData();
            }
            else
            {
                return Util.LoadFileByXXTea(path);
            }
        }

        public static void SaveAccount(string path, string content, bool isKeychain)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer && isKeychain)
            {
                XcodeSDKManager.Instance.SaveData(content);
            }
            else
            {
                Util.SaveFileByXXTea(path, content);
            }
        }

        public static string EncodeNonAsciiCharacters(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c > 127)
                {
                    string encodedValue = "\\u" + ((int)c).ToString("x4");
                    sb.Append(encodedValue);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        public static string DecodeEncodedNonAsciiCharacters(string value)
        {
            return Regex.Replace(
                value,
                @"\\u(?<Value>[0-9a-fA-F]{4})",
                m =>
                {
                    return ((char)int.Parse(m.Groups["Value"].Value, System.Globalization.NumberStyles.HexNumber)).ToString();
                });
        }

        public static string LoadFileByXXTea(string path)
        {
            return XXTeaFile.LoadFileByXXTea(path);
        }

        public static void SaveFileByXXTea(string path, string content)
        {
            XXTeaFile.SaveFileByXXTea(path, content);
        }

        /// <summary>
        /// 读文件
        /// </summary>
        public static string ReadFile(string path)
        {
            // A missing file gives an empty string here, while ReadBytes returns null.
            return HasFile(path) ? File.ReadAllText(path) : string.Empty;
        }

        /// <summary>
        /// 写文件
        /// </summary>
        public static void WriteFile(string path, string content)
        {
            // CreateDirectory receives the file path and creates its parent folder, so missing
            // directories exist before the write. An existing file is overwritten.
            CreateDirectory(path);
            File.WriteAllText(path, content);
        }

        /// <summary>
        /// 字节写文件
        /// </summary>
        public static void WriteBytes(string path, byte[] content)
        {
            CreateDirectory(path);
            File.WriteAllBytes(path, content);
        }

        /// <summary>
        /// 取得字节数据
        /// </summary>
        public static byte[] ReadBytes(string path)
        {
            return HasFile(path) ? File.ReadAllBytes(path) : null;
        }

        /// <summary>
        /// 创建目录
        /// </summary>
        public static void CreateDirectory(string path)
        {
            // Treats path as a file path and creates only its parent; given "a/b/c.txt" it creates
            // "a/b". A path ending in '/' yields the directory itself, which is how ClearDirectory
            // recreates its folder.
            path = Path.GetDirectoryName(path);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// 删除一个目录
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                // The recursive flag deletes all files and subfolders as well.
                Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// 判断一个目录是否存在
        /// </summary>
        public static bool HasDirectory(string path)
        {
            return Directory.Exists(path);
        }

        public static void PlayerRequestOrderid(string id)
        {
            Debug.LogError("util-iap orderid");
            XcodeSDKManager.Instance.PlayerRequestOrderid(id);
        }

        public static void PlayerBuyProduct(string id)
        {
            Debug.LogError("util-iap pay");
            XcodeSDKManager.Instance.PlayerBuyProduct(id);
        }

        /// <summary>
        /// 清出gui目录
        /// </summary>
        public static void ClearDirectory(string path)
        {
            // The trailing '/' makes CreateDirectory, which drops the last path part, recreate
            // this folder; without it, "x/gui" would give "x".
            if (!path.EndsWith("/")) path += "/";
            DeleteDirectory(path);
            CreateDirectory(path);
        }

        /// <summary>
        /// 网络可用
        /// </summary>
        public static bool NetAvailable
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        /// <summary>
        /// 是否是无线
        /// </summary>
        public static bool IsWifi
        {
            // Unity reports ReachableViaLocalAreaNetwork for Wi-Fi and for cable, so this is true
            // for any connection that is not through a carrier.
            get { return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        /// <summary>
        /// 添加日志
        /// </summary>
        public static void Log(string str)
        {
            // The prefix is Environment.TickCount / 10 % 10000, a count of hundredths of a second
            // that wraps every 100 seconds; for example, TickCount 1234567 gives 3456. Setting
            // hasLog to false silences Log, LogWarning and LogError.
            if (hasLog) Debug.Log(System.Environment.TickCount / 10 % 10000 + "\t[Log]" + str);
        }

        /// <summary>
        /// 添加警告
        /// </summary>
        public static void LogWarning(string str)
        {
            if (hasLog) Debug.LogWarning(System.Environment.TickCount / 10 % 10000 + "\t[Warn]" + str);
        }

        public static void LogError(string str)
        {
            if (hasLog) Debug.LogError(System.Environment.TickCount / 10 % 10000 + "\t[Error]" + str);
        }

        public static void LogException(Exception e)
        {
            // Logs only the inner exception's message when there is one, and never a stack trace.
            LogError(e.InnerException != null ? e.InnerException.Message : e.Message);
        }

        public static object[] CallMethod(string module, string func, params object[] args)
        {
            // Joins module and func with '.' to name the Lua function, so ("Game", "Start") calls
            // "Game.Start". Returns null when LuaManager.inst is not set.
            if (LuaManager.inst == null) return null;
            return LuaManager.inst.CallFunction(module + "." + func, args);
        }

        public static bool ParseIpFromHost(string host, out IPAddress address)
        {
            address = null;
            try
            {
                //支持ipv6
                if (!IPAddress.TryParse(host, out address))
                {
                    var hostInfo = Dns.GetHostEntry(host);

                    var ips = hostInfo.AddressList.ToList();
                    address = ips.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetworkV6) ??
                              ips.First();

                    Util.LogError("serali addressipv6=" + address.AddressFamily);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }
        public static int CheckRuntimeFile()
        {
            return 0;       //0正确，1缺少文件，2文件有损坏
        }

        public static string GetUUID()
        {
            Debug.Log("----Util.GetUUID");
            return XcodeSDKManager.Instance.GetIPhoneUUID();
        }

        public static bool CheckEnvironment()
        {
            return true;
        }

        public static string GetIPAddress()
        {
            // Network.player.ipAddress is tried first. If it is empty, the first host address with
            // a non-empty string form is used; if none qualifies, the empty value is returned.
            string IP = Network.player.ipAddress;
            if (string.IsNullOrEmpty(IP))
            {
                string mHost = Dns.GetHostName();
                IPAddress[] ips = Dns.GetHostAddresses(mHost);

                foreach (IPAddress ip in ips)
                {
                    string ipString = ip.ToString();
                    if (!string.IsNullOrEmpty(ipString))
                    {
                        IP = ipString;
                        break;
                    }
                }
            }
            return IP;
        }

        public static string GetTimeFormat(string time)
        {
            string timeStr = string.Empty;
            long timestamp;
            // Splits a count of seconds into days and hours, rounding any partial hour up and
            // carrying 24 hours into an extra day. "90000" gives 1 day and 1 hour; "86399" gives
            // hour 24, which becomes 1 day and 0 hours. Non-numeric input returns an empty string.
            if (long.TryParse(time, out timestamp))
            {
                int day = (int)(timestamp / (3600 * 24));
                int hour = Mathf.CeilToInt((timestamp % (3600 * 24)) * 1.0f / 3600);
                if (hour == 24) { day++; hour = 0; }
                timeStr = string.Format("{0}天{1}小时", day, hour);
            }
            return timeStr;
        }

        public static void CopyClipboard(string str)
        {
            // The Android branch needs m_JavaActivity from the constructor and a
            // CopyTextToClipboard method on that activity. Other non-iOS platforms copy through a
            // temporary TextEditor, which writes to the system clipboard.
            if (Application.platform == RuntimePlatform.IPhonePlayer)   //苹果
            {
                XcodeSDKManager.Instance.CopyClipboard(str);
            }
            else if (Application.platform == RuntimePlatform.Android)   //安卓
            {
                m_JavaActivity.Call("CopyTextToClipboard", str);
            }
            else
            {
                TextEditor textEditor = new TextEditor();
                textEditor.text = str;
                textEditor.OnFocus();
                textEditor.Copy();
            }
        }

        public static string GetTextFromClipboard()
        {
            string clipString = string.Empty;
            if (Application.platform == RuntimePlatform.IPhonePlayer)   //苹果
            {
                clipString = XcodeSDKManager.Instance.PasteCallback();
            }
            else if (Application.platform == RuntimePlatform.Android)   //安卓
            {
                // Requires the activity to define GetTextFromClipboard returning a string;
                // elsewhere Unity's systemCopyBuffer is read.
                clipString = m_JavaActivity.Call<string>("GetTextFromClipboard");
            }
            else
            {
                clipString = GUIUtility.systemCopyBuffer;
            }
            return clipString;
        }

        public static RectTransform GetRootCanvasRect()
        {
            // Main.inst must already exist and hold the root canvas.
            return Main.inst.rootCanvasRect;
        }

        /// <summary>
        /// On iOS this returns the same value as GetUUID; on platforms other than Android and iOS
        /// it returns an empty string.
        /// </summary>
        public static string GetDeviceInfo()
        {
            string sign = string.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                sign = m_JavaActivity.Call<string>("GetDeviceInfo");
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                sign = XcodeSDKManager.Instance.GetIPhoneUUID();
            }

            return sign;
        }
    }
}
