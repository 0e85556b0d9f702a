using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Plugins;

namespace DG.Tweening {
    public static class DOTweenProShortcuts {

        /// <summary>
        /// Instantiating the plugin here keeps a direct reference to it, so code stripping cannot
        /// remove the type that only SpiralPlugin.Get uses.
        /// </summary>
        static DOTweenProShortcuts() // Force inclusion of custom plugin
        {
            new SpiralPlugin();
        }

        /// <summary>
        /// Tweens the transform's localPosition to the given value while also applying a spiral movement on it, with the given options.
        /// </summary>
        /// <param name="axis">The transform axis to apply the spiral to</param>
        /// <param name="mode">The type of spiral</param>
        /// <param name="speed">Determines how fast the spiral moves towards the end point, when using a <see cref="DG.Tweening.SpiralMode.Expand"/> spiral.
        /// Values from 0.1 to 3 work best</param>
        /// <param name="frequency">BounceOut frequency. Higher values make the spiral tighter, lower values make it wider</param>
        /// <param name="depth">The relative depth the spiral should reach while tweening.
        /// If 0 for example, there will be no depth while if &lt;0.5 the spiral will be contained in the axis direction,while if
        /// &gt;0.5 it will exceed it</param>
        /// <param name="snapping">If TRUE the tween will smoothly snap all values to integers</param>
        public static Tweener DOSpiral(
            this Transform target, float duration, Vector3? axis = null,
            SpiralMode mode = SpiralMode.Expand, float speed = 1, float frequency = 10, float depth = 0,
            bool snapping = false
        )
        {
            // A zero speed is replaced with 1, since a spiral that never moves toward the end
            // point would not be useful.
            if (Mathf.Approximately(speed, 0)) speed = 1;
            // A missing or zero axis falls back to Vector3.forward, so the spiral always has a
            // direction to turn around.
            if ( !axis.HasValue || axis.HasValue && axis.Value == Vector3.zero) axis = Vector3.forward;
            // The axis is passed as the tween's end value; the spiral plugin reads it through its
            // options rather than as a target position.
            TweenerCore<Vector3, Vector3, SpiralOptions> t = DOTween.To(SpiralPlugin.Get(), () => target.localPosition, x => target.localPosition = x, axis.Value, duration)
            .SetTarget(target);
            // Options are written after the tween is created because they live on plugOptions,
            // which only exists once DOTween.To returns.
            t.plugOptions.mode = mode;
            t.plugOptions.speed = speed;
            t.plugOptions.frequency = frequency;
            t.plugOptions.depth = depth;
            t.plugOptions.snapping = snapping;
            return t;
        }
    }
}
