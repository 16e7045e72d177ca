// Stand-in for Unity's UnityEngine.Random (engine not available): a seeded pseudo-random source with Unity's ranges
// (int Range excludes max, float Range includes it).
using System;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public static class Random
    {
        static System.Random rng = new System.Random();
        static readonly object gate = new object();

        [Serializable]
        public struct State
        {
            internal int seed;
            internal int draws;
        }

        static int seedValue;
        static int draws;

        public static void InitState(int seed)
        {
            lock (gate)
            {
                seedValue = seed;
                draws = 0;
                // This uses System.Random, so a seed gives a different sequence here than Unity's
                // own generator gives for the same seed.
                rng = new System.Random(seed);
            }
        }

        [Obsolete] public static int seed { get { return seedValue; } set { InitState(value); } }

        public static State state
        {
            get { lock (gate) return new State { seed = seedValue, draws = draws }; }
            set
            {
                lock (gate)
                {
                    seedValue = value.seed;
                    rng = new System.Random(value.seed);
                    for (int i = 0; i < value.draws; i++) rng.NextDouble();
                    draws = value.draws;
                }
            }
        }

        static double Next()
        {
            lock (gate)
            {
                draws++;
                return rng.NextDouble();
            }
        }

        public static float value { get { return (float)Next(); } }

        public static float Range(float min, float max)
        {
            return min + (float)Next() * (max - min);
        }

        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return min + (int)Math.Floor(Next() * (max - min));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = Next() * Math.PI * 2, r = Math.Sqrt(Next());
                return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = Next() * 2 - 1, a = Next() * Math.PI * 2, r = Math.Sqrt(1 - z * z);
                return new Vector3((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)), (float)z);
            }
        }

        public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(Next(), 1.0 / 3.0); } }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }

        /// <summary>
        /// Red, green and blue are drawn directly, unlike Unity, which draws hue, saturation and
        /// value and converts them to a colour.
        /// </summary>
        public static Color ColorHSV() { return new Color(value, value, value, 1f); }
    }
}
