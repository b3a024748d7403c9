// Stand-in for DOTween (DG.Tweening): the chained settings (SetEase, SetLoops, SetDelay ...),
// the controls on a tween (Pause, Restart, Rewind, Complete ...) and the controls that
// find tweens by their target (DOKill, DOComplete, DORestart, DORewind, DOPause).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active) t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t == null || !t.active || t.started) return t;
            t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null && t.active) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.started) t.delay = delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.isPlaying = false;
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t != null) t.DoRestart(includeDelay, changeDelayTo);
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t != null) t.DoRewind(includeDelay);
        }

        public static void Complete(this Tween t)
        {
            if (t != null) t.DoComplete();
        }

        public static void PlayForward(this Tween t)
        {
            if (t != null) t.DoPlay(false);
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t != null) t.DoPlay(true);
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }
    }

    /// <summary>The target-based controls of ShortcutExtensions; they act on the live tweens made on that target.</summary>
    public static partial class ShortcutExtensions
    {
        static int Each(object target, System.Action<Tween> act)
        {
            var found = TweenManager.ByTarget(target);
            foreach (Tween t in found) act(t);
            // Returns how many tweens the target has, whether or not the action changed each one;
            // DOTween's own target controls count only the tweens the operation actually affected.
            return found.Count;
        }

        public static int DOKill(this Component target, bool complete = false) { return Each(target, t => t.DoKill(complete)); }
        public static int DOComplete(this Component target) { return Each(target, t => t.DoComplete()); }
        public static int DORestart(this Component target, bool includeDelay = true) { return Each(target, t => t.DoRestart(includeDelay, -1f)); }
        public static int DORewind(this Component target, bool includeDelay = true) { return Each(target, t => t.DoRewind(includeDelay)); }
        public static int DOPause(this Component target) { return Each(target, t => t.Pause()); }
    }
}
