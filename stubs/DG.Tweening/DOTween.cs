// Stand-in for DOTween: a small working tween engine. Tweens interpolate each frame with their ease,
// honour delays, loops, unscaled updates and callbacks, and sequences run intervals, callbacks and
// nested tweens. Only the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InExpo,
        OutExpo,
        InOutExpo,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast
    }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled;
        internal TweenCallback onStart, onStepComplete, onComplete;
        internal bool playing = true;
        internal bool killed;
        internal bool inSequence;
        private bool begun;
        private float waited;
        private float elapsed;
        private int completedLoops;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

        /// <summary>Reads the start values, when the tween first runs after its delay.</summary>
        internal virtual void Startup() { }

        /// <summary>Sets the target for a point of one loop, t from 0 to 1 before the ease.</summary>
        internal abstract void Apply(float t, bool forward);

        internal bool TargetGone
        {
            get { return target is UnityEngine.Object o && !o; }
        }

        /// <summary>Moves the tween on by dt seconds; false once it has completed or been killed.</summary>
        internal bool Advance(float dt)
        {
            if (killed)
            {
                return false;
            }
            if (TargetGone)
            {
                killed = true;
                return false;
            }
            if (!playing)
            {
                return true;
            }
            if (!begun)
            {
                waited += dt;
                if (waited < delay)
                {
                    return true;
                }
                dt = waited - delay;
                begun = true;
                Startup();
                onStart?.Invoke();
                if (killed)
                {
                    return false;
                }
            }
            elapsed += dt;
            while (elapsed >= duration)
            {
                Apply(1f, loopType != LoopType.Yoyo || completedLoops % 2 == 0);
                completedLoops++;
                elapsed -= duration;
                onStepComplete?.Invoke();
                if (killed)
                {
                    return false;
                }
                if (loops >= 0 && completedLoops >= loops)
                {
                    killed = true;
                    onComplete?.Invoke();
                    return false;
                }
                if (loopType == LoopType.Restart)
                {
                    Restarted();
                }
                if (duration <= 0f)
                {
                    return true;
                }
            }
            Apply(elapsed / duration, loopType != LoopType.Yoyo || completedLoops % 2 == 0);
            return true;
        }

        internal virtual void Restarted() { }

        internal void Rewind()
        {
            begun = false;
            waited = 0f;
            elapsed = 0f;
            completedLoops = 0;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return u * u * ((s + 1f) * u + s) + 1f;
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly Action startup;
        private readonly Action<float> setter;

        internal Tweener(object target, float duration, Action startup, Action<float> setter)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.setter = setter;
        }

        internal override void Startup() { startup?.Invoke(); }

        internal override void Apply(float t, bool forward)
        {
            float e = Evaluate(ease, t);
            setter(forward ? e : Evaluate(ease, 1f - t));
        }
    }

    public class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> tweens = new List<(float, Tween)>();
        private readonly List<(float at, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();
        private float position = -1f;
        private readonly Dictionary<Tween, float> reached = new Dictionary<Tween, float>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.inSequence = true;
            tweens.Add((atPosition, t));
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            callbacks.Add((duration, callback));
            return this;
        }

        internal override void Restarted()
        {
            position = -1f;
            reached.Clear();
            foreach ((float _, Tween t) in tweens)
            {
                t.Rewind();
                t.killed = false;
            }
        }

        /// <summary>Nested tweens are moved on to the sequence's time; callbacks fire once their point is passed.</summary>
        internal override void Apply(float t, bool forward)
        {
            float now = Evaluate(ease, forward ? t : 1f - t) * duration;
            foreach ((float at, Tween tween) in tweens)
            {
                float local = Math.Min(now - at, tween.FullDuration);
                bool seen = reached.TryGetValue(tween, out float done);
                if (local >= 0f && (!seen || local > done))
                {
                    reached[tween] = local;
                    tween.Advance(local - done);
                }
            }
            foreach ((float at, TweenCallback callback) in callbacks)
            {
                if (at > position && at <= now && !killed)
                {
                    callback();
                }
            }
            position = now;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Does nothing in this stub, unlike DOTween, where Init sets up the tween engine and its
        /// settings before use.
        /// </summary>
        public static void Init() { }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            tweens.Add(s);
            return s;
        }

        public static int KillAll()
        {
            List<Tween> all = tweens.ToList();
            tweens.Clear();
            foreach (Tween t in all)
            {
                t.killed = true;
            }
            return all.Count;
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            float from = 0f;
            return Add(new Tweener(null, duration, () => from = getter().a, e =>
            {
                Color c = getter();
                c.a = from + (endValue - from) * e;
                setter(c);
            }));
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        /// <summary>Called once a frame by the engine stand-in.</summary>
        internal static void Update(float scaledDelta, float unscaledDelta)
        {
            foreach (Tween t in tweens.ToList())
            {
                if (t.killed || t.inSequence)
                {
                    tweens.Remove(t);
                    continue;
                }
                Tween tween = t;
                bool running = true;
                Engine.Guard(() => running = tween.Advance(tween.unscaled ? unscaledDelta : scaledDelta));
                if (!running)
                {
                    tweens.Remove(t);
                }
            }
        }

        internal static int Kill(object target)
        {
            List<Tween> found = tweens.Where(t => t.target == target && !t.killed).ToList();
            foreach (Tween t in found)
            {
                t.Kill();
            }
            return found.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Safe on a null tween, as in DOTween.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            // The complete argument is ignored here, so the tween stops where it is and OnComplete
            // is not called, whereas DOTween with complete set to true first jumps the tween to
            // its end values and fires OnComplete.
            if (t != null)
            {
                t.killed = true;
            }
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.playing = false;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.playing = true;
            }
            return t;
        }
    }
}
