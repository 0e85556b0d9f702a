// Stand-in for DOTween (DG.Tweening.Plugins): the plugins that compute a tween's value from its
// eased progress (vectors, floats, colours, and DOTween Pro's spiral) and their options.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions { }

    /// <summary>Which single axis a tween moves (DOMoveX, DOAnchorPosY...); the others keep their current value.</summary>
    internal enum AxisConstraint { None, X, Y }

    public struct VectorOptions : IPlugOptions
    {
        internal AxisConstraint axis;
    }

    public struct FloatOptions : IPlugOptions { }

    public struct ColorOptions : IPlugOptions
    {
        /// <summary>Fades: only alpha moves, the colour keeps its current r, g, b.</summary>
        internal bool alphaOnly;
    }

    public struct SpiralOptions : IPlugOptions
    {
        public SpiralMode mode;
        public float speed;
        public float frequency;
        public float depth;
        public bool snapping;
    }
}

namespace DG.Tweening.Plugins.Core
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct, IPlugOptions
    {
        internal ABSTweenPlugin() { }

        /// <summary>The value at an eased progress: the start value at 0, the end at 1.</summary>
        internal abstract T1 Evaluate(TweenerCore<T1, T2, TPlugOptions> t, float progress);

        /// <summary>Exactly b at p = 1.</summary>
        internal static float Lerp(float a, float b, float p) => a * (1f - p) + b * p;
    }
}

namespace DG.Tweening.Plugins
{
    internal sealed class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, VectorOptions>
    {
        internal static readonly Vector3Plugin instance = new Vector3Plugin();

        internal override Vector3 Evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, float p)
        {
            Vector3 s = t.startValue, e = t.endValue;
            if (t.plugOptions.axis == AxisConstraint.None) return new Vector3(Lerp(s.x, e.x, p), Lerp(s.y, e.y, p), Lerp(s.z, e.z, p));
            Vector3 v = t.getter();
            if (t.plugOptions.axis == AxisConstraint.X) v.x = Lerp(s.x, e.x, p);
            else v.y = Lerp(s.y, e.y, p);
            return v;
        }
    }

    internal sealed class Vector2Plugin : ABSTweenPlugin<Vector2, Vector2, VectorOptions>
    {
        internal static readonly Vector2Plugin instance = new Vector2Plugin();

        internal override Vector2 Evaluate(TweenerCore<Vector2, Vector2, VectorOptions> t, float p)
        {
            Vector2 s = t.startValue, e = t.endValue;
            if (t.plugOptions.axis == AxisConstraint.None) return new Vector2(Lerp(s.x, e.x, p), Lerp(s.y, e.y, p));
            Vector2 v = t.getter();
            if (t.plugOptions.axis == AxisConstraint.X) v.x = Lerp(s.x, e.x, p);
            else v.y = Lerp(s.y, e.y, p);
            return v;
        }
    }

    internal sealed class FloatPlugin : ABSTweenPlugin<float, float, FloatOptions>
    {
        internal static readonly FloatPlugin instance = new FloatPlugin();

        internal override float Evaluate(TweenerCore<float, float, FloatOptions> t, float p) => Lerp(t.startValue, t.endValue, p);
    }

    internal sealed class ColorPlugin : ABSTweenPlugin<Color, Color, ColorOptions>
    {
        internal static readonly ColorPlugin instance = new ColorPlugin();

        internal override Color Evaluate(TweenerCore<Color, Color, ColorOptions> t, float p)
        {
            Color s = t.startValue, e = t.endValue;
            if (!t.plugOptions.alphaOnly) return new Color(Lerp(s.r, e.r, p), Lerp(s.g, e.g, p), Lerp(s.b, e.b, p), Lerp(s.a, e.a, p));
            Color c = t.getter();
            c.a = Lerp(s.a, e.a, p);
            return c;
        }
    }

    /// <summary>
    /// DOTween Pro's spiral: the tween's end value is the axis to turn around, not a destination.
    /// From the start value the point circles the axis `frequency` times over the tween while the
    /// radius grows by `speed` units per second, and moves along the axis by `depth` times the
    /// radius; `snapping` rounds every coordinate to a whole number.
    /// </summary>
    public sealed class SpiralPlugin : ABSTweenPlugin<Vector3, Vector3, SpiralOptions>
    {
        private static readonly SpiralPlugin instance = new SpiralPlugin();

        public SpiralPlugin() { }

        public static ABSTweenPlugin<Vector3, Vector3, SpiralOptions> Get() => instance;

        internal override Vector3 Evaluate(TweenerCore<Vector3, Vector3, SpiralOptions> t, float p)
        {
            SpiralOptions o = t.plugOptions;
            Vector3 axis = t.endValue.magnitude > 0f ? t.endValue / t.endValue.magnitude : Vector3.forward;
            // Two unit vectors square to the axis and to each other span the plane of the turns.
            Vector3 u = Cross(axis, Math.Abs(axis.x) < 0.9f ? new Vector3(1, 0, 0) : new Vector3(0, 1, 0));
            u = u / u.magnitude;
            Vector3 v = Cross(axis, u);
            float angle = p * o.frequency * 2f * (float)Math.PI;
            float radius = o.speed * t.duration * p;
            Vector3 pos = t.startValue + (u * Mathf.Cos(angle) + v * Mathf.Sin(angle) + axis * o.depth) * radius;
            return o.snapping ? new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z)) : pos;
        }

        private static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }
}
