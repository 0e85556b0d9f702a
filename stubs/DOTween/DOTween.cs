// Stand-in for DOTween (DG.Tweening): the DOTween entry points, the callback delegate and enums,
// and the engine that advances every playing tween once a frame, after the scripts' Update and
// coroutines (EngineLoop.afterUpdate), by Time.deltaTime or, with SetUpdate(true), by
// Time.unscaledDeltaTime.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { InOutSine, InQuad, InSine, OutQuad, OutSine }

    public enum SpiralMode { Expand }

    public static class DOTween
    {
        /// <summary>The tweens that play on their own; those inside a sequence are driven by it.</summary>
        private static readonly List<Tween> playing = new List<Tween>();

        static DOTween()
        {
            EngineLoop.afterUpdate += Update;
        }

        public static Sequence Sequence() => Play(new Sequence());

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            To(Vector3Plugin.instance, getter, setter, endValue, duration);

        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
            where TPlugOptions : struct, IPlugOptions =>
            Play(new TweenerCore<T1, T2, TPlugOptions>(plugin, getter, setter, endValue, duration));

        /// <summary>Completes the tweens whose target is the object, those inside sequences too; returns how many.</summary>
        public static int Complete(object target, bool withCallbacks = false)
        {
            List<Tween> found = WithTarget(target);
            foreach (Tween t in found) t.End(withCallbacks);
            return found.Count;
        }

        /// <summary>Kills every tween.</summary>
        public static void Clear()
        {
            foreach (Tween t in playing) t.killed = true;
            playing.Clear();
        }

        /// <summary>Kills the tweens whose target is the object (completing them first if asked); returns how many.</summary>
        internal static int Kill(object target, bool complete)
        {
            List<Tween> found = WithTarget(target);
            foreach (Tween t in found) t.Kill(complete);
            return found.Count;
        }

        internal static T Play<T>(T tween) where T : Tween
        {
            playing.Add(tween);
            return tween;
        }

        /// <summary>A tween put in a sequence no longer plays on its own.</summary>
        internal static void Adopt(Tween tween) => playing.Remove(tween);

        private static List<Tween> WithTarget(object target)
        {
            List<Tween> found = new List<Tween>();
            foreach (Tween t in playing) t.Collect(target, found);
            return found;
        }

        /// <summary>Tweens created meanwhile (in callbacks) play from the next frame on.</summary>
        private static void Update()
        {
            foreach (Tween t in playing.ToArray())
            {
                if (t.killed || t.parent != null) continue;
                try
                {
                    t.GoTo(t.elapsed + (t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime));
                }
                catch (Exception e)
                {
                    // A getter or setter that throws ends its tween; the others go on.
                    Debug.LogError(e);
                    t.killed = true;
                }
            }
            playing.RemoveAll(t => t.killed);
        }
    }
}
