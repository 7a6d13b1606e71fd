// Stand-in for DOTween (DG.Tweening): a small working replacement. Tweens run on engine time,
// updated each frame; a tween takes its start value when it starts, on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }

    public class Tween
    {
        internal float duration, elapsed;
        internal bool started, done;
        internal object target;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        internal bool TargetGone => target is UnityEngine.Object obj && obj == null;

        /// <summary>Moves on by deltaTime; true once finished or killed.</summary>
        internal virtual bool Step(float deltaTime)
        {
            if (done || TargetGone)
            {
                return done = true;
            }
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
            elapsed += deltaTime;
            var t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            // Every tween eases out quadratically, so t = 0.5 gives 0.75. DOTween's default ease
            // is also OutQuad, but this stub has no SetEase to change it.
            apply(1 - (1 - t) * (1 - t));
            if (t >= 1)
            {
                Finish();
            }
            return done;
        }

        internal void Finish()
        {
            done = true;
            onComplete?.Invoke();
        }

        /// <summary>Jumps to the end and calls OnComplete.</summary>
        public virtual void Complete()
        {
            if (done)
            {
                return;
            }
            if (TargetGone)
            {
                done = true;
                return;
            }
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
            apply(1);
            Finish();
            DOTween.active.Remove(this);
        }
    }

    public class Tweener : Tween
    {
    }

    public class Sequence : Tween
    {
        private readonly Queue<Tween> items = new Queue<Tween>();

        public Sequence Append(Tween tween)
        {
            DOTween.active.Remove(tween);
            items.Enqueue(tween);
            return this;
        }

        public Sequence Play() => this;

        internal override bool Step(float deltaTime)
        {
            // Time left over when an item ends is dropped, and the next item starts with zero
            // elapsed time. A sequence therefore runs slightly longer than its parts combined,
            // whereas DOTween carries the remainder on.
            while (!done && items.Count > 0 && items.Peek().Step(deltaTime))
            {
                items.Dequeue();
                deltaTime = 0;
            }
            if (!done && items.Count == 0)
            {
                Finish();
            }
            return done;
        }

        public override void Complete()
        {
            if (done)
            {
                return;
            }
            while (items.Count > 0)
            {
                items.Dequeue().Complete();
            }
            Finish();
            DOTween.active.Remove(this);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            active.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in active.ToList())
            {
                if (tween.Step(deltaTime))
                {
                    active.Remove(tween);
                }
            }
        }

        internal static void Clear() => active.Clear();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            var from = 0f;
            return Add(new Tweener
            {
                duration = duration,
                begin = () => from = getter(),
                apply = t => setter(from + (endValue - from) * t)
            });
        }

        public static Sequence Sequence() => Add(new Sequence());

        internal static Tweener Make<V>(object target, float duration, Func<V> start, Action<V, float> apply)
        {
            var from = default(V);
            return Add(new Tweener { target = target, duration = duration, begin = () => from = start(), apply = t => apply(from, t) });
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is, with no OnComplete.</summary>
        public static void Kill(this Tween tween)
        {
            // This Kill takes no complete flag, so OnComplete never runs from it; DOTween's
            // Kill(true) completes the tween first.
            tween.done = true;
            DOTween.active.Remove(tween);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Make(target, duration, () => target.localScale, (from, t) => target.localScale = Vector3.Lerp(from, endValue, t));

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            DOTween.Make(target, duration, () => target.localScale, (from, t) =>
                target.localScale = new Vector3(from.x + (endValue - from.x) * t, from.y, from.z));

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Make(target, duration, () => target.position, (from, t) => target.position = Vector3.Lerp(from, endValue, t));

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.Make(target, duration, () => target.position, (from, t) =>
                target.position = new Vector3(from.x, from.y + (endValue - from.y) * t, from.z));

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Make(target, duration, () => target.rotation, (from, t) =>
                target.rotation = Quaternion.Slerp(from, Quaternion.Euler(endValue), t));

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Make(target, duration, () => target.localRotation, (from, t) =>
                target.localRotation = mode == RotateMode.LocalAxisAdd
                    ? from * Quaternion.Euler(endValue * t)
                    : Quaternion.Slerp(from, Quaternion.Euler(endValue), t));

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            DOTween.Make(target, duration, () => target.anchoredPosition, (from, t) =>
                target.anchoredPosition = new Vector2(from.x + (endValue - from.x) * t, from.y));

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            DOTween.Make(target, duration, () => target.anchoredPosition, (from, t) =>
                target.anchoredPosition = new Vector2(from.x, from.y + (endValue - from.y) * t));

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.Make(target, duration, () => target.color, (from, t) =>
                target.color = new Color(from.r, from.g, from.b, from.a + (endValue - from.a) * t));

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.Make(target, duration, () => target.color, (from, t) =>
                target.color = new Color(from.r, from.g, from.b, from.a + (endValue - from.a) * t));

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.Make(target, duration, () => target.color, (from, t) => target.color = Color.Lerp(from, endValue, t));

        /// <summary>Shakes less and less, and ends where it began.</summary>
        public static Tweener DOShakePosition(this Camera target, float duration, float strength) =>
            DOTween.Make(target, duration, () => target.transform.position, (from, t) =>
                target.transform.position = t >= 1 ? from : from + new Vector3(
                    UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * strength * (1 - t));
    }
}
