// Stand-in for DOTween: DOJump, DOScale, DOShakePosition and SetEase, played over game time.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only four eases exist here, and any ease but Linear and OutBack plays as OutQuad; DOTween
    /// offers many more.
    /// </summary>
    public enum Ease { Unset, Linear, OutQuad, OutBack }

    public class Tween
    {
        internal Component target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        // Called when the tween starts (its first frame); gives the setter for an eased time 0..1.
        internal Func<Action<float>> startup;
        Action<float> apply;

        // One frame; false once finished or the target is destroyed.
        internal bool Tick()
        {
            if (target == null) return false;
            if (apply == null) apply = startup();
            elapsed += Time.deltaTime;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            apply(Evaluate(ease, t));
            return t < 1f;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
                default: return -t * (t - 2f);
            }
        }
    }

    public class Tweener : Tween { }
    public sealed class Sequence : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static T Play<T>(T tween, Component target, float duration, Func<Action<float>> startup) where T : Tween
        {
            tween.target = target;
            tween.duration = duration;
            tween.startup = startup;
            UniRx.MainThreadDispatcher.Every(tween.Tick);
            return tween;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Play(new Tweener(), target, duration, () =>
            {
                var start = target.localScale;
                return t => target.localScale = Lerp(start, endValue, t);
            });

        // x and z move linearly; y makes numJumps hops of jumpPower while easing to endValue.y.
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            Play(new Sequence(), target, duration, () =>
            {
                var start = target.position;
                int halves = Mathf.Max(1, numJumps) * 2;
                return t =>
                {
                    float h = t * halves;
                    int k = Mathf.Min((int)h, halves - 1);
                    float f = h - k, hop = Tween.Evaluate(Ease.OutQuad, k % 2 == 0 ? f : 1f - f);
                    var p = Lerp(start, endValue, t);
                    p.y = start.y + jumpPower * hop + Tween.Evaluate(Ease.OutQuad, t) * (endValue.y - start.y);
                    target.position = p;
                };
            });

        // Moves through vibrato * duration random points of fading strength, back to the start at the end.
        public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness) =>
            Play(new Tweener(), target, duration, () =>
            {
                var tr = target.transform;
                var start = tr.localPosition;
                int n = Mathf.Max(2, (int)(vibrato * duration));
                var points = new Vector3[n + 1];
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < n; i++)
                {
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                    // Fading cannot be turned off here, whereas DOTween's DOShakePosition takes a
                    // fadeOut argument, true by default, that can turn it off.
                    float s = strength * (1f - (float)(i - 1) / n), a = angle * Mathf.Deg2Rad;
                    points[i] = new Vector3(Mathf.Cos(a) * s, Mathf.Sin(a) * s, 0f);
                }
                return t =>
                {
                    float h = t * n;
                    int k = Mathf.Min((int)h, n - 1);
                    tr.localPosition = start + Lerp(points[k], points[k + 1], h - k);
                };
            });
    }
}
