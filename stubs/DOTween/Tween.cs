// Stand-in for DOTween (DG.Tweening): the tween classes (Tween, Tweener, Sequence), the enums
// the game uses, the DOTween entry class and the manager that advances every live tween once a
// frame on the engine's Host.FrameUpdate.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five eases exist in this stub, while DOTween's Ease enum has many more, such as InQuad,
    /// InOutSine and the elastic eases.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutBack, OutBounce, InBounce }

    /// <summary>
    /// DOTween also offers LoopType.Incremental, which is missing from this stub.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd and LocalAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>
    /// This stub offers only Sequence(), whereas DOTween's static DOTween class also has entry
    /// points such as Init, To and KillAll.
    /// </summary>
    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }
    }

    /// <summary>A tween: timeline of one loop's duration, repeated by loops, after a delay.</summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;              // -1: forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal bool isIndependentUpdate;
        internal TweenCallback onComplete;

        internal bool active = true;         // false once killed
        internal bool isPlaying = true;
        internal bool isBackwards;
        internal bool isComplete;
        internal bool started;               // start values captured
        internal Sequence parent;            // set when nested: the sequence drives it
        internal float delayElapsed;
        internal float pos;                  // time inside the current loop
        internal int loopsDone;
        internal int createdFrame;

        protected Tween() { TweenManager.Add(this); }

        /// <summary>Reads the start values from the target (once, when the tween first starts).</summary>
        protected abstract void Startup();

        /// <summary>Sets the target to the eased fraction of one loop (0 = start, 1 = end).</summary>
        protected abstract void Apply(float f);

        internal int FiniteLoops { get { return loops < 1 ? 1 : loops; } }
        internal float FullDuration { get { return delay + duration * FiniteLoops; } }

        internal bool TargetDestroyed()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;   // Unity's null for destroyed objects
        }

        internal void EnsureStarted()
        {
            if (started) return;
            started = true;
            Startup();
        }

        internal void Render()
        {
            float t = duration > 0f ? pos / duration : 1f;
            if (loopType == LoopType.Yoyo && (loopsDone & 1) == 1) t = 1f - t;
            Apply(Easing.Evaluate(ease, t));
        }

        /// <summary>Nested use: goes to an elapsed time across all loops (delay excluded).</summary>
        internal void GotoElapsed(float e)
        {
            int n = FiniteLoops;
            loopsDone = duration > 0f ? Math.Min((int)(e / duration), n - 1) : n - 1;
            pos = duration > 0f ? Math.Min(e - loopsDone * duration, duration) : 0f;
            Render();
        }

        internal void Advance(float dt)
        {
            if (isBackwards)
            {
                if (!started) { isPlaying = false; return; }
                pos -= dt;
                while (pos <= 0f)
                {
                    if (loopsDone == 0) { pos = 0f; Render(); isPlaying = false; return; }
                    pos += duration;
                    loopsDone--;
                }
                Render();
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            EnsureStarted();
            pos += dt;
            if (duration <= 0f) { pos = 0f; loopsDone = FiniteLoops - 1; Render(); Finish(); return; }
            while (pos >= duration)
            {
                if (loops >= 0 && loopsDone >= FiniteLoops - 1)
                {
                    pos = duration;
                    Render();
                    Finish();
                    return;
                }
                pos -= duration;
                loopsDone++;
            }
            Render();
        }

        /// <summary>Reached the end going forward: stop, fire OnComplete, kill if auto-kill.</summary>
        internal void Finish()
        {
            isPlaying = false;
            isComplete = true;
            if (onComplete != null)
            {
                try { onComplete(); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
            if (autoKill && isComplete && active) DoKill(false);
        }

        internal void DoComplete()
        {
            if (!active || isComplete || loops < 0 || parent != null) return;
            EnsureStarted();
            isBackwards = false;
            delayElapsed = delay;
            loopsDone = FiniteLoops - 1;
            pos = duration;
            Render();
            Finish();
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete) DoComplete();
            if (!active) return;
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
        }

        internal void DoRewind(bool includeDelay)
        {
            if (!active || parent != null) return;
            isPlaying = false;
            isBackwards = false;
            isComplete = false;
            delayElapsed = includeDelay ? 0f : delay;
            pos = 0f;
            loopsDone = 0;
            if (started) Render();
        }

        internal void DoRestart(bool includeDelay, float changeDelayTo)
        {
            if (!active || parent != null) return;
            if (changeDelayTo >= 0f) delay = changeDelayTo;
            DoRewind(includeDelay);
            isPlaying = true;
        }

        internal void DoPlay(bool backwards)
        {
            if (!active || parent != null) return;
            isBackwards = backwards;
            if (backwards) isComplete = false;
            bool atStart = !started || (pos <= 0f && loopsDone == 0);
            isPlaying = backwards ? !atStart : !isComplete;
        }
    }

    /// <summary>A tween of one value on one target, made by the DO* shortcuts.</summary>
    public class Tweener : Tween
    {
        readonly Func<Action<float>> startup;
        Action<float> setter;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
        }

        protected override void Startup() { setter = startup(); }

        protected override void Apply(float f)
        {
            if (setter == null || TargetDestroyed()) return;
            setter(f);
        }
    }

    /// <summary>A timeline of nested tweens placed with Append and Insert.</summary>
    public class Sequence : Tween
    {
        struct Item { public float at; public Tween tween; }
        readonly List<Item> items = new List<Item>();

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Insert(float atTime, Tween t)
        {
            if (t == null || !active) return this;
            TweenManager.Remove(t);
            t.parent = this;
            t.isPlaying = false;
            items.Add(new Item { at = atTime, tween = t });
            duration = Math.Max(duration, atTime + t.FullDuration);
            return this;
        }

        protected override void Startup() { }

        protected override void Apply(float f)
        {
            float time = f * duration;
            // Tweens not reached yet go back to their start first, latest first, then the rest.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Tween t = items[i].tween;
                if (time - items[i].at - t.delay <= 0f && t.started) t.GotoElapsed(0f);
            }
            for (int i = 0; i < items.Count; i++)
            {
                Tween t = items[i].tween;
                float local = time - items[i].at - t.delay;
                if (local <= 0f) continue;
                t.EnsureStarted();
                t.GotoElapsed(Math.Min(local, t.duration * t.FiniteLoops));
            }
        }
    }

    static class Easing
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
                case Ease.OutBounce: return Bounce(t);
                case Ease.InBounce: return 1f - Bounce(1f - t);
                default: return t * (2f - t);
            }
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    /// <summary>Keeps the live top-level tweens and advances them on every engine frame.</summary>
    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static int frame;
        static bool inUpdate;

        static TweenManager()
        {
            UnityEngine.Host.FrameUpdate += Update;
            UnityEngine.Host.SceneCleared += Clear;
        }

        internal static void Add(Tween t)
        {
            // A tween made during the update starts next frame; one made before it, the frame after.
            t.createdFrame = inUpdate ? frame : frame + 1;
            tweens.Add(t);
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        internal static List<Tween> ByTarget(object target)
        {
            List<Tween> found = new List<Tween>();
            foreach (Tween t in tweens)
                if (t.active && ReferenceEquals(t.target, target)) found.Add(t);
            return found;
        }

        static void Update()
        {
            frame++;
            inUpdate = true;
            try
            {
                foreach (Tween t in tweens.ToArray())
                {
                    if (!t.active) continue;
                    if (t.TargetDestroyed()) { t.DoKill(false); continue; }
                    if (!t.isPlaying || t.createdFrame >= frame) continue;
                    float dt = t.isIndependentUpdate ? UnityEngine.Time.unscaledDeltaTime : UnityEngine.Time.deltaTime;
                    try { t.Advance(dt); }
                    catch (Exception e) { UnityEngine.Debug.LogException(e); }
                }
            }
            finally { inUpdate = false; }
        }

        static void Clear()
        {
            foreach (Tween t in tweens.ToArray()) { t.active = false; t.isPlaying = false; }
            tweens.Clear();
        }
    }
}
