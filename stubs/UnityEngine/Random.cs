// Stand-in for UnityEngine's Random (Unity is not on this machine): System.Random behind Unity's calls.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        // A value from min to max.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)_random.NextDouble();
        }

        // max excluded, as in Unity; when max <= min, min is returned.
        public static int Range(int min, int max)
        {
            return max > min ? _random.Next(min, max) : min;
        }
    }
}
