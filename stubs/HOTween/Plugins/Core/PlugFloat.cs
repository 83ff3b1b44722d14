// Stand-in for Holoville.HOTween.Plugins.Core.PlugFloat (HOTween tween engine): tweens a float.
namespace Holoville.HOTween.Plugins.Core
{
    /// <summary>
    /// Tweens a float member to an end value.
    /// </summary>
    public class PlugFloat : ABSTweenPlugin
    {
        private readonly float m_endVal;
        private float m_startVal;

        public PlugFloat(float p_endVal)
        {
            m_endVal = p_endVal;
        }

        internal override void Startup(object p_current)
        {
            m_startVal = System.Convert.ToSingle(p_current);
        }

        internal override object Evaluate(float p_factor, object p_current)
        {
            return Lerp(m_startVal, m_endVal, p_factor);
        }
    }
}
