// Small working replacement for the DOTween tweening plug-in (DG.Tweening), written from the game's
// calls: DOTween.To, DOTween.Sequence (Append, Insert, InsertCallback), the Transform shortcuts
// DOLocalRotate, DORotate and DOBlendableMoveBy, OnComplete, SetEase, SetTarget and DOTween.Kill.
// Tweens interpolate on game time, updated once a frame by the engine stand-in, and die with their
// target.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InOutBack }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal bool started, completed, killed, nested;

        internal virtual void Startup() { }
        internal abstract void Apply(float t);

        internal bool TargetGone => !ReferenceEquals(target, null) && target == null;

        /// <summary>Moves the tween to the given time from its start; true once it has completed.</summary>
        internal bool GoTo(float time)
        {
            if (killed || completed) return true;
            if (TargetGone) { killed = true; return true; }
            if (!started) { started = true; Startup(); }
            elapsed = time;
            float t = duration <= 0 ? 1f : Mathf.Clamp01(time / duration);
            Apply(Eval(ease, t));
            if (killed || time < duration) return killed;
            completed = true;
            onComplete?.Invoke();
            return true;
        }

        public void Kill() { killed = true; }

        static float Eval(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.InOutBack:
                    const float s = 1.70158f * 1.525f;
                    float u = t * 2;
                    if (u < 1) return 0.5f * (u * u * ((s + 1) * u - s));
                    u -= 2;
                    return 0.5f * (u * u * ((s + 1) * u + s) + 2);
                default: return -t * (t - 2);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;
        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }
        internal override void Startup() => startup?.Invoke();
        internal override void Apply(float t) => apply(t);
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();
        float appendAt;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween tween) => Insert(appendAt, tween);

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.Remove(tween);
            tween.nested = true;
            if (ReferenceEquals(target, null)) target = tween.target;
            items.Add(new KeyValuePair<float, Tween>(atPosition, tween));
            appendAt = Math.Max(appendAt, atPosition + tween.duration);
            duration = Math.Max(duration, atPosition + tween.duration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            callbacks.Add(new KeyValuePair<float, TweenCallback>(atPosition, callback));
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Apply(float t)
        {
            float time = t * duration;
            foreach (var item in items)
                if (time >= item.Key) item.Value.GoTo(time - item.Key);
            foreach (var cb in callbacks.ToArray())
                if (time >= cb.Key) { callbacks.Remove(cb); cb.Value(); }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        internal static T Play<T>(T tween) where T : Tween { active.Add(tween); return tween; }
        internal static void Remove(Tween tween) => active.Remove(tween);
        internal static void KillAll() => active.Clear();

        /// <summary>Kills the running tweens of that target (also called when the target is destroyed).</summary>
        public static void Kill(object target)
        {
            foreach (var t in active) if (ReferenceEquals(t.target, target)) t.killed = true;
        }

        /// <summary>Called by the engine stand-in once a frame with the scaled frame time.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (var t in active.ToArray())
                if (t.GoTo(t.started ? t.elapsed + deltaTime : 0f)) active.Remove(t);
        }

        public static Tweener To(Core.DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Play(new Tweener(null, duration, null, t => setter(startValue + (endValue - startValue) * t)));

        public static Sequence Sequence() => Play(new Sequence());
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween { tween.onComplete = action; return tween; }
        public static T SetTarget<T>(this T tween, UnityEngine.Object target) where T : Tween { tween.target = target; return tween; }
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween { tween.ease = ease; return tween; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The mode argument is ignored in this stub: both shortcuts always slerp along the
        /// shortest turn. DOTween honours RotateMode, so FastBeyond360 can spin past a full turn,
        /// and WorldAxisAdd or LocalAxisAdd add the value to the current rotation.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, endValue, duration, () => target.localRotation, r => target.localRotation = r);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, endValue, duration, () => target.rotation, r => target.rotation = r);

        /// <summary>The shortest turn from the rotation at the tween's start to endValue (RotateMode.Fast).</summary>
        static Tweener Rotate(Transform target, Vector3 endValue, float duration, Func<Quaternion> get, Action<Quaternion> set)
        {
            Quaternion from = Quaternion.identity, to = Quaternion.Euler(endValue);
            return DOTween.Play(new Tweener(target, duration, () => from = get(), t => set(Quaternion.Slerp(from, to, t))));
        }

        /// <summary>Moves by the given amount, adding only this tween's change each frame so that
        /// other moves of the same object blend with it.</summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            float done = 0f;
            return DOTween.Play(new Tweener(target, duration, null, t =>
            {
                target.position += byValue * (t - done);
                done = t;
            }));
        }
    }
}
