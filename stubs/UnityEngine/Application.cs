// Stand-in for UnityEngine's Application, Time, Debug, Screen and SystemInfo (Unity is not on
// this machine): paths are set by the host and the tests, the log goes to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Action onBeforeRender;

        /// <summary>
        /// These paths and the platform can be set here, by the host and the tests; Unity's are
        /// read-only and come from the device.
        /// </summary>
        public static string streamingAssetsPath { get; set; }
        public static string persistentDataPath { get; set; }
        public static string temporaryCachePath { get; set; }
        public static RuntimePlatform platform { get; set; }
        public static SystemLanguage systemLanguage { get; set; }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always true here, whereas Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        static Application() { Reset(Path.GetTempPath(), "StreamingAssets"); }

        internal static void Reset(string dataPath, string assetsPath)
        {
            logMessageReceived = null;
            onBeforeRender = null;
            persistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);  // a device's data folder is always there
            temporaryCachePath = Path.Combine(dataPath, "cache");
            Directory.CreateDirectory(temporaryCachePath);  // and so is its cache folder
            streamingAssetsPath = assetsPath;
            platform = RuntimePlatform.LinuxPlayer;
            systemLanguage = FromCulture(CultureInfo.CurrentUICulture);
            targetFrameRate = -1;
        }

        static SystemLanguage FromCulture(CultureInfo c)
        {
            if (c.TwoLetterISOLanguageName == "zh")
                return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            if (c.TwoLetterISOLanguageName == "iv") return SystemLanguage.English;
            foreach (SystemLanguage l in Enum.GetValues(typeof(SystemLanguage)))
                if (string.Equals(l.ToString(), c.Parent.EnglishName, StringComparison.OrdinalIgnoreCase) || l.ToString() == c.EnglishName)
                    return l;
            return SystemLanguage.Unknown;
        }

        /// <summary>
        /// Unity's Quit ends the player; here it only sets a flag on Engine.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }

        internal static void RaiseBeforeRender()
        {
            if (onBeforeRender != null) onBeforeRender();
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
            if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message == null ? "Null" : message.ToString(), "", LogType.Log); }
        public static void LogWarning(object message) { Application.Log(message == null ? "Null" : message.ToString(), "", LogType.Warning); }
        public static void LogError(object message) { Application.Log(message == null ? "Null" : message.ToString(), "", LogType.Error); }
        public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception); }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = deltaTime = 0f;
            frameCount = 0;
        }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += dt;
        }

        internal static void EndFrame() { frameCount++; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable fields here; Unity's width and height are read-only and report the
        /// actual screen.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed model name, unlike Unity, which reports the device's own.
        /// </summary>
        public static string deviceModel { get { return "StandIn"; } }
    }
}
