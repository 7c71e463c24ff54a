// Stand-in for the DOTween tweening library: tweens, sequences and the manager, ticked by Engine.LateTick (easing is linear).
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, LocalAxisAdd }
    public enum Ease { Linear, InSine, InOutSine, InQuad, OutQuad, OutCubic, InQuint, InCirc, OutCirc, OutBack, InOutBack, Flash }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal int loops = 1, lastLoop;
        internal LoopType loopType;
        internal bool unscaled, relative, started, active = true, completed;
        internal TweenCallback onComplete;

        internal float FullDuration => delay + duration * Math.Max(loops, 1);
        internal bool TargetGone => target is UnityEngine.Object o && o == null;
        internal virtual void Startup() { }
        internal abstract void Apply(float t);

        // Renders the tween at this many seconds since it began (delay included); fires OnComplete once.
        internal void Render(float pos)
        {
            if (pos < delay) return;
            float p = pos - delay;
            if (!started) { started = true; Startup(); }
            bool done = duration <= 0 || (loops >= 0 && p >= duration * Math.Max(loops, 1));
            int loop = done ? Math.Max(loops, 1) - 1 : (int)(p / duration);
            float t = done ? 1f : (p - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            if (loop != lastLoop) { lastLoop = loop; OnNewLoop(); }
            Apply(t);
            if (done && !completed) { completed = true; onComplete?.Invoke(); }
        }
        internal virtual void OnNewLoop() { }
    }

    public class Tweener : Tween
    {
        readonly Func<object> _get;
        readonly Action<object, object, float> _apply;
        readonly Func<object, object, object> _add;
        internal object from, end;
        internal Action<Tweener> startup;

        internal Tweener(object target, float duration, Func<object> get, object end, Action<object, object, float> apply, Func<object, object, object> add)
        {
            this.target = target; this.duration = duration; _get = get; this.end = end; _apply = apply; _add = add;
            DOTween.Add(this);
        }
        internal override void Startup() { from = _get(); if (relative && _add != null) end = _add(from, end); startup?.Invoke(this); }
        internal override void Apply(float t) => _apply(from, end, t);
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> _items = new List<(float, Tween)>();

        internal Sequence() { DOTween.Add(this); }
        Sequence Put(float at, Tween t)
        {
            DOTween.Remove(t);
            if (t.loops < 0) t.loops = 1;
            _items.Add((at, t));
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }
        public Sequence Append(Tween t) => Put(duration, t);

        internal override void OnNewLoop() { foreach (var i in _items) { i.tween.completed = false; i.tween.lastLoop = 0; } }
        internal override void Apply(float t)
        {
            float s = t * duration;
            foreach (var (at, tw) in _items.ToArray())
                if (s >= at && tw.active && !tw.TargetGone) tw.Render(Math.Min(s - at, tw.FullDuration));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            UnityEngine.Engine.LateTick += Tick;
            UnityEngine.Engine.OnReset += () => _tweens.Clear();
        }

        internal static void Add(Tween t) => _tweens.Add(t);
        internal static void Remove(Tween t) => _tweens.Remove(t);

        static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in _tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetGone) { t.active = false; continue; }
                t.elapsed += t.unscaled ? unscaledDeltaTime : deltaTime;
                try { t.Render(t.loops < 0 ? t.elapsed : Math.Min(t.elapsed, t.FullDuration)); }
                catch (Exception ex) { Console.Error.WriteLine("DOTween: " + ex); }
                if (t.completed && t.loops >= 0) t.active = false;
            }
            _tweens.RemoveAll(t => !t.active);
        }

        internal static Tweener Make<TV>(object target, DOGetter<TV> getter, DOSetter<TV> setter, TV end, float duration, Func<TV, TV, float, TV> lerp, Func<TV, TV, TV> add = null)
            => new Tweener(target, duration, () => getter(), end, (a, b, t) => setter(lerp((TV)a, (TV)b, t)),
                add == null ? null : (a, b) => add((TV)a, (TV)b));

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        public static Sequence Sequence() => new Sequence();

        /// <summary>
        /// Here rewind puts a started tween back at its start value and restarts its clock, but
        /// leaves it playing; DOTween's rewind also pauses it.
        /// </summary>
        internal static int Rewind(object target) { int n = 0; foreach (var t in _tweens) if (t.active && ReferenceEquals(t.target, target)) { if (t.started) t.Apply(0); t.elapsed = 0; n++; } return n; }
        internal static int Kill(object target) { int n = 0; foreach (var t in _tweens) if (t.active && ReferenceEquals(t.target, target)) { t.active = false; n++; } return n; }
        /// <summary>
        /// Only a tween's target is matched, by reference, while DOTween's IsTweening also matches
        /// tweens by id.
        /// </summary>
        public static bool IsTweening(object targetOrId) => _tweens.Any(t => t.active && ReferenceEquals(t.target, targetOrId));
    }
}
