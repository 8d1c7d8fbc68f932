// Part of the stand-in for the Unity engine: the renderer side as data holders (renderers, sprites,
// textures, materials, lights, particle systems, screen, curves). Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
        }
    }

    public class Renderer : Component
    {
        // Sorting layers rank in the order their names are first set on a renderer, "Default" first.
        private static readonly List<string> s_sortingLayers = new List<string> { "Default" };

        public int sortingOrder;
        [SerializeField]
        private string m_SortingLayerName = "Default";

        static Renderer()
        {
            Host.Resetting += () => s_sortingLayers.RemoveRange(1, s_sortingLayers.Count - 1);
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set
            {
                m_SortingLayerName = value;
                SortingLayerRank(value);
            }
        }

        internal static int SortingLayerRank(string layer)
        {
            if (!s_sortingLayers.Contains(layer))
            {
                s_sortingLayers.Add(layer);
            }
            return s_sortingLayers.IndexOf(layer);
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // The world box around the corners of a local rectangle.
        internal Bounds WorldBounds(Vector2 min, Vector2 max)
        {
            Vector3 a = transform.TransformPoint(new Vector3(min.x, min.y, 0f));
            Bounds b = new Bounds(a, Vector3.zero);
            b.Encapsulate(transform.TransformPoint(new Vector3(max.x, min.y, 0f)));
            b.Encapsulate(transform.TransformPoint(new Vector3(min.x, max.y, 0f)));
            b.Encapsulate(transform.TransformPoint(new Vector3(max.x, max.y, 0f)));
            return b;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }
                Bounds local = sprite.bounds;
                return WorldBounds(local.min, local.max);
            }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_texture;
        private Rect m_rect;
        private Vector2 m_pivot;
        private float m_pixelsPerUnit;

        // A placeholder loaded by Resources: 100x100 px at 100 px per unit, pivot in the centre.
        public Sprite()
        {
            m_texture = new Texture2D(100, 100);
            m_rect = new Rect(0f, 0f, 100f, 100f);
            m_pivot = new Vector2(50f, 50f);
            m_pixelsPerUnit = 100f;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite();
            s.m_texture = texture;
            s.m_rect = rect;
            s.m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.m_pixelsPerUnit = pixelsPerUnit;
            return s;
        }

        public Texture2D texture => m_texture;
        public Rect rect => m_rect;
        public float pixelsPerUnit => m_pixelsPerUnit;

        public Bounds bounds => new Bounds((m_rect.size / 2f - m_pivot) / m_pixelsPerUnit, m_rect.size / m_pixelsPerUnit);
    }

    public class Texture : Object
    {
        // A placeholder loaded by Resources is 100x100.
        public Texture()
        {
            width = 100;
            height = 100;
        }

        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        static RenderTexture()
        {
            Host.Resetting += () => active = null;
        }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Material : Object
    {
        public Texture mainTexture;
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1f;
    }

    // Plays from Play until Stop or, unless it loops, until duration and particle lifetime have passed.
    public sealed class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        public float startLifetime = 5f;
        public bool enableEmission { get; set; } = true;

        private bool m_playing;
        private float m_startTime;

        public bool isPlaying => m_playing && (loop || Time.time - m_startTime < duration + startLifetime);
        public bool isStopped => !isPlaying;

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps.isPlaying)
                {
                    ps.m_playing = true;
                    ps.m_startTime = Time.time;
                }
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_playing = false;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
    }

    // Hermite segments between keys, clamped outside them.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1];
                Keyframe b = keys[i];
                if (time <= b.time)
                {
                    float dt = b.time - a.time;
                    float t = (time - a.time) / dt;
                    float t2 = t * t;
                    float t3 = t2 * t;
                    return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                        + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
