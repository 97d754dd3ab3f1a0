// Stand-in for DOTween (DG.Tweening): the tweens the game starts on transforms and images. A tween
// moves its value linearly as Host.Step runs frames (ease kept, not applied), loops (Yoyo goes back
// and forth, -1 forever) and calls OnComplete after its last loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear }
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal Func<Action<float>> start;
        internal Action<float> apply;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.Unset;
        internal TweenCallback onComplete;
        internal bool killed;

        /// <summary>
        /// The ease is stored but motion stays linear here. DOTween applies the ease, and a tween
        /// left without SetEase follows DOTween's default OutQuad curve.
        /// </summary>
        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween SetLoops(int count, LoopType type) { loops = count; loopType = type; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
    }

    internal static class TweenRunner
    {
        static readonly List<Tween> running = new List<Tween>();
        internal static void Clear() => running.Clear();
        internal static void Kill(UnityEngine.Object target)
        {
            foreach (var t in running.Where(t => t.target == (object)target)) t.killed = true;
            running.RemoveAll(t => t.killed);
        }

        internal static Tween Start(UnityEngine.Object target, float duration, Func<Action<float>> start)
        {
            var t = new Tween { target = target, duration = duration, start = start };
            running.Add(t);
            return t;
        }

        internal static void Step(float dt)
        {
            foreach (var t in running.ToList())
            {
                if (t.killed) continue;
                if (!t.target) { t.killed = true; continue; }
                if (t.apply == null) t.apply = t.start();
                t.elapsed += dt;
                int loop = t.duration <= 0 ? int.MaxValue : (int)(t.elapsed / t.duration);
                bool finished = t.loops >= 0 && loop >= Math.Max(t.loops, 1);
                if (finished) loop = Math.Max(t.loops, 1) - 1;
                float p = finished ? 1 : (t.elapsed - loop * t.duration) / t.duration;
                t.apply(t.loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : p);
                if (finished)
                {
                    t.killed = true;
                    t.onComplete?.Invoke();
                }
            }
            running.RemoveAll(t => t.killed);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform t, Vector3 to, float duration) =>
            TweenRunner.Start(t, duration, () => { var from = t.localScale; return p => t.localScale = Vector3.Lerp(from, to, p); });

        /// <summary>
        /// Euler angles are blended component by component, so a turn from 350 to 10 degrees passes
        /// through 180 the long way. DOTween's default rotate mode takes the shortest path.
        /// </summary>
        public static Tween DORotate(this Transform t, Vector3 to, float duration) =>
            TweenRunner.Start(t, duration, () => { var from = t.eulerAngles; return p => t.eulerAngles = Vector3.Lerp(from, to, p); });

        public static Tween DOLocalMove(this Transform t, Vector3 to, float duration) =>
            TweenRunner.Start(t, duration, () => { var from = t.localPosition; return p => t.localPosition = Vector3.Lerp(from, to, p); });

        public static Tween DOColor(this Image image, Color to, float duration) =>
            TweenRunner.Start(image, duration, () => { var from = image.color; return p => image.color = Color.Lerp(from, to, p); });

        public static Tween DOFade(this Image image, float to, float duration) =>
            TweenRunner.Start(image, duration, () =>
            {
                float from = image.color.a;
                return p => { var c = image.color; c.a = from + (to - from) * p; image.color = c; };
            });

        public static void DOKill(this Component target) => TweenRunner.Kill(target);
    }
}
