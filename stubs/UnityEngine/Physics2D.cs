// Stand-in for the Unity engine (host): 2D colliders and the trigger contacts (no physics engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        internal Vector2 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        internal override void Added() { size = ((RectTransform)transform).sizeDelta; }

        public Vector2 size { get; set; }

        internal Vector2 HalfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
            }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        internal override void Added()
        {
            Vector2 d = ((RectTransform)transform).sizeDelta;
            radius = Math.Min(d.x, d.y) / 2f;
        }

        public float radius { get; set; }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }

    // Each frame: every pair of active, enabled colliders whose world bounds overlap is a trigger contact.
    internal static class Triggers
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void ResetState() { touching.Clear(); }

        static bool Live(Collider2D c)
            => !c.destroyed && c.enabledRaw && c.gameObject.activeInHierarchy && !c.gameObject.AssetTree;

        /// <summary>
        /// No isTrigger flag or Rigidbody2D is checked, while Unity reports trigger contacts only
        /// when one collider is a trigger and a Rigidbody2D is involved.
        /// </summary>
        internal static void Contacts()
        {
            var all = new List<Collider2D>();
            foreach (GameObject go in FrameDriver.SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is Collider2D col && (col is BoxCollider2D || col is CircleCollider2D) && Live(col))
                    {
                        all.Add(col);
                    }
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject != b.gameObject && Overlap(a, b))
                    {
                        var pair = a.id < b.id ? (a, b) : (b, a);
                        now.Add(pair);
                    }
                }
            }
            HashSet<(Collider2D, Collider2D)> before = touching;
            touching = now;
            foreach (var pair in now)
            {
                Deliver(pair, before.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var pair in before)
            {
                if (!now.Contains(pair) && !pair.Item1.destroyed && !pair.Item2.destroyed)
                {
                    Deliver(pair, "OnTriggerExit2D");
                }
            }
        }

        static void Deliver((Collider2D, Collider2D) pair, string message)
        {
            Send(pair.Item1, pair.Item2, message);
            Send(pair.Item2, pair.Item1, message);
        }

        static void Send(Collider2D self, Collider2D other, string message)
        {
            foreach (Component c in self.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken)
                {
                    mb.Send(message, other);
                }
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                float r = ca.WorldRadius + cb.WorldRadius;
                return (ca.Center - cb.Center).sqrMagnitude < r * r;
            }
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
            {
                Vector2 d = ba.Center - bb.Center, ha = ba.HalfExtents, hb = bb.HalfExtents;
                // Boxes stay axis-aligned and the transform's rotation is ignored, while Unity's
                // box colliders turn with the transform.
                return Math.Abs(d.x) < ha.x + hb.x && Math.Abs(d.y) < ha.y + hb.y;
            }
            BoxCollider2D box = a as BoxCollider2D ?? (BoxCollider2D)b;
            CircleCollider2D circle = a as CircleCollider2D ?? (CircleCollider2D)b;
            Vector2 bc = box.Center, h = box.HalfExtents, cc = circle.Center;
            Vector2 closest = new Vector2(Mathf.Clamp(cc.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(cc.y, bc.y - h.y, bc.y + h.y));
            float rad = circle.WorldRadius;
            return (cc - closest).sqrMagnitude < rad * rad;
        }
    }
}
