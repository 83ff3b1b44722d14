// Stand-in for Holoville.HOTween.Plugins.Core.PlugVector3 (HOTween tween engine): tweens a Vector3.
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core
{
    /// <summary>
    /// Tweens a Vector3 member to an end value.
    /// </summary>
    public class PlugVector3 : ABSTweenPlugin
    {
        private readonly Vector3 m_endVal;
        private Vector3 m_startVal;

        public PlugVector3(Vector3 p_endVal)
        {
            m_endVal = p_endVal;
        }

        internal override void Startup(object p_current)
        {
            m_startVal = (Vector3)p_current;
        }

        internal override object Evaluate(float p_factor, object p_current)
        {
            return new Vector3(Lerp(m_startVal.x, m_endVal.x, p_factor), Lerp(m_startVal.y, m_endVal.y, p_factor),
                Lerp(m_startVal.z, m_endVal.z, p_factor));
        }
    }
}
