// Stand-in for DOTween's shortcut and settings extensions (ShortcutExtensions, ShortcutExtensions46, TweenSettingsExtensions, TweenExtensions): only the members the game calls.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Vector3 LerpV3(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
        internal static float LerpF(float a, float b, float t) { return a + (b - a) * t; }
        internal static Color LerpC(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }

        /// <summary>
        /// The snapping argument is ignored in this stub, so the position passes through fractional
        /// values; in DOTween, true rounds every tweened value to a whole number.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, LerpV3);
        }

        /// <summary>
        /// As in DOMove, snapping is ignored here, while DOTween rounds the local position to whole
        /// numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, LerpV3);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, LerpV3);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Blendable: adds only the change of each frame, so other tweens on the same position still apply.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 applied = Vector3.zero;
            // Snapping is ignored here too; DOTween rounds the values to whole numbers when it is
            // true.
            return new TweenerCore<Vector3>(target, () => Vector3.zero, v =>
            {
                target.localPosition += v - applied;
                applied = v;
            }, byValue, duration, LerpV3);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, ShortcutExtensions.LerpF);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return new TweenerCore<Color>(target, () => target.color, c => target.color = c, endValue, duration, ShortcutExtensions.LerpC);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && !t.isKilled) t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.isKilled && !t.started) t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.isKilled && !t.started)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null && !t.isKilled) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && !t.isKilled) t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && !t.isKilled) t.onUpdate = action;
            return t;
        }

        public static Tweener From(this Tweener t)
        {
            if (t != null && !t.isKilled && !t.started) t.MakeFrom();
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && !t.isKilled && !t.isComplete) t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && !t.isKilled) t.isPlaying = false;
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            if (t != null && !t.isKilled && !t.isComplete) t.isPlaying = true;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t == null || t.isKilled) return;
            if (changeDelayTo >= 0f) t.delay = changeDelayTo;
            t.Restart(includeDelay);
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t != null) t.Rewind(includeDelay);
        }
    }
}
