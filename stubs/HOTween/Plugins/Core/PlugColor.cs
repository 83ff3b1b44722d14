// Stand-in for Holoville.HOTween.Plugins.Core.PlugColor (HOTween tween engine): tweens a Color (used for plain Color end values).
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core
{
    /// <summary>
    /// Tweens a Color member to an end value.
    /// </summary>
    internal class PlugColor : ABSTweenPlugin
    {
        private readonly Color m_endVal;
        private Color m_startVal;

        public PlugColor(Color p_endVal)
        {
            m_endVal = p_endVal;
        }

        internal override void Startup(object p_current)
        {
            m_startVal = (Color)p_current;
        }

        internal override object Evaluate(float p_factor, object p_current)
        {
            return new Color(Lerp(m_startVal.r, m_endVal.r, p_factor), Lerp(m_startVal.g, m_endVal.g, p_factor),
                Lerp(m_startVal.b, m_endVal.b, p_factor), Lerp(m_startVal.a, m_endVal.a, p_factor));
        }
    }
}
