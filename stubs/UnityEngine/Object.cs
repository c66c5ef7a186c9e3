// Stand-in for the Unity engine (host): the base Object (destroyed equals null, Destroy, Instantiate) and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name
        {
            get { return objName; }
            set { objName = value ?? ""; }
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            FrameDriver.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            FrameDriver.DestroyNow(obj, true);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go is null)
            {
                return;
            }
            Transform t = go.transform;
            // For an object that has a parent, the topmost ancestor is marked and nothing is
            // logged, while Unity warns that DontDestroyOnLoad only works for root objects and
            // does not mark it.
            while (t.parentRaw is not null)
            {
                t = t.parentRaw;
            }
            t.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject go)
            {
                return (T)(Object)Cloner.CloneTree(go);
            }
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                Cloner.CloneTree(c.gameObject, map);
                return (T)map[c];
            }
            Object copy = original.CloneAsset();
            copy.name = original.name + "(Clone)";
            return (T)copy;
        }

        // A copy of a plain asset (textures, clips, materials): a shallow copy with a new identity.
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.id = ++nextId;
            return copy;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            // Two distinct destroyed objects compare equal here, while Unity compares two non-null
            // references by instance ID, so there they differ and only a destroyed object against
            // null is equal.
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override bool Equals(object other)
        {
            if (other is null)
            {
                return destroyed;
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";
    }

    // Deep copy of a GameObject tree for Instantiate.
    static class Cloner
    {
        static readonly HashSet<Type> ownBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform),
            typeof(RectTransform)
        };

        internal static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map = null)
        {
            map = map ?? new Dictionary<Object, Object>();
            GameObject root = CopyObjects(original, map);
            root.name = original.name + "(Clone)";
            Transform ot = original.transform, rt = root.transform;
            rt.localPositionRaw = ot.position;
            rt.localEulerRaw = ot.eulerAngles;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component oc && !(oc is Transform))
                {
                    CopyFields(oc, (Component)pair.Value, map);
                }
            }
            if (root.activeInHierarchy)
            {
                root.SendActivation(true, true);
            }
            return root;
        }

        static GameObject CopyObjects(GameObject o, Dictionary<Object, Object> map)
        {
            GameObject c = new GameObject(o.name, false);
            FrameDriver.Register(c);
            map[o] = c;
            c.activeSelfRaw = o.activeSelf;
            c.tag = o.tag;
            c.layer = o.layer;
            RectTransform ot = (RectTransform)o.transform, ct = (RectTransform)c.transform;
            map[ot] = ct;
            ct.localPositionRaw = ot.localPositionRaw;
            ct.localEulerRaw = ot.localEulerRaw;
            ct.localScale = ot.localScale;
            ct.sizeDelta = ot.sizeDelta;
            ct.pivot = ot.pivot;
            foreach (Component oc in o.components)
            {
                if (oc is Transform || oc.destroyed)
                {
                    continue;
                }
                Component cc = c.AddComponentRaw(oc.GetType());
                map[oc] = cc;
                if (oc is Behaviour ob)
                {
                    ((Behaviour)cc).enabledRaw = ob.enabledRaw;
                }
            }
            foreach (Transform child in ot.children)
            {
                if (!child.destroyed)
                {
                    GameObject cg = CopyObjects(child.gameObject, map);
                    cg.transform.parentRaw = ct;
                    ct.children.Add(cg.transform);
                }
            }
            return c;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && !ownBases.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly))
                {
                    // Every field that is neither readonly nor a delegate is copied, private and
                    // NonSerialized ones included, while Unity's Instantiate copies only
                    // serialized fields and leaves the rest at their initial values.
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
            => v is Object o && map.TryGetValue(o, out Object m) ? m : v;

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            if (v is Object)
            {
                return Remap(v, map);
            }
            if (v is Array a)
            {
                Array copy = (Array)a.Clone();
                if (a.Rank == 1)
                {
                    for (int i = 0; i < a.Length; i++)
                    {
                        copy.SetValue(Remap(a.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Events hold listeners added at run time, which a copy does not take along.
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.FullName == "UnityEngine.Events.UnityEventBase" && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    return Activator.CreateInstance(type);
                }
            }
            // Any other reference, such as a plain serializable class instance, is shared by
            // original and copy here, while Unity gives the copy its own clone of serialized plain
            // objects.
            return v;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddComponentMenuAttribute : Attribute
    {
        /// <summary>
        /// The menu name is dropped, while Unity keeps it and exposes it as componentMenu.
        /// </summary>
        public AddComponentMenuAttribute(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponentAttribute : Attribute
    {
        public Type m_Type0;

        public RequireComponentAttribute(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
