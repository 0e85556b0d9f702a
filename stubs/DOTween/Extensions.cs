// Stand-in for DOTween (DG.Tweening): the chained settings (Append, Join, SetEase, OnComplete...),
// Complete, and the shortcut tweens on Unity components (ShortcutExtensions) and uGUI
// (ShortcutExtensions46). A shortcut tween's target is the component it was made on.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Plays the tween after everything already in the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t) => s.Add(false, t, null, 0f);

        /// <summary>Plays the tween alongside the item appended last.</summary>
        public static Sequence Join(this Sequence s, Tween t) => s.Add(true, t, null, 0f);

        public static Sequence AppendInterval(this Sequence s, float interval) => s.Add(false, null, null, interval);

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(false, null, callback, 0f);

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>With true the tween plays on unscaled time, so it runs while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Jumps to the end values; with callbacks, runs those on the way and OnComplete.</summary>
        public static void Complete(this Tween t, bool withCallbacks = false) => t.End(withCallbacks);
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration) =>
            Position(target, endValue, duration, AxisConstraint.None);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration) =>
            Position(target, new Vector3(endValue, 0, 0), duration, AxisConstraint.X);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration) =>
            Position(target, new Vector3(0, endValue, 0), duration, AxisConstraint.Y);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            On(target, Vector3Plugin.instance, () => target.localScale, x => target.localScale = x, Vector3.one * endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            On(target, ColorPlugin.instance, () => target.color, x => target.color = x, endValue, duration);

        /// <summary>
        /// This stub passes the end volume through as given, unlike DOTween, which clamps it to 0–1
        /// first: a call with 1.5 tweens towards 1.5 here but towards 1 in DOTween.
        /// </summary>
        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration) =>
            On(target, FloatPlugin.instance, () => target.volume, x => target.volume = x, endValue, duration);

        /// <summary>Completes the component's tweens; returns how many.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);

        /// <summary>Stops the component's tweens where they are, or completes them first (with callbacks); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        internal static TweenerCore<T1, T2, TPlugOptions> On<T1, T2, TPlugOptions>(Component target, ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
            where TPlugOptions : struct, IPlugOptions =>
            DOTween.To(plugin, getter, setter, endValue, duration).SetTarget(target);

        private static TweenerCore<Vector3, Vector3, VectorOptions> Position(Transform target, Vector3 endValue, float duration, AxisConstraint axis)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = On(target, Vector3Plugin.instance, () => target.position, x => target.position = x, endValue, duration);
            t.plugOptions.axis = axis;
            return t;
        }
    }

    public static class ShortcutExtensions46
    {
        /// <summary>Fades the alpha only (also Image.DOFade).</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = ShortcutExtensions.On(target, ColorPlugin.instance, () => target.color, x => target.color = x, new Color(0, 0, 0, endValue), duration);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration) =>
            ShortcutExtensions.On(target, FloatPlugin.instance, () => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            AnchorPos(target, endValue, duration, AxisConstraint.None);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            AnchorPos(target, new Vector2(endValue, 0), duration, AxisConstraint.X);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            AnchorPos(target, new Vector2(0, endValue), duration, AxisConstraint.Y);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            ShortcutExtensions.On(target, Vector2Plugin.instance, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration);

        private static TweenerCore<Vector2, Vector2, VectorOptions> AnchorPos(RectTransform target, Vector2 endValue, float duration, AxisConstraint axis)
        {
            TweenerCore<Vector2, Vector2, VectorOptions> t = ShortcutExtensions.On(target, Vector2Plugin.instance, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration);
            t.plugOptions.axis = axis;
            return t;
        }
    }
}
