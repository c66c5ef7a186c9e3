// Replacement for the DOTween library (DG.Tweening): the calls this code makes, tweening for real on the frame
// driver (FrameDriver.Tick advances every tween by Time.deltaTime; FrameDriver.Resetting kills them all).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only six of the library's many eases exist here.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        OutBack,
        OutBounce,
    }

    /// <summary>
    /// The library's Incremental loop type is missing here.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    /// <summary>
    /// The library's FastBeyond360 and WorldAxisAdd modes are missing here.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        LocalAxisAdd,
    }

    // One running value change: waits its delay, captures its start value (startup), then applies the eased
    // fraction of each loop (apply) until its last loop ends, when it fires OnComplete and dies.
    public abstract class Tweener
    {
        internal object target;
        internal UnityEngine.Object owner;
        internal Action startup;
        internal Action<float> apply;
        internal float duration, delay, waited, position;
        internal int loops = 1, doneLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool started, paused, killed;
        internal TweenCallback onStart, onComplete;

        internal bool OwnerGone()
        {
            return !ReferenceEquals(owner, null) && owner == null;
        }

        internal void Advance(float dt)
        {
            if (killed || paused)
            {
                return;
            }
            if (OwnerGone())
            {
                killed = true;
                return;
            }
            if (!started)
            {
                waited += dt;
                if (waited < delay)
                {
                    return;
                }
                dt = waited - delay;
                Begin();
                if (killed)
                {
                    return;
                }
            }
            position += dt;
            if (duration <= 0f)
            {
                Finish();
                return;
            }
            while (position >= duration)
            {
                if (loops >= 0 && doneLoops + 1 >= loops)
                {
                    Finish();
                    return;
                }
                position -= duration;
                doneLoops++;
            }
            Apply(position / duration, doneLoops);
        }

        void Begin()
        {
            started = true;
            startup?.Invoke();
            onStart?.Invoke();
        }

        void Apply(float fraction, int loop)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            apply(Easing.Evaluate(ease, fraction));
        }

        void Finish()
        {
            Apply(1f, Math.Max(loops, 1) - 1);
            killed = true;
            onComplete?.Invoke();
        }

        // Jumps to the end of the last loop and fires OnComplete; tweens with infinite loops are just killed.
        internal void Complete()
        {
            if (loops < 0 || OwnerGone())
            {
                killed = true;
                return;
            }
            if (!started)
            {
                Begin();
                if (killed)
                {
                    return;
                }
            }
            Finish();
        }
    }

    sealed class ValueTweener : Tweener
    {
    }

    internal static class TweenRunner
    {
        static readonly List<Tweener> all = new List<Tweener>();

        static TweenRunner()
        {
            FrameDriver.Tick += Update;
            FrameDriver.Resetting += () =>
            {
                foreach (Tweener t in all)
                {
                    t.killed = true;
                }
                all.Clear();
            };
        }

        // target: what DOKill/DOPause find it by; owner: when destroyed, the tween dies silently.
        internal static Tweener Create(object target, UnityEngine.Object owner, float duration, Action startup,
            Action<float> apply)
        {
            var t = new ValueTweener
            {
                target = target,
                owner = owner,
                duration = duration,
                startup = startup,
                apply = apply,
            };
            all.Add(t);
            return t;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tweener t in all.ToArray())
            {
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    // As the library's safe mode: a failing callback is logged and the other tweens go on.
                    t.killed = true;
                    Debug.LogWarning("An error inside a tween callback was taken care of: " + e);
                }
            }
            all.RemoveAll(t => t.killed);
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tweener t in all.ToArray())
            {
                if (!t.killed && ReferenceEquals(t.target, target))
                {
                    n++;
                    if (complete)
                    {
                        t.Complete();
                    }
                    t.killed = true;
                }
            }
            all.RemoveAll(t => t.killed);
            return n;
        }

        internal static int Pause(object target)
        {
            int n = 0;
            foreach (Tweener t in all)
            {
                if (!t.killed && !t.paused && ReferenceEquals(t.target, target))
                {
                    t.paused = true;
                    n++;
                }
            }
            return n;
        }
    }

    static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.OutBack:
                    {
                        const float s = 1.70158f;
                        float u = t - 1f;
                        return u * u * ((s + 1f) * u + s) + 1f;
                    }
                case Ease.OutBounce:
                    return Bounce(t);
                default:
                    return t * (2f - t);
            }
        }

        static float Bounce(float t)
        {
            const float k = 7.5625f;
            if (t < 1f / 2.75f)
            {
                return k * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return k * t * t + 0.984375f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener OnComplete(this Tweener t, TweenCallback action)
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static Tweener OnStart(this Tweener t, TweenCallback action)
        {
            if (t != null)
            {
                t.onStart = action;
            }
            return t;
        }

        // Ignored once the tween has started, as in the library.
        public static Tweener SetDelay(this Tweener t, float delay)
        {
            if (t != null && !t.started)
            {
                t.delay = delay;
            }
            return t;
        }

        public static Tweener SetLoops(this Tweener t, int loops)
        {
            return SetLoops(t, loops, LoopType.Restart);
        }

        // -1: infinite; 0 counts as 1.
        public static Tweener SetLoops(this Tweener t, int loops, LoopType loopType)
        {
            if (t != null && !t.started)
            {
                t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
                t.loopType = loopType;
            }
            return t;
        }

        public static Tweener SetEase(this Tweener t, Ease ease)
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Make(Component target, float duration, Action startup, Action<float> apply)
        {
            return TweenRunner.Create(target, target, duration, startup, apply);
        }

        // Kills the tweens whose target is this component (with complete: each first jumps to its end and fires
        // OnComplete). Answers how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenRunner.Kill(target, complete);
        }

        /// <summary>
        /// There is no DOPlay or TogglePause here, so a paused tween stays paused until it is
        /// killed or FrameDriver resets; the library can resume it.
        /// </summary>
        public static int DOPause(this Component target)
        {
            return TweenRunner.Pause(target);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 s = default;
            return Make(t, duration, () => s = t.localPosition,
                f => t.localPosition = new Vector3(Lerp(s.x, endValue.x, f), Lerp(s.y, endValue.y, f),
                    Lerp(s.z, endValue.z, f)));
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            float s = 0f;
            return Make(t, duration, () => s = t.localPosition.x, f =>
            {
                Vector3 p = t.localPosition;
                p.x = Lerp(s, endValue, f);
                t.localPosition = p;
            });
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            float s = 0f;
            return Make(t, duration, () => s = t.localPosition.y, f =>
            {
                Vector3 p = t.localPosition;
                p.y = Lerp(s, endValue, f);
                t.localPosition = p;
            });
        }

        // Fast: each Euler angle turns the short way (at most 180 degrees); LocalAxisAdd: adds endValue.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast)
        {
            // Unlike the library's Fast mode, which turns by the shortest rotation as a whole,
            // each Euler angle is interpolated on its own: a start of 350 and an end of 10 give d
            // = Short(-340) = 20.
            Vector3 s = default, d = default;
            return Make(t, duration, () =>
            {
                s = t.localEulerAngles;
                d = mode == RotateMode.LocalAxisAdd ? endValue
                    : new Vector3(Short(endValue.x - s.x), Short(endValue.y - s.y), Short(endValue.z - s.z));
            }, f => t.localEulerAngles = new Vector3(s.x + d.x * f, s.y + d.y * f, s.z + d.z * f));
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 s = default;
            return Make(t, duration, () => s = t.localScale,
                f => t.localScale = new Vector3(Lerp(s.x, endValue.x, f), Lerp(s.y, endValue.y, f),
                    Lerp(s.z, endValue.z, f)));
        }

        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
        {
            float s = 0f;
            return Make(t, duration, () => s = t.localScale.x, f =>
            {
                Vector3 v = t.localScale;
                v.x = Lerp(s, endValue, f);
                t.localScale = v;
            });
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            float s = 0f;
            return Make(t, duration, () => s = t.localScale.y, f =>
            {
                Vector3 v = t.localScale;
                v.y = Lerp(s, endValue, f);
                t.localScale = v;
            });
        }

        // Moves to endValue (linear) while y makes numJumps arcs jumpPower high.
        public static Tweener DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps,
            float duration)
        {
            // The library builds this jump as a Sequence whose rises and falls are eased; here it
            // is one linear Tweener, and y adds 4 * jumpPower * part * (1 - part) for each jump,
            // which peaks at jumpPower when part is 0.5 (jumpPower 2 gives 4 * 2 * 0.25 = 2).
            Vector3 s = default;
            int jumps = Math.Max(numJumps, 1);
            Tweener tw = Make(t, duration, () => s = t.localPosition, f =>
            {
                float j = f * jumps;
                float part = j - (float)Math.Floor(j);
                float arc = f >= 1f ? 0f : 4f * jumpPower * part * (1f - part);
                t.localPosition = new Vector3(Lerp(s.x, endValue.x, f), Lerp(s.y, endValue.y, f) + arc,
                    Lerp(s.z, endValue.z, f));
            });
            tw.ease = Ease.Linear;
            return tw;
        }

        internal static float Lerp(float a, float b, float f)
        {
            return a + (b - a) * f;
        }

        static float Short(float delta)
        {
            delta %= 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }

    public static class DOTweenModuleUI
    {
        // Fades the graphic's color alpha (the target is the graphic).
        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            float s = 0f;
            return TweenRunner.Create(g, g, duration, () => s = g.color.a, f =>
            {
                Color c = g.color;
                c.a = ShortcutExtensions.Lerp(s, endValue, f);
                g.color = c;
            });
        }
    }
}
