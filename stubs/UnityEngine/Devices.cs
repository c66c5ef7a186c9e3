// Stand-in for the Unity engine (host): the device side (input, location, microphone, web camera, ping, Java bridge).
using System;

namespace UnityEngine
{
    internal static class Devices
    {
        internal static void ResetState()
        {
            Input.location.status = LocationServiceStatus.Stopped;
            Microphone.ResetState();
            Handheld.vibrations = 0;
            GUIUtility.systemCopyBuffer = "";
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Mouse0 = 323,
        Mouse1 = 324
    }

    public static class Input
    {
        static readonly LocationService locationService = new LocationService();

        public static Vector3 acceleration => FrameDriver.Acceleration;
        public static Vector3 mousePosition => FrameDriver.MousePosition;
        public static LocationService location => locationService;
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyUp(KeyCode key) => FrameDriver.IsKeyUp(key);
    }

    public enum LocationServiceStatus
    {
        Stopped = 0,
        Initializing = 1,
        Running = 2,
        Failed = 3
    }

    public struct LocationInfo
    {
        public LocationInfo(float latitude, float longitude, float altitude = 0f, float horizontalAccuracy = 10f,
            float verticalAccuracy = 10f, double timestamp = 0)
        {
            this.latitude = latitude;
            this.longitude = longitude;
            this.altitude = altitude;
            this.horizontalAccuracy = horizontalAccuracy;
            this.verticalAccuracy = verticalAccuracy;
            this.timestamp = timestamp;
        }

        public float latitude { get; }
        public float longitude { get; }
        public float altitude { get; }
        public float horizontalAccuracy { get; }
        public float verticalAccuracy { get; }
        public double timestamp { get; }
    }

    // Over FrameDriver.LocationEnabled and FrameDriver.Location: Start runs at once, or fails when disabled.
    public sealed class LocationService
    {
        internal LocationService() { }

        public bool isEnabledByUser => FrameDriver.LocationEnabled;
        public LocationServiceStatus status { get; internal set; }
        public LocationInfo lastData => FrameDriver.Location;

        public void Start()
        {
            status = FrameDriver.LocationEnabled ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        }

        public void Stop() { status = LocationServiceStatus.Stopped; }
    }

    // Records FrameDriver.MicrophoneSamples into the clip that Start returns; the position follows frame time.
    public static class Microphone
    {
        static AudioClip clip;
        static bool loop;
        static double startTime;

        internal static void ResetState() { clip = null; }

        /// <summary>
        /// This is a fixed list with one device named Microphone, while Unity lists the devices
        /// actually present.
        /// </summary>
        public static string[] devices => new[] { "Microphone" };

        /// <summary>
        /// deviceName is ignored. The clip is filled at once with MicrophoneSamples, cut to
        /// lengthSec * frequency samples, rather than filling as sound arrives as it does in Unity.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            Microphone.loop = loop;
            startTime = FrameDriver.now;
            clip = AudioClip.Create("Microphone", Math.Max(1, lengthSec * frequency), 1, frequency, false);
            float[] src = FrameDriver.MicrophoneSamples;
            if (src != null)
            {
                float[] data = new float[Math.Min(src.Length, clip.samples)];
                Array.Copy(src, data, data.Length);
                clip.SetData(data, 0);
            }
            return clip;
        }

        public static void End(string deviceName) { clip = null; }

        public static bool IsRecording(string deviceName)
        {
            if (clip == null)
            {
                return false;
            }
            return loop || RawPosition() < clip.samples;
        }

        static long RawPosition() => (long)((FrameDriver.now - startTime) * clip.frequency);

        public static int GetPosition(string deviceName)
        {
            if (clip == null)
            {
                return 0;
            }
            long pos = RawPosition();
            return (int)(loop ? pos % clip.samples : Math.Min(pos, clip.samples));
        }
    }

    public struct WebCamDevice
    {
        internal WebCamDevice(string name) { this.name = name; }

        public string name { get; }
    }

    // Frames come from FrameDriver.WebCamPixels / WebCamWidth / WebCamHeight.
    public sealed class WebCamTexture : Texture
    {
        /// <summary>
        /// The requested width, height and frame rate are ignored, though Unity uses them as hints;
        /// the size always comes from FrameDriver.
        /// </summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
        }

        public static WebCamDevice[] devices => new[] { new WebCamDevice("Camera") };
        public string deviceName { get; }
        public bool isPlaying { get; private set; }
        public override int width => FrameDriver.WebCamWidth;
        public override int height => FrameDriver.WebCamHeight;

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public Color32[] GetPixels32()
        {
            var pixels = new Color32[width * height];
            Color32[] src = FrameDriver.WebCamPixels;
            if (src != null)
            {
                Array.Copy(src, pixels, Math.Min(src.Length, pixels.Length));
            }
            return pixels;
        }
    }

    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3
    }

    public static class Handheld
    {
        internal static int vibrations;

        public static void Vibrate() { vibrations++; }

        /// <summary>
        /// Nothing is shown and the call answers true at once, whereas Unity plays the movie.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) => true;
    }

    // Done on the next frame; 1 ms for the loopback address, -1 (unreachable) for every other host.
    public sealed class Ping
    {
        readonly int readyFrame;
        readonly bool loopback;

        public Ping(string address)
        {
            this.address = address;
            readyFrame = Time.frameCount + 1;
            loopback = address == "127.0.0.1" || address == "::1" || address == "localhost";
        }

        public string address { get; }
        public bool isDone => Time.frameCount >= readyFrame;
        public int time => isDone && loopback ? 1 : -1;

        public void DestroyPing() { }
    }

    // The phone's Java side: nothing is called; results are default values.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        internal string className { get; }

        public void Dispose() { }

        public void Call(string methodName, params object[] args) { }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) => Default<ReturnType>();

        public void CallStatic(string methodName, params object[] args) { }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Default<ReturnType>();

        public FieldType GetStatic<FieldType>(string fieldName) => Default<FieldType>();

        // A Java object result is a new inert object, so that calls chained on it do nothing.
        static T Default<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("java.lang.Object");
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
