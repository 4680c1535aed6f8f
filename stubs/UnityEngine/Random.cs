// Stand-in for the Unity engine's Random.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_rng = new System.Random();

        /// <summary>0..1, both ends included.</summary>
        public static float value { get { return s_rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        /// <summary>min included, max excluded; min when they are equal.</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
                return min;
            if (min < max)
                return s_rng.Next(min, max);
            // Unity's order when max is below min: from max (excluded) up to min (included).
            return s_rng.Next(max, min) + 1;
        }

        /// <summary>min..max, both ends included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
