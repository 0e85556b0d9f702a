// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence and TweenerCore, which move their
// values along a timeline as the engine (DOTween.cs) advances them. A tween reads its start value
// when it starts playing, completes once, then is dead.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal Ease? ease;
        internal bool independentUpdate;
        internal TweenCallback onComplete;
        internal Sequence parent;
        internal float duration;
        internal float elapsed;
        internal bool killed;
        private bool started;

        internal Tween() { }

        /// <summary>Moves to the given time; at or past the duration the tween completes and dies.</summary>
        internal void GoTo(float time)
        {
            if (killed || TargetGone()) return;
            bool end = time >= duration;
            elapsed = end ? duration : time;
            Begin();
            Render(elapsed, end);
            if (end && !killed) Finish(true);
        }

        /// <summary>Jumps to the end values, running the callbacks on the way if asked.</summary>
        internal void End(bool withCallbacks)
        {
            if (killed || TargetGone()) return;
            elapsed = duration;
            Begin();
            JumpToEnd(withCallbacks);
            if (!killed) Finish(withCallbacks);
        }

        internal void Kill(bool complete)
        {
            if (complete) End(true);
            killed = true;
        }

        internal virtual void Collect(object target, List<Tween> found)
        {
            if (!killed && target != null && ReferenceEquals(this.target, target)) found.Add(this);
        }

        /// <summary>Reads the start values; runs once, when the tween starts playing.</summary>
        internal virtual void Startup() { }

        internal abstract void Render(float time, bool end);

        internal abstract void JumpToEnd(bool withCallbacks);

        /// <summary>How far along the eased timeline a time is, 0 to 1; linear without an ease.</summary>
        internal float Progress(float time)
        {
            float p = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
            const float halfPi = (float)(Math.PI / 2);
            switch (ease)
            {
                case Ease.InSine: return 1f - Mathf.Cos(p * halfPi);
                case Ease.OutSine: return Mathf.Sin(p * halfPi);
                case Ease.InOutSine: return (1f - Mathf.Cos(p * 2f * halfPi)) / 2f;
                case Ease.InQuad: return p * p;
                case Ease.OutQuad: return p * (2f - p);
                default: return p;
            }
        }

        /// <summary>A callback that throws is logged, as DOTween's safe mode does, and play goes on.</summary>
        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        private void Begin()
        {
            if (started) return;
            started = true;
            Startup();
        }

        private void Finish(bool withCallbacks)
        {
            killed = true;
            if (withCallbacks) Call(onComplete);
        }

        /// <summary>A tween whose target was destroyed dies silently.</summary>
        private bool TargetGone()
        {
            if (!(target is UnityEngine.Object o) || o != null) return false;
            killed = true;
            return true;
        }
    }

    /// <summary>A tween of one value; eases with OutQuad unless told otherwise.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener(float duration)
        {
            this.duration = Math.Max(0f, duration);
            ease = Ease.OutQuad;
        }
    }

    /// <summary>
    /// A timeline of tweens, intervals and callbacks. Nested tweens start (and read their start
    /// values) when the sequence reaches them; their OnComplete callbacks run too.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            internal Tween tween;
            internal TweenCallback callback;
            internal float start, end;
            internal bool done;
        }

        private readonly List<Item> items = new List<Item>();
        /// <summary>Where the last item added starts: Join puts the next one there.</summary>
        private float lastStart;

        internal Sequence() { }

        internal Sequence Add(bool join, Tween tween, TweenCallback callback, float length)
        {
            if (tween != null)
            {
                DOTween.Adopt(tween);
                tween.parent = this;
                length = tween.duration;
            }
            float start = join ? lastStart : duration;
            Item item = new Item { tween = tween, callback = callback, start = start, end = start + Math.Max(0f, length) };
            items.Add(item);
            lastStart = start;
            duration = Math.Max(duration, item.end);
            return this;
        }

        internal override void Collect(object target, List<Tween> found)
        {
            base.Collect(target, found);
            foreach (Item item in items) item.tween?.Collect(target, found);
        }

        internal override void Render(float time, bool end)
        {
            float at = end ? duration : ease == null ? time : duration * Progress(time);
            for (int i = 0; i < items.Count && !killed; i++)
            {
                Item item = items[i];
                if (at < item.start) continue;
                if (item.tween != null) item.tween.GoTo(at >= item.end ? float.MaxValue : at - item.start);
                else if (item.callback != null && !item.done)
                {
                    item.done = true;
                    Call(item.callback);
                }
            }
        }

        internal override void JumpToEnd(bool withCallbacks)
        {
            for (int i = 0; i < items.Count && !killed; i++)
            {
                Item item = items[i];
                if (item.tween != null) item.tween.End(withCallbacks);
                else if (item.callback != null && !item.done)
                {
                    item.done = true;
                    if (withCallbacks) Call(item.callback);
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Moves a value read and written through a getter and setter, as its plugin computes.</summary>
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        public TPlugOptions plugOptions;
        private readonly ABSTweenPlugin<T1, T2, TPlugOptions> plugin;
        internal readonly DOGetter<T1> getter;
        private readonly DOSetter<T1> setter;
        internal readonly T2 endValue;
        internal T1 startValue;

        internal TweenerCore(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) : base(duration)
        {
            this.plugin = plugin;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
        }

        internal override void Startup() => startValue = getter();

        internal override void Render(float time, bool end) => setter(plugin.Evaluate(this, end ? 1f : Progress(time)));

        internal override void JumpToEnd(bool withCallbacks) => Render(duration, true);
    }
}
