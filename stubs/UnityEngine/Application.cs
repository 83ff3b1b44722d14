// Stand-in for UnityEngine.Application and UnityEngine.Screen: paths from the host's settings, play state, level loading, URL opening, quitting, screen size.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The running program as the scripts see it.
    /// </summary>
    public static class Application
    {
        internal static string s_dataPath = string.Empty;
        internal static string s_streamingAssetsPath = string.Empty;
        internal static string s_persistentDataPath = string.Empty;
        internal static string s_loadedLevelName = string.Empty;
        internal static bool s_quitRequested;
        internal static LogCallback s_logCallback;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static string dataPath { get { return s_dataPath; } }
        public static string streamingAssetsPath { get { return s_streamingAssetsPath; } }
        public static string persistentDataPath { get { return s_persistentDataPath; } }

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }

        public static string loadedLevelName { get { return s_loadedLevelName; } }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Loads a level of the build (as the host listed them with EngineHost.AddLevel) at the end of the frame: every
        /// object not kept with DontDestroyOnLoad is destroyed, then the level's objects are made.
        /// </summary>
        public static void LoadLevel(string name)
        {
            EngineHost.RequestLevel(EngineHost.LevelIndex(name), name);
        }

        public static void LoadLevel(int index)
        {
            EngineHost.RequestLevel(index, index.ToString());
        }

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
    }
}
