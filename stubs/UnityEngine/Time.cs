// Stand-in for UnityEngine.Time: game time advanced by the frame loop, scaled by timeScale.
namespace UnityEngine
{
    /// <summary>
    /// Time as the frame loop has advanced it.
    /// </summary>
    public static class Time
    {
        static float s_time;
        static float s_deltaTime;
        static float s_unscaledTime;
        static float s_timeScale = 1f;
        static int s_frameCount;

        public static float time { get { return s_time; } }
        public static float deltaTime { get { return s_deltaTime; } }
        /// <summary>
        /// This is the sum of the unscaled frame times passed to Advance, so it holds still within
        /// a frame, unlike Unity's, which reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_unscaledTime; } }
        public static int frameCount { get { return s_frameCount; } }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float frameTime)
        {
            s_frameCount++;
            s_unscaledTime += frameTime;
            s_deltaTime = frameTime * s_timeScale;
            s_time += s_deltaTime;
        }

        internal static void ResetTime()
        {
            s_time = 0f;
            s_deltaTime = 0f;
            s_unscaledTime = 0f;
            s_timeScale = 1f;
            s_frameCount = 0;
        }
    }
}
