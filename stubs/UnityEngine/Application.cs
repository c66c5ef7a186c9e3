// Stand-in for the Unity engine (host): Application, Debug, Screen, PlayerPrefs and the small GUI/clipboard helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum UserAuthorization
    {
        WebCam = 1,
        Microphone = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static event LogCallback logMessageReceived;

        internal static void ResetState() { logMessageReceived = null; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        static string Folder(string path)
        {
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }

        public static string dataPath => Folder(FrameDriver.DataPath);
        public static string persistentDataPath => Folder(FrameDriver.PersistentDataPath);
        public static string streamingAssetsPath => Folder(FrameDriver.StreamingAssetsPath);
        /// <summary>
        /// These are fixed answers here, whatever machine runs the code; Unity reports the platform
        /// it is actually running on.
        /// </summary>
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// This only records the URL here, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { FrameDriver.OpenedUrls.Add(url); }

        /// <summary>
        /// This only logs here, where Unity closes the player.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }

        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) => new AsyncOperation().Done();

        /// <summary>
        /// This is always true here, where Unity returns whether the user granted the access.
        /// </summary>
        public static bool HasUserAuthorization(UserAuthorization mode) => true;
    }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, Str(message), ""); }
        public static void LogWarning(object message) { Write(LogType.Warning, Str(message), ""); }
        public static void LogError(object message) { Write(LogType.Error, Str(message), ""); }

        static string Str(object message) => message == null ? "Null" : message.ToString();

        internal static void Write(LogType type, string text, string stackTrace)
        {
            string prefix = type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : "[Error] ";
            lock (FrameDriver.Logs)
            {
                FrameDriver.Logs.Add(prefix + text);
                Console.Out.WriteLine(prefix + text);
            }
            Application.RaiseLog(text, stackTrace, type);
        }
    }

    public static class Screen
    {
        public static int width => FrameDriver.ScreenWidth;
        public static int height => FrameDriver.ScreenHeight;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
    }

    // Kept in PlayerPrefs.txt under Application.persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string folder;

        internal static void Drop()
        {
            values = null;
            folder = null;
        }

        static string FilePath => Path.Combine(FrameDriver.PersistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || folder != FrameDriver.PersistentDataPath)
                {
                    folder = FrameDriver.PersistentDataPath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return values;
            }
        }

        static string Escape(string s)
            => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        public static void Save()
        {
            Directory.CreateDirectory(FrameDriver.PersistentDataPath);
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in Values)
            {
                sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
            => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)
                ? i : defaultValue;
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }

    public static class GUI
    {
        /// <summary>
        /// This draws nothing here, unlike Unity.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
    }

    public static class GUILayout
    {
        public static void Label(string text) { }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class TextEditor
    {
        bool focused;

        public string text { get; set; } = "";

        public void OnFocus() { focused = true; }

        public void Copy()
        {
            if (focused)
            {
                GUIUtility.systemCopyBuffer = text;
            }
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress => "127.0.0.1";
    }

    public static class Network
    {
        public static NetworkPlayer player => new NetworkPlayer();
    }
}
