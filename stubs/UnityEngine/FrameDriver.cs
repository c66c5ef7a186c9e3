// Stand-in for the Unity engine (host): the stand-in's own frame driver (the engine's player loop) and Time.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class FrameDriver
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal float rate;
            internal int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
        internal static double now;
        internal static bool inStep;
        static string pendingScene;
        static AsyncOperation pendingSceneOp;

        /// <summary>Raised once per frame after the Invokes and before LateUpdate (tweens advance here).</summary>
        public static event Action Tick;

        /// <summary>Raised at the end of <see cref="Reset"/>.</summary>
        public static event Action Resetting;

        static readonly string baseDir = Path.Combine(Path.GetTempPath(), "unity-standin");
        public static string PersistentDataPath = Path.Combine(baseDir, "persistent");
        public static string StreamingAssetsPath = Path.Combine(baseDir, "StreamingAssets");
        public static string DataPath = Path.Combine(baseDir, "Data");

        public static int ScreenWidth = 1136;
        public static int ScreenHeight = 640;
        public static Vector3 Acceleration;
        public static Vector3 MousePosition;
        public static bool LocationEnabled;
        public static LocationInfo Location;
        public static Color32[] WebCamPixels;
        public static int WebCamWidth = 640;
        public static int WebCamHeight = 480;
        public static float[] MicrophoneSamples;

        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> PlayedClips = new List<string>();
        /// <summary>How many times Handheld.Vibrate has been called.</summary>
        public static int Vibrations => Handheld.vibrations;

        /// <summary>Makes Input.GetKeyUp(key) true during the next frame only.</summary>
        public static void KeyUp(KeyCode key) { keysNext.Add(key); }

        internal static bool IsKeyUp(KeyCode key) => inStep && keysNow.Contains(key);

        /// <summary>What Resources.Load returns for path; a GameObject put here becomes a prefab outside the scene.</summary>
        public static void SetResource(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                go.isAsset = true;
                go.transform.SetParent(null, false);
            }
            resources[Resources.Key(path)] = asset;
        }

        internal static Object GetResource(string path)
            => resources.TryGetValue(Resources.Key(path), out Object o) && o ? o : null;

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                mb.Send("OnApplicationPause", paused);
            }
        }

        /// <summary>One frame: Starts, Updates, coroutines, Invokes, Tick, LateUpdates, triggers, OnGUI, end of frame, destroys, scene load.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            if (inStep)
            {
                throw new InvalidOperationException("FrameDriver.Step called from inside a frame");
            }
            inStep = true;
            System.Threading.SynchronizationContext outer = System.Threading.SynchronizationContext.Current;
            // Unity keeps its main-thread synchronization context installed all the time. Here it
            // is installed only for the length of one step, and the caller's context is put back
            // in the finally block.
            System.Threading.SynchronizationContext.SetSynchronizationContext(StandIns.MainThreadContext.Instance);
            try
            {
                Time.frameCount++;
                now += dt;
                Time.time = (float)now;
                Time.deltaTime = dt;
                Time.unscaledDeltaTime = dt;
                keysNow = keysNext;
                keysNext = new HashSet<KeyCode>();
                for (int pass = 0; pass < 10; pass++)
                {
                    bool any = false;
                    foreach (MonoBehaviour mb in Behaviours())
                    {
                        if (!mb.started && mb.enabledState && !mb.destroyed)
                        {
                            any = true;
                            mb.RunStart();
                        }
                    }
                    if (!any)
                    {
                        break;
                    }
                }
                // No FixedUpdate is sent in this frame, unlike Unity's player loop, which also
                // runs the fixed-rate physics step.
                SendToRunning("Update");
                foreach (Coroutine co in coroutines.ToArray())
                {
                    if (co.Due())
                    {
                        co.Advance();
                    }
                }
                RunInvokes();
                RaiseEach(Tick);
                SendToRunning("LateUpdate");
                Triggers.Contacts();
                // Unity calls OnGUI at least twice per frame (layout and repaint) and again for
                // input events; this stub calls it once per frame.
                SendToRunning("OnGUI");
                foreach (Coroutine co in coroutines.ToArray())
                {
                    if (!co.done && !co.owner.destroyed && co.wait == Coroutine.Wait.EndOfFrame)
                    {
                        co.Advance();
                    }
                }
                for (bool any = true; any;)
                {
                    any = false;
                    foreach (KeyValuePair<Object, double> d in destroys.ToArray())
                    {
                        if (now >= d.Value - 1e-6)
                        {
                            any = true;
                            destroys.Remove(d);
                            DestroyNow(d.Key, true);
                        }
                    }
                }
                if (pendingScene != null)
                {
                    string scene = pendingScene;
                    pendingScene = null;
                    LoadNow(scene, pendingSceneOp);
                }
                objects.RemoveAll(o => o.destroyed);
                coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            }
            finally
            {
                inStep = false;
                System.Threading.SynchronizationContext.SetSynchronizationContext(outer);
            }
        }

        public static void RunFrames(int n, float dt = 1f / 60f)
        {
            for (int i = 0; i < n; i++)
            {
                Step(dt);
            }
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int n = (int)Math.Ceiling(seconds / dt - 1e-4);
            RunFrames(n, dt);
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds = 30f, float dt = 1f / 60f)
        {
            double end = now + maxSeconds;
            while (!done())
            {
                if (now >= end - 1e-6)
                {
                    return false;
                }
                Step(dt);
            }
            return true;
        }

        /// <summary>Drops every object (without messages), time, inputs, records, resources and the scene; raises Resetting.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            resources.Clear();
            pendingScene = null;
            pendingSceneOp = null;
            inStep = false;
            now = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.unscaledDeltaTime = 0f;
            Time.frameCount = 0;
            keysNext.Clear();
            keysNow.Clear();
            Acceleration = Vector3.zero;
            MousePosition = Vector3.zero;
            LocationEnabled = false;
            Location = default(LocationInfo);
            WebCamPixels = null;
            WebCamWidth = 640;
            WebCamHeight = 480;
            MicrophoneSamples = null;
            ScreenWidth = 1136;
            ScreenHeight = 640;
            OpenedUrls.Clear();
            Logs.Clear();
            PlayedClips.Clear();
            Resources.ClearCache();
            SceneManager.ResetScenes();
            PlayerPrefs.Drop();
            Application.ResetState();
            Devices.ResetState();
            Camera.ResetState();
            RenderTexture.active = null;
            Triggers.ResetState();
            Random.Reseed();
            RaiseEach(Resetting);
        }

        static void RaiseEach(Action handlers)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action a in handlers.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        // Live objects of the loaded scenes (not prefab assets nor the stand-in's hidden camera).
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.AssetTree)
                {
                    yield return go;
                }
            }
        }

        internal static List<GameObject> SceneRoots()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in SceneObjects())
            {
                if (go.transform.parentRaw is null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        static void SendToRunning(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.enabledState && !mb.destroyed && mb.HasMessage(message))
                {
                    mb.Send(message);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv))
                {
                    continue;
                }
                if (inv.owner.destroyed)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (inv.frame >= Time.frameCount || now < inv.due - 1e-6)
                {
                    continue;
                }
                if (inv.rate > 0f)
                {
                    inv.due += inv.rate;
                }
                else
                {
                    invokes.Remove(inv);
                }
                inv.owner.Send(inv.method);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, now + Math.Max(0f, delay)));
        }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyTree(go, messages);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && messages)
                {
                    mb.SendDisable();
                    if (mb.awoken)
                    {
                        mb.Send("OnDestroy");
                    }
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject root, bool messages)
        {
            var tree = new List<GameObject>();
            Gather(root, tree);
            if (messages)
            {
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        (c as MonoBehaviour)?.SendDisable();
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                        {
                            mb.Send("OnDestroy");
                        }
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    Forget(c);
                }
                g.destroyed = true;
            }
            root.transform.parentRaw?.children.Remove(root.transform);
        }

        static void Gather(GameObject go, List<GameObject> tree)
        {
            if (go.destroyed)
            {
                return;
            }
            tree.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Gather(child.gameObject, tree);
            }
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                invokes.RemoveAll(i => i.owner == mb);
                foreach (Coroutine co in coroutines)
                {
                    if (co.owner == mb)
                    {
                        co.done = true;
                    }
                }
            }
        }

        internal static void LoadScene(string name, AsyncOperation op)
        {
            if (inStep)
            {
                pendingScene = name;
                pendingSceneOp = op;
            }
            else
            {
                LoadNow(name, op);
            }
        }

        static void LoadNow(string name, AsyncOperation op)
        {
            foreach (GameObject root in SceneRoots())
            {
                if (!root.keepOnLoad)
                {
                    DestroyNow(root, true);
                }
            }
            pendingSceneOp = null;
            SceneManager.Activate(name);
            op?.Done();
        }

        internal static void LogException(Exception e)
        {
            Debug.Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "");
            Console.Out.WriteLine(e.StackTrace);
        }
    }

    /// <summary>
    /// There is no time scale here. deltaTime and unscaledDeltaTime both get each step's dt, and
    /// time is the sum of every dt since Reset, so this behaves like Unity only with timeScale left
    /// at 1.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
