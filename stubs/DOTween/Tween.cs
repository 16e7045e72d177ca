// Stand-in for DOTween's DG.Tweening core (Tween, Tweener, TweenCallback, Ease, LoopType; plug-in not available): tweens advance on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public enum LoopType { Restart, Yoyo }

    // A tween: runs its duration (after its delay) as many loops as set, applying the eased value each frame.
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;         // DOTween's default ease
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;

        internal bool isPlaying = true;            // DOTween auto-plays new tweens
        internal bool isComplete;
        internal bool isKilled;
        internal bool started;                     // start value captured (after the delay)
        internal float delayElapsed;
        internal float position;                   // time inside the current loop
        internal int completedLoops;

        protected Tween()
        {
            DOTween.Add(this);
        }

        internal abstract void Startup();
        internal abstract void Apply(float t);      // t: eased 0..1 from start to end

        // One frame of the tween.
        internal void Update(float dt)
        {
            if (isKilled || !isPlaying || isComplete) return;
            if (!ReferenceEquals(target, null) && target == null) { Kill(); return; }   // target destroyed (safe mode)
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            if (!started) { started = true; Startup(); }
            position += dt;
            bool done = false;
            if (duration <= 0f)
            {
                position = 0f;
                completedLoops = loops < 0 ? completedLoops + 1 : Math.Max(loops, 1);
                done = loops >= 0;
            }
            else
            {
                while (position >= duration)
                {
                    completedLoops++;
                    if (loops >= 0 && completedLoops >= Math.Max(loops, 1)) { done = true; position = duration; break; }
                    position -= duration;
                }
            }
            ApplyAt();
            if (onUpdate != null) onUpdate();
            if (done)
            {
                isComplete = true;
                isPlaying = false;
                if (onComplete != null) onComplete();
                if (autoKill) Kill();
            }
        }

        // Applies the value for the current loop and position.
        internal void ApplyAt()
        {
            float t;
            if (isComplete || (loops >= 0 && completedLoops >= Math.Max(loops, 1)))
            {
                t = 1f;
                if (loopType == LoopType.Yoyo && Math.Max(loops, 1) % 2 == 0) t = 0f;
            }
            else
            {
                t = duration > 0f ? Mathf.Clamp01(position / duration) : 1f;
                if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) t = 1f - t;
            }
            Apply(Evaluate(ease, t));
        }

        internal static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                default: return 1f - (1f - t) * (1f - t);      // OutQuad (also Unset)
            }
        }

        internal void Kill()
        {
            isKilled = true;
            isPlaying = false;
            DOTween.Remove(this);
        }

        internal void Rewind(bool includeDelay)
        {
            if (isKilled) return;
            if (!started) { started = true; Startup(); }
            position = 0f;
            completedLoops = 0;
            isComplete = false;
            if (includeDelay) delayElapsed = 0f;
            isPlaying = false;
            Apply(Evaluate(ease, 0f));
        }

        internal void Restart(bool includeDelay)
        {
            if (isKilled) return;
            Rewind(includeDelay);
            isPlaying = true;
        }
    }

    // A tween of one value of type T between a start and an end, through a getter and a setter.
    public abstract class Tweener : Tween
    {
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1);
        internal abstract void MakeFrom();
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        T startValue;
        T endValue;
        bool startFixed;                            // start value given (ChangeStartValue / From)

        internal TweenerCore(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            if (!startFixed) startValue = getter();
        }

        internal override void Apply(float t)
        {
            setter(lerp(startValue, endValue, t));
        }

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
        {
            if (isKilled) return this;
            startValue = (T)newStartValue;
            startFixed = true;
            started = true;
            if (newDuration > 0f) duration = newDuration;
            position = 0f;
            completedLoops = 0;
            return this;
        }

        // From(): the given end value becomes the start, the current value the end; the target jumps to the start now.
        internal override void MakeFrom()
        {
            T current = getter();
            startValue = endValue;
            endValue = current;
            startFixed = true;
            started = true;
            setter(startValue);
        }
    }

    // The tween engine: runs every live tween once a frame with the scaled frame time.
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            StubEngine.Resetting += () =>
            {
                foreach (Tween t in tweens.ToArray()) { t.isKilled = true; t.isPlaying = false; }
                tweens.Clear();
            };
        }

        internal static void Add(Tween t)
        {
            StubEngine.FrameUpdate -= Update;       // keep exactly one subscription (also after StubEngine.Reset)
            StubEngine.FrameUpdate += Update;
            tweens.Add(t);
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray()) t.Update(dt);
        }
    }
}
