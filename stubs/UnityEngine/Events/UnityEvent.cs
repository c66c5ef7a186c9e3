// Stand-in for the Unity engine (host): UnityEngine.Events, the UI's listener lists (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // The component whose event this is. Instantiate copies fields shallowly, so a copy finds an event owned
        // by another component and makes its own empty one (runtime listeners are not copied, as in the engine).
        internal object owner;

        internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        internal void Add(Delegate d)
        {
            if (d != null)
            {
                listeners.Add(d);
            }
        }

        internal void Remove(Delegate d)
        {
            listeners.RemoveAll(x => x.Equals(d));
        }

        internal static T Owned<T>(ref T slot, object owner) where T : UnityEventBase, new()
        {
            if (slot == null || slot.owner != owner)
            {
                slot = new T();
                slot.owner = owner;
            }
            return slot;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in listeners.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in listeners.ToArray())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
