using UnityEngine;

namespace Code.Actor
{
    /// <summary>
    /// Fires a floor's weapons one at a time: every interval seconds one weapon may hit. Each weapon
    /// is updated every frame and told whether it may hit now; the one that hits starts the next
    /// wait. In random mode the weapon asked first is picked at random, else they take turns.
    /// </summary>
    public class ActorHitInterval
    {
        /// <summary>
        /// Updates one weapon; returns true when it hit.
        /// </summary>
        public delegate bool HitActionDelegate(bool isReady);

        private HitActionDelegate[] m_actions;
        private float m_interval;
        private float m_time;
        private int m_index;

        public bool randomMode { get; set; }

        public ActorHitInterval(params HitActionDelegate[] actions)
        {
            m_actions = actions;
            randomMode = true;
        }

        public void UpdateConfig(float interval)
        {
            m_interval = interval;
        }

        public void Update()
        {
            int count = m_actions.Length;
            if (count == 0)
                return;

            m_time += Timer.deltaTime;
            bool isReady = m_time >= m_interval;
            int start = randomMode ? Random.Range(0, count) : m_index;
            for (int i = 0; i < count; i++)
            {
                int index = (start + i) % count;
                if (m_actions[index](isReady))
                {
                    isReady = false;
                    m_time = 0f;
                    m_index = (index + 1) % count;
                }
            }
        }
    }
}
