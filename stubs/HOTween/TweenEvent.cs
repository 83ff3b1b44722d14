// Stand-in for Holoville.HOTween.TweenEvent (HOTween tween engine): what a callback with parameters receives.
namespace Holoville.HOTween
{
    /// <summary>
    /// Data handed to a TweenCallbackWParms: the tween that fired and the parameters given to ApplyCallback.
    /// </summary>
    public class TweenEvent
    {
        private readonly Tweener m_tween;
        private readonly object[] m_parms;

        internal TweenEvent(Tweener p_tween, object[] p_parms)
        {
            m_tween = p_tween;
            m_parms = p_parms;
        }

        /// <summary>
        /// The tween that fired the callback.
        /// </summary>
        public Tweener tween
        {
            get { return m_tween; }
        }

        /// <summary>
        /// The parameters given with the callback.
        /// </summary>
        public object[] parms
        {
            get { return m_parms; }
        }
    }
}
