// Stand-in for Unity's UnityEngine.Random (engine not available headless): backed by a seedable System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        // int overload excludes max, float overload includes it, as in Unity.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
    }
}
