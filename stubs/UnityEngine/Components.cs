// Stand-in for the Unity engine (host): Camera, Canvas, CanvasGroup, Renderer, ParticleSystem, Animator, AudioSource, Rigidbody2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    // Screen and world coincide: the mapping is the identity.
    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        static Camera fallback;

        internal static void ResetState() { fallback = null; }

        // The first enabled camera tagged "MainCamera", else a hidden camera kept across scene loads.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in FrameDriver.SceneObjects())
                {
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        foreach (Component c in go.components)
                        {
                            if (c is Camera cam && cam.enabledRaw && !cam.destroyed)
                            {
                                return cam;
                            }
                        }
                    }
                }
                // Unity's Camera.main gives null when no enabled camera is tagged MainCamera. This
                // stub instead creates one hidden camera and returns it until ResetState clears
                // it, so callers never see null.
                if (!fallback)
                {
                    var go = new GameObject("Main Camera") { isAsset = true };
                    fallback = (Camera)go.AddComponentRaw(typeof(Camera));
                }
                return fallback;
            }
        }

        public RenderTexture targetTexture { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        /// <summary>
        /// Unity projects the point through the camera's view and projection; this stub returns it
        /// unchanged, so screen and world coordinates are the same numbers.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;

        // Nothing is drawn.
        public void Render() { }
    }

    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();

        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    // Plays from when it is added and again each time its object becomes active (play on awake); a non-looping
    // system stops after its duration.
    public sealed class ParticleSystem : Component
    {
        double startTime;
        bool playing;

        internal override void Added() { Play(); }

        internal override void Activated() { Play(); }

        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public bool isPlaying => playing && (loop || FrameDriver.now - startTime < duration);
        public bool isStopped => !isPlaying;

        public void Play()
        {
            playing = true;
            startTime = FrameDriver.now;
        }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(float normalizedTime) { this.normalizedTime = normalizedTime; }

        public float normalizedTime { get; }
    }

    // Each state lasts one second of frame time; the default state starts when the object becomes active.
    public sealed class Animator : Behaviour
    {
        double playStart;

        internal string state { get; private set; }

        internal override void Activated()
        {
            playStart = FrameDriver.now;
        }

        /// <summary>
        /// The layer argument is ignored. normalizedTime is taken as seconds since the state began,
        /// which matches Unity's fraction of the state's length only because every state here lasts
        /// one second.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            playStart = FrameDriver.now - normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo((float)(FrameDriver.now - playStart));
    }

    // Records what it plays (FrameDriver.PlayedClips); no sound comes out.
    public sealed class AudioSource : Behaviour
    {
        double playStart;
        bool playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;

        // The object became active: a source set to play on awake plays its clip.
        internal override void Activated()
        {
            if (playOnAwake && enabled && clip != null)
            {
                Play();
            }
        }

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || FrameDriver.now - playStart < clip.length); }
        }

        public void Play()
        {
            playing = true;
            playStart = FrameDriver.now;
            if (clip != null)
            {
                FrameDriver.PlayedClips.Add(clip.name);
            }
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
            {
                FrameDriver.PlayedClips.Add(clip.name);
            }
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip != null)
            {
                FrameDriver.PlayedClips.Add(clip.name);
            }
        }
    }

    public sealed class Rigidbody2D : Component
    {
    }
}
