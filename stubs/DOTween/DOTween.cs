// Replacement for DOTween (DG.Tweening): the tweens that the game calls move their values over the frames
// that the host runs, with SetEase, SetDelay and OnComplete, sequences of appended tweens, and Kill by target.
// A tween whose target has been destroyed is dropped, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad, InOutQuad, InExpo, OutExpo
    }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action onComplete;
        internal Action startup;
        internal Action<float> apply;
        bool started;

        // Moves the tween on by dt; true once it has completed.
        internal virtual bool advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                startup?.Invoke();
            }
            float t = duration <= 0f ? 1f : Mathf.Clamp((elapsed - delay) / duration, 0f, 1f);
            apply(evaluate(ease, t));
            return t >= 1f;
        }

        static float evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutQuad: return t < .5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
                default: return t * (2f - t);
            }
        }

        internal bool targetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }
    }

    public class Tweener : Tween
    {
    }

    public class Sequence : Tween
    {
        readonly List<Tween> queue = new List<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.active.Remove(t);
            queue.Add(t);
            return this;
        }

        /// <summary>
        /// A sequence here ignores its own SetDelay and SetEase and gives each frame's time only to
        /// its first tween, so time left over when one tween ends is not carried into the next.
        /// DOTween honours a sequence's delay and ease and plays its tweens on one exact timeline.
        /// </summary>
        internal override bool advance(float dt)
        {
            while (queue.Count > 0 && queue[0].targetGone)
            {
                queue.RemoveAt(0);
            }
            if (queue.Count > 0 && queue[0].advance(dt))
            {
                Tween done = queue[0];
                queue.RemoveAt(0);
                Host.guard(done.onComplete);
            }
            return queue.Count == 0;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Host.onFrame += update;
            Host.onReset += active.Clear;
        }

        static void update()
        {
            foreach (Tween t in active.ToArray())
            {
                if (!active.Contains(t))
                {
                    continue;
                }
                if (t.targetGone)
                {
                    active.Remove(t);
                }
                else if (t.advance(Time.deltaTime))
                {
                    active.Remove(t);
                    Host.guard(t.onComplete);
                }
            }
        }

        internal static T add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        public static Sequence Sequence()
        {
            return add(new Sequence());
        }

        /// <summary>
        /// The complete flag is ignored here: killed tweens stop where they are and their
        /// OnComplete never runs. In DOTween, complete true first sends them to their end values
        /// and fires OnComplete.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return active.RemoveAll(t => t.target == targetOrId);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        // A tween of a value from where it is when the tween starts to where it ends.
        static Tweener to<V>(object target, Func<V> get, Action<V> set, V end, Func<V, V, float, V> between, float duration)
        {
            Tweener t = new Tweener { target = target, duration = duration };
            V from = default(V);
            t.startup = () => from = get();
            t.apply = e => set(between(from, end, e));
            return DOTween.add(t);
        }

        static Tweener move(Transform target, Vector3 end, bool x, bool y, bool z, float duration)
        {
            return to(target, () => target.localPosition, v => target.localPosition = v, end, (a, b, e) =>
                new Vector3(x ? lerp(a.x, b.x, e) : target.localPosition.x, y ? lerp(a.y, b.y, e) : target.localPosition.y, z ? lerp(a.z, b.z, e) : target.localPosition.z), duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return to(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, Vector3.LerpUnclamped, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return to(target, () => target.localScale.x, v => target.localScale = new Vector3(v, target.localScale.y, target.localScale.z), endValue, lerp, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return move(target, endValue, true, true, true, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return move(target, new Vector3(endValue, 0f, 0f), true, false, false, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return move(target, new Vector3(0f, endValue, 0f), false, true, false, duration);
        }

        // Adds its move on top of whatever else moves the target at the same time.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 applied = Vector3.zero;
            return to(target, () => Vector3.zero, v =>
            {
                target.localPosition += v - applied;
                applied = v;
            }, byValue, Vector3.LerpUnclamped, duration);
        }

        // Turns the shortest way to the world z angle given.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // Only the z of endValue is used, and the local x and y angles are set to 0. DOTween
            // turns about all three axes.
            float parentAngle = target.parent != null ? target.parent.worldAngle() : 0f;
            return to(target, () => target.localEulerAngles.z, v => target.localEulerAngles = new Vector3(0f, 0f, v), endValue.z - parentAngle,
                (a, b, e) => a + Mathf.DeltaAngle(a, b) * e, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return to(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, Vector2.LerpUnclamped, duration);
        }

        static float lerp(float a, float b, float e)
        {
            return a + (b - a) * e;
        }

        static Tweener colour(object target, Func<Color> get, Action<Color> set, Color endValue, float duration)
        {
            return to(target, get, set, endValue, Color.LerpUnclamped, duration);
        }

        // Moves only the alpha of a colour.
        static Tweener fade(object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return to(target, () => get().a, a =>
            {
                Color c = get();
                set(new Color(c.r, c.g, c.b, a));
            }, endValue, lerp, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return colour(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOGradientColor(this Image target, Gradient gradient, float duration)
        {
            return to(target, () => 0f, v => target.color = gradient.Evaluate(v), 1f, (a, b, e) => e, duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return colour(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return colour(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static int DOKill(this UnityEngine.Object target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
