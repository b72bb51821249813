// Stand-in for UnityEngine.Mathf and UnityEngine.Random (Random is seeded, so a run is the same every time).
namespace UnityEngine
{
    public static class Mathf
    {
        internal const float PI = 3.14159274f;
        internal const float Deg2Rad = PI / 180f;

        public static float Abs(float f) { return System.Math.Abs(f); }
        public static int Abs(int value) { return System.Math.Abs(value); }
        internal static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        internal static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
        internal static float Sin(float f) { return (float)System.Math.Sin(f); }
        internal static float Cos(float f) { return (float)System.Math.Cos(f); }
        public static float Floor(float f) { return (float)System.Math.Floor(f); }

        public static float Clamp01(float value)
        {
            return value < 0f ? 0f : (value > 1f ? 1f : value);
        }
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random(0);

        // the host starts every run from the same seed
        internal static void Reset()
        {
            s_Random = new System.Random(0);
        }

        // both ends inclusive
        public static float Range(float min, float max)
        {
            return min + (float)s_Random.NextDouble() * (max - min);
        }
    }
}
