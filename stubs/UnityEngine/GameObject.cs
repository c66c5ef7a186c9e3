// Stand-in for the Unity engine (host): GameObject, Component and Behaviour with activation and component lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfRaw = true;
        internal bool keepOnLoad;
        internal bool isAsset; // prefab-like: outside every scene, gets no messages
        readonly RectTransform rectTransform;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every new object gets a RectTransform as its transform, even one that is not UI,
            // whereas Unity gives a plain Transform and uses a RectTransform only for UI objects.
            rectTransform = new RectTransform();
            rectTransform.go = this;
            components.Add(rectTransform);
            if (register)
            {
                FrameDriver.Register(this);
            }
        }

        public Transform transform => rectTransform;

        // True when the root of this object is an asset (a prefab outside every scene).
        internal bool AssetTree
        {
            get
            {
                Transform t = rectTransform;
                while (t.parentRaw is not null)
                {
                    t = t.parentRaw;
                }
                return t.gameObject.isAsset;
            }
        }
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here, whereas Unity rejects layers outside 0 to 31 with an error and
        /// leaves the layer unchanged.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeSelfRaw;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = rectTransform; t is not null; t = t.parentRaw)
                {
                    if (!t.gameObject.activeSelfRaw)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Any non-empty string is taken as a tag and a null or empty one becomes "Untagged",
        /// whereas Unity gives an error when the tag is not defined in the project. In the same
        /// way, CompareTag below is a plain string comparison, whereas Unity also reports an
        /// undefined tag.
        /// </summary>
        public string tag
        {
            get { return tagName; }
            set { tagName = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string t) => tagName == t;

        public void SetActive(bool value)
        {
            if (activeSelfRaw == value || destroyed)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeSelfRaw = value;
            if (before != activeInHierarchy)
            {
                SendActivation(value, true);
            }
        }

        public void SetActiveRecursively(bool value)
        {
            foreach (Transform child in rectTransform.children.ToArray())
            {
                child.gameObject.SetActiveRecursively(value);
            }
            SetActive(value);
        }

        // Awake/OnEnable (on) or OnDisable and coroutine stop (off) through the part of the tree that changed; on
        // starts what plays on awake (sources, particles, an animator's default state).
        internal void SendActivation(bool on, bool root)
        {
            if ((!root && !activeSelfRaw) || destroyed)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && mb.go == this)
                {
                    if (on)
                    {
                        mb.BecameActive();
                    }
                    else
                    {
                        mb.BecameInactive();
                    }
                }
                else if (on)
                {
                    c.Activated();
                }
            }
            foreach (Transform child in rectTransform.children.ToArray())
            {
                child.gameObject.SendActivation(on, false);
            }
        }

        // Calls the named method with value on each MonoBehaviour of the object (what the phone side's messages use).
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    mb.Send(methodName, value);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return rectTransform;
            }
            foreach (RequireComponentAttribute req in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component c = AddComponentRaw(type);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.BecameActive();
            }
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                throw new ArgumentException("Can't add component of type " + type.Name);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            c.Added();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        // Calls the named method (no arguments) on every MonoBehaviour of the object, as an animation event does.
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour m in GetComponents<MonoBehaviour>())
            {
                m.Send(methodName);
            }
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            if (includeInactive || activeInHierarchy)
            {
                Collect(includeInactive, result);
            }
        }

        void Collect<T>(bool includeInactive, List<T> result)
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    result.Add(t);
                }
            }
            foreach (Transform child in rectTransform.children)
            {
                if (!child.destroyed && (includeInactive || child.gameObject.activeSelfRaw))
                {
                    child.gameObject.Collect(includeInactive, result);
                }
            }
        }

        // Active objects of the loaded scenes only; "a/b" walks down from a root object.
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                string first = cut < 0 ? path : path.Substring(0, cut);
                foreach (GameObject root in FrameDriver.SceneObjects())
                {
                    if (root.transform.parentRaw is null && root.name == first)
                    {
                        Transform t = cut < 0 ? root.transform : root.transform.Find(path.Substring(cut + 1));
                        if (t is not null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in FrameDriver.SceneObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public override string name
        {
            get { return go is null ? base.name : go.name; }
            set
            {
                if (go is null)
                {
                    base.name = value;
                }
                else
                {
                    go.name = value;
                }
            }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        // Called once the component sits on its GameObject (before any message).
        internal virtual void Added() { }

        // The object became active: what plays on awake starts.
        internal virtual void Activated() { }

        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledRaw = true;

        public bool enabled
        {
            get { return enabledRaw; }
            set
            {
                if (enabledRaw == value)
                {
                    return;
                }
                enabledRaw = value;
                if (this is MonoBehaviour mb && !destroyed)
                {
                    if (value)
                    {
                        if (go.activeInHierarchy)
                        {
                            mb.BecameActive();
                        }
                    }
                    else
                    {
                        mb.SendDisable();
                    }
                }
            }
        }
    }
}
