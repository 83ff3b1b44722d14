// Stand-in for Holoville.HOTween.Plugins.PlugVector3Y (HOTween tween engine): tweens only the y of a Vector3.
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
    /// <summary>
    /// Tweens the y of a Vector3 member to an end value, leaving its x and z as they are.
    /// </summary>
    public class PlugVector3Y : ABSTweenPlugin
    {
        private readonly float m_endVal;
        private float m_startVal;

        public PlugVector3Y(float p_endVal)
        {
            m_endVal = p_endVal;
        }

        internal override void Startup(object p_current)
        {
            m_startVal = ((Vector3)p_current).y;
        }

        internal override object Evaluate(float p_factor, object p_current)
        {
            Vector3 v = (Vector3)p_current;
            v.y = Lerp(m_startVal, m_endVal, p_factor);
            return v;
        }
    }
}
