// Stand-in for the Unity engine (host): MonoBehaviour messages, coroutines, Invoke and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enabledState; // OnEnable sent and no OnDisable since
        internal bool started;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Finds a message method by name on the class chain, whatever its access.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[key] = found;
            return found;
        }

        internal bool HasMessage(string name, int argc = 0) => FindMethod(GetType(), name, argc) != null;

        // Sends a message; an exception is logged as the engine does, and the frame goes on.
        internal object Send(string name, params object[] args)
        {
            MethodInfo m = FindMethod(GetType(), name, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                FrameDriver.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                FrameDriver.LogException(e);
            }
            return null;
        }

        internal void BecameActive()
        {
            if (destroyed || go.AssetTree)
            {
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabledRaw && !enabledState && !destroyed && go.activeInHierarchy)
            {
                enabledState = true;
                Send("OnEnable");
            }
        }

        internal void BecameInactive()
        {
            SendDisable();
            StopAllCoroutines();
        }

        internal void SendDisable()
        {
            if (enabledState)
            {
                enabledState = false;
                Send("OnDisable");
            }
        }

        internal void RunStart()
        {
            started = true;
            if (Send("Start") is IEnumerator routine)
            {
                StartCoroutine(routine);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (destroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            FrameDriver.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (routine.owner == this)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in FrameDriver.coroutines)
            {
                if (co.owner == this && co.root == routine)
                {
                    co.done = true;
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in FrameDriver.coroutines)
            {
                if (co.owner == this)
                {
                    co.done = true;
                }
            }
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // A repeat rate that is not zero but at most 0.00001 (negative rates too) is accepted
            // in this stub, while Unity throws a UnityException for it.
            if (FindMethod(GetType(), methodName, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            FrameDriver.invokes.Add(new FrameDriver.Invocation
            {
                owner = this, method = methodName, due = FrameDriver.now + time, rate = repeatRate,
                frame = Time.frameCount
            });
        }

        public void CancelInvoke(string methodName)
        {
            FrameDriver.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool doneRaw;
        internal int readyFrame = -1;

        public bool isDone => doneRaw || (readyFrame >= 0 && Time.frameCount >= readyFrame);

        // An operation that completes on the next frame step.
        internal AsyncOperation NextFrame()
        {
            readyFrame = Time.frameCount + 1;
            return this;
        }

        internal AsyncOperation Done()
        {
            doneRaw = true;
            return this;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Until }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal double resumeAt;
        internal Func<bool> ready;
        internal Coroutine waitingOn;
        internal int lastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool Due()
        {
            if (done || owner.destroyed || Time.frameCount <= lastFrame)
            {
                return false;
            }
            switch (wait)
            {
                case Wait.Frame:
                    return true;
                case Wait.Seconds:
                    return FrameDriver.now >= resumeAt - 1e-6;
                case Wait.Until:
                    return ready();
                default:
                    return false;
            }
        }

        // A routine waiting on this one goes on at once in the same frame, as in the engine.
        void ResumeWaiters()
        {
            foreach (Coroutine co in FrameDriver.coroutines.ToArray())
            {
                if (co.waitingOn == this && !co.done && !co.owner.destroyed)
                {
                    co.waitingOn = null;
                    co.Advance();
                }
            }
        }

        // Runs the routine (and the nested routines it yields) up to its next wait.
        internal void Advance()
        {
            lastFrame = Time.frameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    FrameDriver.LogException(e);
                    done = true;
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                        ResumeWaiters();
                    }
                    continue;
                }
                object current = top.Current;
                ready = null;
                waitingOn = null;
                switch (current)
                {
                    case WaitForSeconds w:
                        wait = Wait.Seconds;
                        resumeAt = FrameDriver.now + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        wait = Wait.EndOfFrame;
                        return;
                    case Coroutine c:
                        wait = Wait.Until;
                        ready = () => c.done;
                        waitingOn = c;
                        return;
                    case AsyncOperation op:
                        wait = Wait.Until;
                        ready = () => op.isDone;
                        return;
                    case WWW www:
                        wait = Wait.Until;
                        ready = () => www.isDone;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    default:
                        wait = Wait.Frame;
                        return;
                }
            }
        }
    }
}
