// Working replacement for the DOTween tween library: settings, control and the shortcut methods the game calls.
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Limited to Tweener, so a Sequence cannot be given an ease here, whereas DOTween's
        /// SetEase accepts any Tween, sequences included.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener
        {
            t.m_ease = ease;
            return t;
        }

        // loops -1 = infinite.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.m_loops = loops;
            t.m_loopType = loopType;
            return t;
        }

        // Start values are read when the delay is over.
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return s.Add(s.m_duration, t, null);
        }

        // At the position of the last Append, Insert, interval or callback.
        public static Sequence Join(this Sequence s, Tween t)
        {
            return s.Add(s.m_lastInsert, t, null);
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            return s.Add(s.m_duration, null, callback);
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            return s.Add(atPosition, null, callback);
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.m_lastInsert = s.m_duration;
            s.m_duration += interval;
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            return s.Prepend(interval);
        }
    }

    public static class TweenExtensions
    {
        // Tweens play from their creation; Play only hands the tween back.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        // complete sends the tween to its end first (not with infinite loops, as in DOTween);
        // a sequence then skips its inner callbacks.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.m_active)
            {
                return;
            }
            if (complete && t.m_loops >= 0)
            {
                t.Goto(t.FullDuration, false);
            }
            t.m_active = false;
        }
    }

    public static class ShortcutExtensions
    {
        // snapping: the callers pass false; values are not rounded.
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.position, v => target.position = v, endValue, -1);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration)
        {
            return Vector(target, duration, () => target.position, v => target.position = v, new Vector3(endValue, 0, 0), 0);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration)
        {
            return Vector(target, duration, () => target.position, v => target.position = v, new Vector3(0, endValue, 0), 1);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, -1);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Vector(target, duration, () => target.localPosition, v => target.localPosition = v, new Vector3(0, endValue, 0), 1);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue, -1);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return Vector(target, duration, () => target.localScale, v => target.localScale = v, new Vector3(endValue, 0, 0), 0);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Vector(target, duration, () => target.localScale, v => target.localScale = v, new Vector3(0, endValue, 0), 1);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, duration, () => target.rotation, q => target.rotation = q, endValue, mode);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, duration, () => target.localRotation, q => target.localRotation = q, endValue, mode);
        }

        // DOTween returns a Sequence here; one Tweener gives the same path (see Jump).
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return Jump(target, duration, () => target.position, v => target.position = v, endValue, jumpPower, numJumps);
        }

        /// <summary>
        /// snapping is ignored and values are not rounded, whereas in DOTween true snaps them to
        /// whole numbers.
        /// </summary>
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps);
        }

        // DOTween's shake: vibrato * duration hops between random points in the XY plane around the start,
        // each hop eased OutQuad; with fadeOut the hops shrink and lengthen. It ends at the start.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping = false, bool fadeOut = true)
        {
            // snapping is ignored here too; in DOTween true would round the shaken position to
            // whole numbers.
            int count = Math.Max((int)(vibrato * duration), 2);
            float[] times = new float[count];
            Vector3[] points = new Vector3[count];
            float sum = 0;
            float angle = UnityEngine.Random.Range(0f, 360f);
            float magnitude = strength;
            for (int i = 0; i < count; i++)
            {
                times[i] = fadeOut ? (i + 1f) / count : 1f / count;
                sum += times[i];
                if (i == count - 1)
                {
                    break;
                }
                if (i > 0)
                {
                    angle = angle - 180 + UnityEngine.Random.Range(-randomness, randomness);
                }
                points[i] = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0) * magnitude;
                if (fadeOut)
                {
                    magnitude -= strength / count;
                }
            }
            Tweener tween = new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return k =>
                {
                    float time = k * sum;
                    int i = 0;
                    while (i < count - 1 && time > times[i])
                    {
                        time -= times[i++];
                    }
                    Vector3 a = i > 0 ? points[i - 1] : Vector3.zero;
                    target.position = from + Vector3.LerpUnclamped(a, points[i], Tweener.Evaluate(Ease.OutQuad, Math.Min(time / times[i], 1)));
                };
            });
            tween.m_ease = Ease.Linear;
            return tween;
        }

        public static TweenerCore<float, float, FloatOptions> DOIntensity(this Light target, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(target, duration, () =>
            {
                float from = target.intensity;
                return k => target.intensity = from + (endValue - from) * k;
            });
        }

        // Kills the tweens whose target is this component (the Transform, SpriteRenderer or Light).
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // axis -1 tweens the whole vector, 0 or 1 only that component (the others keep their live value).
        private static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, int axis)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration, () =>
            {
                Vector3 from = get();
                return k =>
                {
                    Vector3 v = Vector3.LerpUnclamped(from, endValue, k);
                    if (axis >= 0)
                    {
                        float value = v[axis];
                        v = get();
                        v[axis] = value;
                    }
                    set(v);
                };
            });
        }

        // From the current Euler angles. Fast: end angles over 360 wrap and each axis turns the shorter way;
        // FastBeyond360: the plain difference, so -360 is a full turn.
        private static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(Transform target, float duration, Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue, RotateMode mode)
        {
            return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, duration, () =>
            {
                Vector3 from = get().eulerAngles;
                Vector3 change = endValue - from;
                for (int i = 0; i < 3 && mode == RotateMode.Fast; i++)
                {
                    float c = (endValue[i] > 360 ? endValue[i] % 360 : endValue[i]) - from[i];
                    change[i] = Math.Abs(c) > 180 ? (c > 0 ? c - 360 : c + 360) : c;
                }
                return k => set(Quaternion.Euler(from + change * k));
            });
        }

        // DOTween's jump is a Sequence eased OutQuad holding linear x and z tweens and a y tween that rises
        // jumpPower and falls back numJumps times (OutQuad each way), plus the y change eased OutQuad.
        // Here k is that sequence's eased progress.
        private static Tweener Jump(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float jumpPower, int numJumps)
        {
            int hops = Math.Max(numJumps, 1) * 2;
            return new Tweener(target, duration, () =>
            {
                Vector3 from = get();
                return k =>
                {
                    int hop = Math.Min((int)(k * hops), hops - 1);
                    float u = k * hops - hop;
                    Vector3 v = Vector3.LerpUnclamped(from, endValue, k);
                    v.y = from.y + jumpPower * Tweener.Evaluate(Ease.OutQuad, hop % 2 == 0 ? u : 1 - u)
                        + (endValue.y - from.y) * Tweener.Evaluate(Ease.OutQuad, k);
                    set(v);
                };
            });
        }
    }

    public static class ShortcutExtensions43
    {
        // Tweens the alpha only; the colour keeps its live r, g, b.
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(target, duration, () =>
            {
                float from = target.color.a;
                return k =>
                {
                    Color c = target.color;
                    c.a = from + (endValue - from) * k;
                    target.color = c;
                };
            });
        }
    }
}
