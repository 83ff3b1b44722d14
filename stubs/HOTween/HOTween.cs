// Stand-in for Holoville.HOTween.HOTween (HOTween tween engine): creates, runs and kills the tweens.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Creates tweens and runs them from the engine's frame loop (a hidden component on a
    /// DontDestroyOnLoad object made on first use). Default tweens advance by the scaled Time.deltaTime,
    /// TimeScaleIndependentUpdate ones by real time.
    /// </summary>
    public class HOTween
    {
        /// <summary>
        /// Ease of tweens whose parameters name none.
        /// </summary>
        public static EaseType defEaseType = EaseType.EaseOutQuart;

        /// <summary>
        /// Clock of new tweens.
        /// </summary>
        public static UpdateType defUpdateType = UpdateType.Update;

        private static readonly List<Tweener> s_tweens = new List<Tweener>();
        private static bool s_overwriteEnabled;
        private static bool s_overwriteLogs;
        private static HOTweenRunner s_runner;

        /// <summary>
        /// Tweens p_propName of p_target to p_endVal over p_duration seconds with the default settings.
        /// </summary>
        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
        {
            return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
        }

        /// <summary>
        /// Tweens p_target over p_duration seconds as p_parms says.
        /// </summary>
        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            EnsureRunner();
            Tweener tweener = new Tweener(p_target, p_duration, p_parms);
            s_tweens.Add(tweener);
            return tweener;
        }

        /// <summary>
        /// Kills every tween of p_target without firing its callbacks; returns how many were killed.
        /// </summary>
        public static int Kill(object p_target)
        {
            int count = 0;
            foreach (Tweener tweener in s_tweens.ToArray())
            {
                if (!tweener.isDone && Equals(tweener.target, p_target))
                {
                    tweener.isDone = true;
                    s_tweens.Remove(tweener);
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Turns the overwrite manager on: a tween that starts takes its members away from older running
        /// tweens of the same target, and a tween left with no member is killed.
        /// </summary>
        public static void EnableOverwriteManager()
        {
            EnableOverwriteManager(true);
        }

        /// <summary>
        /// Turns the overwrite manager on; p_logWarnings asks for a warning for each overwrite.
        /// </summary>
        public static void EnableOverwriteManager(bool p_logWarnings)
        {
            s_overwriteEnabled = true;
            s_overwriteLogs = p_logWarnings;
        }

        /// <summary>
        /// Called when p_tweener starts: with the overwrite manager on, older running tweens of the same
        /// target lose the members that p_tweener tweens.
        /// </summary>
        internal static void Overwrite(Tweener p_tweener)
        {
            if (!s_overwriteEnabled)
            {
                return;
            }
            foreach (Tweener other in s_tweens.ToArray())
            {
                if (other == p_tweener || other.isDone || !other.isStarted || !Equals(other.target, p_tweener.target))
                {
                    continue;
                }
                int removed = other.props.RemoveAll(o => p_tweener.props.Exists(p => p.name == o.name));
                if (removed > 0 && s_overwriteLogs)
                {
                    Debug.LogWarning("HOTween : overwritten " + removed + " tweened member(s) of " + other.target);
                }
                if (other.props.Count == 0)
                {
                    other.isDone = true;
                    s_tweens.Remove(other);
                }
            }
        }

        /// <summary>
        /// Advances every tween of the given clock by p_deltaTime and drops the finished ones.
        /// </summary>
        internal static void Step(UpdateType p_updateType, float p_deltaTime)
        {
            foreach (Tweener tweener in s_tweens.ToArray())
            {
                if (tweener.updateType == p_updateType)
                {
                    tweener.Update(p_deltaTime);
                }
            }
            s_tweens.RemoveAll(o => o.isDone);
        }

        private static void EnsureRunner()
        {
            if (s_runner == null)
            {
                GameObject go = new GameObject("HOTween");
                Object.DontDestroyOnLoad(go);
                s_runner = go.AddComponent<HOTweenRunner>();
            }
        }
    }

    /// <summary>
    /// The hidden component whose Update advances all tweens each frame: by Time.deltaTime, and the
    /// timescale-independent ones by the real time gone since the last frame.
    /// </summary>
    internal class HOTweenRunner : MonoBehaviour
    {
        private float m_lastRealtime;

        private void Awake()
        {
            m_lastRealtime = Time.realtimeSinceStartup;
        }

        private void Update()
        {
            float realtime = Time.realtimeSinceStartup;
            float realDelta = realtime - m_lastRealtime;
            m_lastRealtime = realtime;
            HOTween.Step(UpdateType.Update, Time.deltaTime);
            HOTween.Step(UpdateType.TimeScaleIndependentUpdate, realDelta);
        }
    }
}
