// Working replacement for the DOTween tween library: tween types, eases, sequences and the update loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear, InSine, InOutSine, InQuad, OutQuad, InCubic, InQuart, InOutQuart, InQuint, InOutCirc, InBack, OutBack, InOutBack
    }

    public enum LoopType
    {
        Restart, Yoyo
    }

    public enum RotateMode
    {
        Fast, FastBeyond360
    }

    // Tweens and sequences: time, loops and completion. Standalone tweens are advanced by DOTween's
    // frame hook; tweens put in a Sequence are advanced by it instead.
    public abstract class Tween
    {
        internal UnityEngine.Object m_target;
        internal float m_duration;
        internal float m_delay;
        private float m_elapsedDelay;
        internal int m_loops = 1;
        internal LoopType m_loopType;
        internal TweenCallback m_onComplete;
        internal bool m_active = true;
        internal bool m_sequenced;
        internal bool m_complete;
        internal float m_position;

        internal Tween()
        {
            DOTween.Add(this);
        }

        internal float FullDuration => m_duration * m_loops;

        // True when the tween had a target and the target was destroyed.
        internal bool TargetGone => !ReferenceEquals(m_target, null) && m_target == null;

        // Moves to pos (time without delays, over all loops) and renders it. False when the target is gone.
        internal bool Goto(float pos, bool callbacks = true)
        {
            bool done = m_loops >= 0 && pos >= FullDuration;
            int loop = 0;
            float time = 0;
            if (done)
            {
                pos = FullDuration;
                loop = Math.Max(m_loops - 1, 0);
                time = m_duration;
            }
            else if (m_duration > 0)
            {
                loop = (int)(pos / m_duration);
                time = pos - loop * m_duration;
            }
            m_position = pos;
            if (!Render(loop, time, callbacks))
            {
                return false;
            }
            bool wasComplete = m_complete;
            m_complete = done;
            if (done && !wasComplete && m_active && m_onComplete != null)
            {
                m_onComplete();
            }
            return true;
        }

        internal abstract bool Render(int loop, float time, bool callbacks);

        // One frame of a standalone tween: the delay runs first (once, not per loop). The tween is
        // killed when complete (autoKill) or when its target is gone.
        internal void Update(float deltaTime)
        {
            if (m_elapsedDelay < m_delay)
            {
                m_elapsedDelay += deltaTime;
                if (m_elapsedDelay < m_delay)
                {
                    return;
                }
                deltaTime = m_elapsedDelay - m_delay;
            }
            if (!Goto(m_position + deltaTime) || m_complete)
            {
                m_active = false;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Ease m_ease = Ease.OutQuad;
        // Called at the first update: reads the start value and gives the setter of the eased progress.
        private readonly Func<Action<float>> m_startup;
        private Action<float> m_apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            m_target = target;
            m_duration = duration;
            m_startup = startup;
        }

        internal override bool Render(int loop, float time, bool callbacks)
        {
            if (TargetGone)
            {
                return false;
            }
            if (m_apply == null)
            {
                m_apply = m_startup();
            }
            float k = m_duration > 0 ? time / m_duration : 1;
            if (m_loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                k = 1 - k;
            }
            m_apply(Evaluate(m_ease, k));
            return true;
        }

        // Robert Penner's easing equations as DOTween evaluates them, t from 0 to 1.
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            const float s2 = s * 1.525f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InCubic: return t * t * t;
                case Ease.InQuart: return t * t * t * t;
                case Ease.InOutQuart:
                    t *= 2;
                    if (t < 1) return 0.5f * t * t * t * t;
                    t -= 2;
                    return -0.5f * (t * t * t * t - 2);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.InOutCirc:
                    t *= 2;
                    if (t < 1) return -0.5f * (Mathf.Sqrt(1 - t * t) - 1);
                    t -= 2;
                    return 0.5f * (Mathf.Sqrt(1 - t * t) + 1);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                default:
                    t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((s2 + 1) * t - s2));
                    t -= 2;
                    return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
            }
        }
    }

    // A timeline of tweens and callbacks. Loops restart (the only loop type the game gives sequences):
    // the nested tweens are rewound to their start values, then play again.
    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float pos;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> m_items = new List<Item>();
        internal float m_lastInsert;
        private int m_loop;
        private float m_time = -1;

        internal Sequence Add(float pos, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                // as in DOTween, a nested tween's delay moves it along the timeline
                pos += tween.m_delay;
                tween.m_delay = 0;
                tween.m_sequenced = true;
            }
            m_duration = Math.Max(m_duration, tween != null ? pos + tween.FullDuration : pos);
            m_lastInsert = pos;
            m_items.Add(new Item { pos = pos, tween = tween, callback = callback });
            return this;
        }

        internal Sequence Prepend(float interval)
        {
            foreach (Item item in m_items)
            {
                item.pos += interval;
            }
            m_duration += interval;
            m_lastInsert = 0;
            return this;
        }

        internal override bool Render(int loop, float time, bool callbacks)
        {
            if (loop != m_loop)
            {
                RenderRange(m_time, m_duration, callbacks);
                for (int i = m_items.Count - 1; i >= 0; i--)
                {
                    m_items[i].tween?.Goto(0, false);
                }
                m_loop = loop;
                m_time = -1;
            }
            RenderRange(m_time, time, callbacks);
            m_time = time;
            return true;
        }

        // Renders the items met in (from, to]; a nested tween whose target is gone is dropped quietly.
        private void RenderRange(float from, float to, bool callbacks)
        {
            for (int i = 0; i < m_items.Count && m_active; i++)
            {
                Item item = m_items[i];
                if (item.pos > to)
                {
                    continue;
                }
                if (item.tween == null)
                {
                    if (callbacks && item.pos > from)
                    {
                        item.callback();
                    }
                }
                else if (item.pos + item.tween.FullDuration > from && !item.tween.Goto(to - item.pos, callbacks))
                {
                    m_items.RemoveAt(i--);
                }
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> s_tweens = new List<Tween>();

        static DOTween()
        {
            Host.Tick += Update;
            Host.Resetting += Clear;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween tween)
        {
            s_tweens.Add(tween);
        }

        // Kills the standalone tweens of a target; complete sends them to their end first.
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in s_tweens.ToArray())
            {
                if (tween.m_active && !tween.m_sequenced && ReferenceEquals(tween.m_target, target))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        private static void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween tween in s_tweens.ToArray())
            {
                if (tween.m_active && !tween.m_sequenced)
                {
                    tween.Update(deltaTime);
                }
            }
            s_tweens.RemoveAll(t => !t.m_active || t.m_sequenced);
        }

        private static void Clear()
        {
            foreach (Tween tween in s_tweens)
            {
                tween.m_active = false;
            }
            s_tweens.Clear();
        }
    }
}

namespace DG.Tweening.Core
{
    // A tweener typed by its value, end value and options, as DOTween's shortcuts return it.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore(UnityEngine.Object target, float duration, Func<Action<float>> startup)
            : base(target, duration, startup)
        {
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Type arguments of TweenerCore only: the game sets no plugin options.
    public struct VectorOptions { }
    public struct FloatOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
}
