// Stand-in for DOTween (DG.Tweening): linear tweens stepped by the engine's frames. Each one ends on
// its exact end value and then calls OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal static readonly List<Tweener> running = new List<Tweener>();
        private readonly float duration;
        private readonly Action<float> apply;
        private float elapsed;
        private TweenCallback onComplete;

        internal Tweener(float duration, Action<float> apply)
        {
            this.duration = duration;
            this.apply = apply;
            running.Add(this);
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal static void StepAll()
        {
            foreach (Tweener tween in running.ToArray())
            {
                tween.elapsed += Time.deltaTime;
                bool done = tween.elapsed >= tween.duration - 0.0001f;
                tween.apply(done ? 1 : tween.elapsed / tween.duration);
                if (done)
                {
                    running.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Progress is linear in elapsed time here, while DOTween's default ease is OutQuad, so
        /// in-between frames differ from the library; the end value matches.
        /// </summary>
        private static float Lerp(float from, float to, float k) => k >= 1 ? to : from + (to - from) * k;

        public static Tweener DOLocalMoveX(this Transform target, float x, float duration)
        {
            float from = target.localPosition.x;
            return new Tweener(duration, k => target.localPosition = target.localPosition with { x = Lerp(from, x, k) });
        }

        public static Tweener DOLocalMoveY(this Transform target, float y, float duration)
        {
            float from = target.localPosition.y;
            return new Tweener(duration, k => target.localPosition = target.localPosition with { y = Lerp(from, y, k) });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 to, float duration)
        {
            Vector3 from = target.localPosition;
            return new Tweener(duration, k => target.localPosition = new Vector3(Lerp(from.x, to.x, k), Lerp(from.y, to.y, k), Lerp(from.z, to.z, k)));
        }

        public static Tweener DOScale(this Transform target, float to, float duration)
        {
            Vector3 from = target.localScale;
            return new Tweener(duration, k => target.localScale = new Vector3(Lerp(from.x, to, k), Lerp(from.y, to, k), Lerp(from.z, to, k)));
        }

        public static Tweener DOColor(this Camera target, Color to, float duration)
        {
            Color from = target.backgroundColor;
            return new Tweener(duration, k => target.backgroundColor = new Color(Lerp(from.r, to.r, k), Lerp(from.g, to.g, k), Lerp(from.b, to.b, k), Lerp(from.a, to.a, k)));
        }

        public static Tweener DOFade(this Image target, float to, float duration)
        {
            float from = target.color.a;
            return new Tweener(duration, k => target.color = target.color with { a = Lerp(from, to, k) });
        }
    }
}
