// Stand-in for the DOTween tweening library: the shortcut extension methods (DOMove, DOScale, DOFade...) on engine components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly Func<float, float, float, float> F = (a, b, t) => a + (b - a) * t;
        static readonly Func<Vector3, Vector3, float, Vector3> V3 = Vector3.LerpUnclamped;
        static readonly Func<Vector2, Vector2, float, Vector2> V2 = Vector2.LerpUnclamped;
        static readonly Func<Color, Color, float, Color> C = (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        static Tweener Float(object target, Func<float> get, Action<float> set, float end, float d) => DOTween.Make(target, () => get(), v => set(v), end, d, F, (a, b) => a + b);
        static Tweener Vec3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d) => DOTween.Make(target, () => get(), v => set(v), end, d, V3, (a, b) => a + b);
        static Tweener Vec2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float d) => DOTween.Make(target, () => get(), v => set(v), end, d, V2, (a, b) => a + b);
        static Tweener Col(object target, Func<Color> get, Action<Color> set, Color end, float d) => DOTween.Make(target, () => get(), v => set(v), end, d, C);
        static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float end, float d)
            => Float(target, () => get().a, a => { var c = get(); c.a = a; set(c); }, end, d);

        public static int DOKill(this Component target) => DOTween.Kill(target);
        /// <summary>
        /// includeDelay is ignored here, unlike DOTween, which uses it to choose whether the delay
        /// is rewound too.
        /// </summary>
        public static int DORewind(this Component target, bool includeDelay = true) => DOTween.Rewind(target);

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => Vec3(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
            => Float(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
            => Float(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) => Vec3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        /// <summary>
        /// snapping is ignored here, while DOTween rounds the values to integers when it is true.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
            => Float(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => Vec3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
            => Float(t, () => t.localScale.x, x => { var s = t.localScale; s.x = x; t.localScale = s; }, endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
            => Float(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, mode);
        static Tweener Rotate(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration, RotateMode mode)
        {
            var tw = DOTween.Make(t, () => get(), v => set(v), endValue, duration, V3);
            tw.startup = x =>
            {
                Vector3 a = (Vector3)x.from, b = (Vector3)x.end;
                x.end = mode == RotateMode.LocalAxisAdd || x.relative ? a + b : new Vector3(a.x + Delta(a.x, b.x), a.y + Delta(a.y, b.y), a.z + Delta(a.z, b.z));
            };
            return tw;
        }
        static float Delta(float a, float b) => ((b - a) % 360 + 540) % 360 - 180;
        /// <summary>
        /// Unlike DOTween, randomness is ignored and vibrato only seeds the generator. Each render
        /// moves the camera by a fresh random x/y offset of up to strength per axis, shrunk by 1 -
        /// k when fadeOut is set. The final render puts the camera back at its start position.
        /// </summary>
        public static Tweener DOShakePosition(this Camera camera, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            var rng = new System.Random(vibrato);
            Transform t = camera.transform;
            return DOTween.Make(camera, () => t.localPosition, v => t.localPosition = v, Vector3.zero, duration,
                (a, _, k) => k >= 1 ? a : a + new Vector3((float)(rng.NextDouble() * 2 - 1), (float)(rng.NextDouble() * 2 - 1), 0) * strength * (fadeOut ? 1 - k : 1));
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) => Vec2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration)
            => Float(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
            => Float(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue, duration);
        public static Tweener DOPivotX(this RectTransform t, float endValue, float duration)
            => Float(t, () => t.pivot.x, x => t.pivot = new Vector2(x, t.pivot.y), endValue, duration);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => Float(g, () => g.alpha, a => g.alpha = a, endValue, duration);
        public static Tweener DOFade(this AudioSource s, float endValue, float duration) => Float(s, () => s.volume, v => s.volume = v, endValue, duration);
        public static Tweener DOFade(this Image i, float endValue, float duration) => Alpha(i, () => i.color, c => i.color = c, endValue, duration);
        public static Tweener DOFade(this Text i, float endValue, float duration) => Alpha(i, () => i.color, c => i.color = c, endValue, duration);
        public static Tweener DOFade(this SpriteRenderer i, float endValue, float duration) => Alpha(i, () => i.color, c => i.color = c, endValue, duration);
        public static Tweener DOColor(this Image i, Color endValue, float duration) => Col(i, () => i.color, c => i.color = c, endValue, duration);
        public static Tweener DOColor(this Text i, Color endValue, float duration) => Col(i, () => i.color, c => i.color = c, endValue, duration);
        public static Tweener DOColor(this SpriteRenderer i, Color endValue, float duration) => Col(i, () => i.color, c => i.color = c, endValue, duration);
        public static Tweener DOFillAmount(this Image i, float endValue, float duration) => Float(i, () => i.fillAmount, f => i.fillAmount = f, endValue, duration);
        public static Tweener DOTime(this TrailRenderer r, float endValue, float duration) => Float(r, () => r.time, f => r.time = f, endValue, duration);
    }
}
