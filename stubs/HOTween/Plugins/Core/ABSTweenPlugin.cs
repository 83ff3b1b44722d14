// Stand-in for Holoville.HOTween.Plugins.Core.ABSTweenPlugin (HOTween tween engine): base of the value plugins.
using System;

namespace Holoville.HOTween.Plugins.Core
{
    /// <summary>
    /// Tweens one field or property value from the value it holds when the tween starts to an end value.
    /// </summary>
    public abstract class ABSTweenPlugin
    {
        /// <summary>
        /// Takes the start value from the member's value when the tween starts.
        /// </summary>
        internal abstract void Startup(object p_current);

        /// <summary>
        /// The value for eased fraction p_factor of the change; p_current is the member's value now.
        /// </summary>
        internal abstract object Evaluate(float p_factor, object p_current);

        /// <summary>
        /// The plugin that tweens a member of type p_type to the plain end value p_endVal, or null when HOTween
        /// has no default plugin for that type.
        /// </summary>
        internal static ABSTweenPlugin ForValue(Type p_type, object p_endVal)
        {
            if (p_type == typeof(float))
            {
                return new PlugFloat(Convert.ToSingle(p_endVal));
            }
            if (p_type == typeof(UnityEngine.Vector3))
            {
                return new PlugVector3(p_endVal is UnityEngine.Vector2 ? (UnityEngine.Vector3)(UnityEngine.Vector2)p_endVal : (UnityEngine.Vector3)p_endVal);
            }
            if (p_type == typeof(UnityEngine.Vector2))
            {
                return new PlugVector2(p_endVal is UnityEngine.Vector3 ? (UnityEngine.Vector2)(UnityEngine.Vector3)p_endVal : (UnityEngine.Vector2)p_endVal);
            }
            if (p_type == typeof(UnityEngine.Color))
            {
                return new PlugColor((UnityEngine.Color)p_endVal);
            }
            return null;
        }

        /// <summary>
        /// a + (b - a) * f.
        /// </summary>
        internal static float Lerp(float a, float b, float f)
        {
            return a + (b - a) * f;
        }
    }
}
