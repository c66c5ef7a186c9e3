// Stand-in plumbing (no outside counterpart): runs the SDK stand-ins' callbacks on the main thread from FrameDriver.Tick.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace StandIns
{
    internal static class FramePump
    {
        private static readonly object gate = new object();
        private static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
        private static readonly List<Action> posted = new List<Action>();

        /// <summary>Bumped by FrameDriver.Reset: work queued before it is dropped.</summary>
        public static int Generation { get; private set; }

        static FramePump()
        {
            FrameDriver.Tick += OnTick;
            FrameDriver.Resetting += delegate
            {
                lock (gate)
                {
                    pending.Clear();
                    posted.Clear();
                    Generation++;
                }
            };
        }

        /// <summary>Any thread: runs the action at the next Tick, unless the driver was reset since generation.</summary>
        public static void Post(Action action, int generation)
        {
            lock (gate)
            {
                if (generation == Generation)
                {
                    posted.Add(action);
                }
            }
        }

        /// <summary>Main thread: runs the action at the Tick of a frame later than the current one.</summary>
        public static void NextFrame(Action action)
        {
            lock (gate)
            {
                pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
            }
        }

        private static void OnTick()
        {
            List<Action> due = new List<Action>();
            lock (gate)
            {
                due.AddRange(posted);
                posted.Clear();
                int frame = Time.frameCount;
                for (int i = 0; i < pending.Count; i++)
                {
                    if (pending[i].Key < frame)
                    {
                        due.Add(pending[i].Value);
                        pending.RemoveAt(i--);
                    }
                }
            }
            foreach (Action action in due)
            {
                action();
            }
        }
    }

    /// <summary>The engine's main-thread context, current during FrameDriver.Step: work posted to it (WebClient events) runs at a later Tick.</summary>
    internal sealed class MainThreadContext : SynchronizationContext
    {
        public static readonly MainThreadContext Instance = new MainThreadContext();

        public override void Post(SendOrPostCallback d, object state)
        {
            FramePump.Post(delegate { d(state); }, FramePump.Generation);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
