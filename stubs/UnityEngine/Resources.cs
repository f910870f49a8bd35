// Stand-in for UnityEngine's Resources and Handheld (Unity is not on this
// machine): the art is not in the repository, so Resources.Load hands back a blank asset of the
// asked type named after the path; a device's movie and vibration do nothing.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance == typeof(GameObject)) return Engine.NewPrefab(name);
            Object asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            asset.name = name;
            return asset;
        }
    }

    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    public static class Handheld
    {
        public static void Vibrate() { }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            return true;
        }
    }
}
