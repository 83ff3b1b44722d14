// Stand-in for UnityEngine.Application: paths from the host's settings, play state, level name, URL opening, quitting.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    /// <summary>
    /// The running program as the scripts see it.
    /// </summary>
    public static class Application
    {
        internal static string s_dataPath = string.Empty;
        internal static string s_streamingAssetsPath = string.Empty;
        internal static string s_persistentDataPath = string.Empty;
        internal static string s_temporaryCachePath = string.Empty;
        internal static string s_loadedLevelName = string.Empty;
        internal static bool s_quitRequested;
        internal static LogCallback s_logCallback;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static string dataPath { get { return s_dataPath; } }
        public static string streamingAssetsPath { get { return s_streamingAssetsPath; } }
        public static string persistentDataPath { get { return s_persistentDataPath; } }
        public static string temporaryCachePath { get { return s_temporaryCachePath; } }

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }

        /// <summary>The machine the program runs on.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static string loadedLevelName { get { return s_loadedLevelName; } }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        /// <summary>There is no browser to hand the address to: it is printed.</summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            s_quitRequested = true;
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            s_logCallback = handler;
        }
    }

    /// <summary>
    /// The screen's size in pixels, as the host has set it.
    /// </summary>
    public static class Screen
    {
        internal static int s_width = 960;
        internal static int s_height = 640;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static float dpi { get { return 160f; } }
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
