// Stand-in for DOTween: scale and fade tweens with easing, delays and callbacks, on scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { OutQuad, OutBack }

    public delegate void TweenCallback();

    /// <summary>
    /// Reads its start value when it starts (after the delay), then eases toward the end value;
    /// a tween whose target is destroyed is dropped.
    /// </summary>
    public class Tween
    {
        internal Object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool started, killed;
        internal TweenCallback onStart, onComplete;
        internal Action begin;
        internal Action<float> apply;

        internal void Advance(float dt)
        {
            elapsed += dt;
            if (!started)
            {
                if (elapsed < delay) return;
                elapsed -= delay;
                started = true;
                begin();
                onStart?.Invoke();
            }
            float p = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            apply(Evaluate(ease, p));
            if (p >= 1) Complete();
        }

        internal void Complete()
        {
            killed = true;
            onComplete?.Invoke();
        }

        static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.OutBack: { const float s = 1.70158f; p -= 1; return p * p * ((s + 1) * p + s) + 1; }
                default: return -p * (p - 2);
            }
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener To<T>(Object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T end, float duration)
        {
            T start = default;
            var t = new Tweener { target = target, duration = duration };
            t.begin = () => start = getter();
            t.apply = p => setter(lerp(start, end, p));
            tweens.Add(t);
            return t;
        }

        /// <summary>
        /// Tweens in this stub advance only when this is called with a time step, whereas DOTween
        /// runs its tweens itself every frame.
        /// </summary>
        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target == null) t.killed = true;
                else t.Advance(dt);
            }
            tweens.RemoveAll(t => t.killed);
        }

        /// <summary>
        /// Only marks the target's tweens killed and never runs OnComplete. DOTween's DOKill can
        /// first complete the tweens when asked, but this stub has no such option.
        /// </summary>
        internal static int Kill(Object target)
        {
            int n = 0;
            foreach (var t in tweens)
                if (!t.killed && ReferenceEquals(t.target, target))
                {
                    n++;
                    t.killed = true;
                }
            return n;
        }

        internal static void Clear() => tweens.Clear();
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOTween.To(target, () => target.localScale, v => target.localScale = v, Vector3.LerpUnclamped, Vector3.one * endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            DOTween.To(target, () => target.localScale.y, v => target.localScale = new Vector3(target.localScale.x, v, target.localScale.z),
                (a, b, p) => a + (b - a) * p, endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(target, () => target.alpha, v => target.alpha = v, (a, b, p) => a + (b - a) * p, endValue, duration);

        /// <summary>Kills the target's tweens; with complete they first jump to their end and call OnComplete.</summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
