// Stand-in for Holoville.HOTween.Plugins.Core.PlugVector2 (HOTween tween engine): tweens a Vector2.
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core
{
    /// <summary>
    /// Tweens a Vector2 member to an end value.
    /// </summary>
    public class PlugVector2 : ABSTweenPlugin
    {
        private readonly Vector2 m_endVal;
        private Vector2 m_startVal;

        public PlugVector2(Vector2 p_endVal)
        {
            m_endVal = p_endVal;
        }

        internal override void Startup(object p_current)
        {
            m_startVal = (Vector2)p_current;
        }

        internal override object Evaluate(float p_factor, object p_current)
        {
            return new Vector2(Lerp(m_startVal.x, m_endVal.x, p_factor), Lerp(m_startVal.y, m_endVal.y, p_factor));
        }
    }
}
