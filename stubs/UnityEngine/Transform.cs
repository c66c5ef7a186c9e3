// Stand-in for the Unity engine (host): Transform and RectTransform, a real hierarchy with local and world values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentRaw;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionRaw;
        internal Vector3 localEulerRaw;
        Vector3 scale = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return parentRaw; }
            set { SetParent(value, true); }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            }
            return children[index];
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.gameObject.name == part && !c.destroyed)
                    {
                        next = c;
                        break;
                    }
                }
                if (next is null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string path) => Find(path);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentRaw) || destroyed)
            {
                return;
            }
            for (Transform t = p; t is not null; t = t.parentRaw)
            {
                if (ReferenceEquals(t, this))
                {
                    return; // would make a cycle
                }
            }
            bool before = gameObject.activeInHierarchy;
            Vector3 wp = position, we = eulerAngles, ws = lossyScale;
            parentRaw?.children.Remove(this);
            parentRaw = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                eulerAngles = we;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (before != gameObject.activeInHierarchy)
            {
                gameObject.SendActivation(!before, true);
            }
        }

        static float Div(float a, float b) => Math.Abs(b) < 1e-12f ? a : a / b;

        public int GetSiblingIndex()
        {
            if (parentRaw is null)
            {
                return FrameDriver.SceneRoots().IndexOf(gameObject);
            }
            return parentRaw.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentRaw is null)
            {
                // A root transform keeps its place here, while Unity moves a root object among the
                // scene's root objects.
                return;
            }
            List<Transform> list = parentRaw.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 localPosition
        {
            get { return localPositionRaw; }
            set { localPositionRaw = value; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return Normalize(localEulerRaw); }
            set { localEulerRaw = value; }
        }

        internal static Vector3 Normalize(Vector3 e)
            => new Vector3(Mathf.Repeat(e.x, 360f), Mathf.Repeat(e.y, 360f), Mathf.Repeat(e.z, 360f));

        bool FlatRotation => localEulerRaw.x == 0f && localEulerRaw.y == 0f;

        internal Quaternion localRotationInternal
        {
            get { return Quaternion.Euler(localEulerRaw); }
            set { localEulerRaw = value.eulerAngles; }
        }

        internal Quaternion rotationInternal
        {
            get { return parentRaw is null ? localRotationInternal : parentRaw.rotationInternal * localRotationInternal; }
        }

        public Vector3 eulerAngles
        {
            get
            {
                if (FlatAncestry())
                {
                    float z = 0f;
                    for (Transform t = this; t is not null; t = t.parentRaw)
                    {
                        z += t.localEulerRaw.z;
                    }
                    return new Vector3(0f, 0f, Mathf.Repeat(z, 360f));
                }
                return rotationInternal.eulerAngles;
            }
            set
            {
                if (parentRaw is null)
                {
                    localEulerRaw = value;
                }
                else if (parentRaw.FlatAncestry() && value.x == 0f && value.y == 0f)
                {
                    localEulerRaw = new Vector3(0f, 0f, value.z - parentRaw.eulerAngles.z);
                }
                else
                {
                    localRotationInternal = Quaternion.Inverse(parentRaw.rotationInternal) * Quaternion.Euler(value);
                }
            }
        }

        bool FlatAncestry()
        {
            for (Transform t = this; t is not null; t = t.parentRaw)
            {
                if (!t.FlatRotation)
                {
                    return false;
                }
            }
            return true;
        }

        // Maps a point from this transform's local space to world space.
        internal Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t is not null; t = t.parentRaw)
            {
                p = Vector3.Scale(t.scale, p);
                if (t.localEulerRaw != Vector3.zero)
                {
                    p = t.localRotationInternal * p;
                }
                p += t.localPositionRaw;
            }
            return p;
        }

        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 p = parentRaw is null ? w : parentRaw.InverseTransformPoint(w);
            p -= localPositionRaw;
            if (localEulerRaw != Vector3.zero)
            {
                p = Quaternion.Inverse(localRotationInternal) * p;
            }
            return new Vector3(Div(p.x, scale.x), Div(p.y, scale.y), Div(p.z, scale.z));
        }

        public Vector3 position
        {
            get { return parentRaw is null ? localPositionRaw : parentRaw.TransformPoint(localPositionRaw); }
            set { localPositionRaw = parentRaw is null ? value : parentRaw.InverseTransformPoint(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = scale;
                // World scale is the plain product of the local scales up the chain, ignoring
                // rotation, while Unity derives lossyScale from the world matrix, so the two
                // differ under rotated, unevenly scaled parents.
                for (Transform t = parentRaw; t is not null; t = t.parentRaw)
                {
                    s = Vector3.Scale(s, t.scale);
                }
                return s;
            }
        }

        public void Rotate(Vector3 eulers)
        {
            if (FlatRotation && eulers.x == 0f && eulers.y == 0f)
            {
                localEulerRaw.z += eulers.z;
            }
            else
            {
                localRotationInternal = localRotationInternal * Quaternion.Euler(eulers);
            }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            if (FlatRotation && axis.x == 0f && axis.y == 0f && axis.z != 0f)
            {
                localEulerRaw.z += axis.z > 0f ? angle : -angle;
            }
            else
            {
                localRotationInternal = localRotationInternal * Quaternion.AngleAxis(angle, axis);
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        public delegate void ReapplyDrivenProperties(RectTransform driven);

        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            // The anchored position is read and written as the local position itself, while Unity
            // measures it from the anchor reference point in the parent, so the two agree only
            // when that point lies at the parent's origin.
            get { return localPositionRaw; }
            set { localPositionRaw = new Vector3(value.x, value.y, localPositionRaw.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPositionRaw; }
            set { localPositionRaw = value; }
        }

        public Rect rect
        {
            get
            {
                // The size is always sizeDelta, while Unity adds the parent's size along any axis
                // where the anchors are apart.
                Vector2 s = sizeDelta;
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }
    }

    public static class RectTransformUtility
    {
        // Screen and world coincide in the stand-in; the point takes the rectangle's depth.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam,
            out Vector3 worldPoint)
        {
            // The camera and the rectangle's rotation are ignored and the result is always true,
            // while Unity intersects a ray through the point with the rectangle's plane and
            // returns false when it misses.
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect is null ? 0f : rect.position.z);
            return true;
        }
    }
}
