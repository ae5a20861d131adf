// Stand-in for DOTween (tweening): the DO... shortcuts on Transform, RectTransform, Camera and UI components, and DOKill/DOComplete by target.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static TweenerCore<float> F(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration, bool snapping = false) =>
            new TweenerCore<float>(target, get, set, end, duration, ValuePlugins.Float) { snapping = snapping };

        static TweenerCore<Vector3> V3(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration, bool snapping = false) =>
            new TweenerCore<Vector3>(target, get, set, end, duration, ValuePlugins.V3) { snapping = snapping };

        // Euler angles of the end rotation, taken per axis the short way round from the start (DOTween's RotateMode.Fast).
        static Vector3 Shortest(Vector3 from, Vector3 to)
        {
            float Axis(float a, float b) { float d = ((b - a) % 360 + 540) % 360 - 180; return a + d; }
            return new Vector3(Axis(from.x, to.x), Axis(from.y, to.y), Axis(from.z, to.z));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            V3(t, () => t.position, v => t.position = v, endValue, duration, snapping);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration, snapping);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration, snapping);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, snapping);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Scales out by punch and back to where it was.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var start = t.localScale;
            float k = 0;
            // The vibrato and elasticity arguments are ignored: the scale rises once along a sine
            // and returns, whereas DOTween's punch oscillates vibrato times, with elasticity
            // setting how far it swings back past the start.
            return F(t, () => k, x => { k = x; t.localScale = start + punch * Mathf.Sin(Mathf.PI * x); }, 1f, duration);
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            F(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            var tw = V3(t, () => t.eulerAngles, v => t.rotation = Quaternion.Euler(v), endValue, duration);
            tw.resolveEnd = Shortest;
            return tw;
        }

        // The look rotation is computed from the position the transform has when the tween starts.
        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration)
        {
            var tw = V3(t, () => t.eulerAngles, v => t.rotation = Quaternion.Euler(v), towards, duration);
            tw.resolveEnd = (start, to) =>
            {
                var dir = to - t.position;
                return dir.sqrMagnitude < 1e-10f ? start : Shortest(start, Quaternion.LookRotation(dir).eulerAngles);
            };
            return tw;
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.anchoredPosition.y, y => { var p = t.anchoredPosition; p.y = y; t.anchoredPosition = p; }, endValue, duration, snapping);

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            new TweenerCore<Vector2>(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration, ValuePlugins.V2) { snapping = snapping };

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            new TweenerCore<Color>(g, () => g.color, c => g.color = c, endValue, duration, ValuePlugins.Col);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            F(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration);

        public static Tweener DOValue(this Slider s, float endValue, float duration, bool snapping = false) =>
            F(s, () => s.value, v => s.value = v, endValue, duration, snapping);

        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration) =>
            F(c, () => c.orthographicSize, v => c.orthographicSize = v, endValue, duration);

        public static Tweener DOShakePosition(this Camera c, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            new ShakeTweener(c, () => c.transform.localPosition, v => c.transform.localPosition = v, duration,
                new Vector3(strength, strength, strength), vibrato, randomness, fadeOut, true);

        public static Tweener DOShakePosition(this Camera c, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            new ShakeTweener(c, () => c.transform.localPosition, v => c.transform.localPosition = v, duration,
                strength, vibrato, randomness, fadeOut, false);

        public static int DOKill(this Component target, bool complete = false) => DOTween.KillTarget(target, complete);

        /// <summary>
        /// The withCallbacks argument is ignored here; in DOTween, true makes completing a sequence
        /// fire its internal callbacks.
        /// </summary>
        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.CompleteTarget(target);
    }
}
