// Part of the stand-in for the Unity engine: 2D colliders, LayerMask and Physics2D (point queries, and
// OnTriggerEnter2D when two enabled colliders begin to overlap). No bodies, forces or contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField]
        private int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        // Unity's built-in layers.
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        static Collider2D()
        {
            Physics2D.Init();
        }

        // The shape's box in the object's local space.
        internal virtual Rect LocalRect => new Rect(offset, Vector2.zero);

        public Bounds bounds
        {
            get
            {
                Rect r = LocalRect;
                Bounds b = new Bounds(transform.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(new Vector3(r.xMax, r.yMin, 0f)));
                b.Encapsulate(transform.TransformPoint(new Vector3(r.xMin, r.yMax, 0f)));
                b.Encapsulate(transform.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)));
                return b;
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            Rect r = LocalRect;
            return local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Rect LocalRect => new Rect(offset - size / 2f, size);
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        private static HashSet<(Collider2D, Collider2D)> s_touching = new HashSet<(Collider2D, Collider2D)>(new PairComparer());

        static Physics2D()
        {
            Host.Tick += SendTriggerEnters;
            Host.Resetting += () => s_touching.Clear();
        }

        internal static void Init()
        {
        }

        // Topmost first: higher sorting layer, then higher order of the sprite on the collider's
        // object or its parent, then nearer the camera.
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => ((1 << c.gameObject.layer) & layerMask) != 0 && c.OverlapPoint(point))
                .Select(c => (c, r: SpriteOf(c)))
                .OrderByDescending(x => x.r == null ? -1 : Renderer.SortingLayerRank(x.r.sortingLayerName))
                .ThenByDescending(x => x.r == null ? int.MinValue : x.r.sortingOrder)
                .ThenBy(x => x.c.transform.position.z)
                .Select(x => x.c)
                .ToArray();
        }

        private static SpriteRenderer SpriteOf(Collider2D c)
        {
            SpriteRenderer r = c.GetComponent<SpriteRenderer>();
            if (r == null && c.transform.parent != null)
            {
                r = c.transform.parent.GetComponent<SpriteRenderer>();
            }
            return r;
        }

        /// <summary>
        /// Unlike Unity, no trigger flag or Rigidbody2D is needed. Overlap is judged on
        /// axis-aligned world bounds rather than shapes, and no stay or exit messages are sent.
        /// </summary>
        private static void SendTriggerEnters()
        {
            Collider2D[] all = Object.FindObjectsOfType<Collider2D>();
            Bounds[] bounds = all.Select(c => c.bounds).ToArray();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>(new PairComparer());
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Bounds a = bounds[i];
                    Bounds b = bounds[j];
                    if (all[i].gameObject == all[j].gameObject
                        || a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y)
                    {
                        continue;
                    }
                    touching.Add((all[i], all[j]));
                    if (!s_touching.Contains((all[i], all[j])))
                    {
                        entered.Add((all[i], all[j]));
                    }
                }
            }
            s_touching = touching;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a != null && b != null)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // A pair in either order, by reference.
        private sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y)
            {
                return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2))
                    || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            }

            public int GetHashCode((Collider2D, Collider2D) p)
            {
                return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
            }
        }
    }
}
