// Stand-in for Unity's engine (UnityEngine): seedable random numbers.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The fixed seed 0 makes every run repeat the same sequence; Unity seeds differently at
        /// each startup.
        /// </summary>
        static System.Random _rng = new System.Random(0);

        public static void InitState(int seed) { _rng = new System.Random(seed); }

        public static float value => (float)_rng.NextDouble();

        /// <summary>Integer range: max exclusive.</summary>
        public static int Range(int min, int max) => max <= min ? min : _rng.Next(min, max);

        /// <summary>Float range: max inclusive.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1) return v;
                }
            }
        }
    }
}
