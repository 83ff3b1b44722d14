// Stand-in for UnityEngine.Random: random numbers.
namespace UnityEngine
{
    /// <summary>
    /// Random numbers: int ranges exclude the max, float ranges include it.
    /// </summary>
    public static class Random
    {
        static readonly System.Random s_random = new System.Random();

        /// <summary>A number from 0 to 1, both included.</summary>
        public static float value { get { return (float)(s_random.Next(0, 16777217) / 16777216.0); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return s_random.Next(min, max);
        }
    }
}
