// Stand-in for UnityEngine.Debug: messages go to the console (and to a callback registered with Application).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity also defines Assert as 1; this stub has no such member.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    /// <summary>
    /// Writes the scripts' messages to the console.
    /// </summary>
    public static class Debug
    {
        internal static bool s_isDebugBuild;

        public static bool isDebugBuild { get { return s_isDebugBuild; } }

        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log) Console.Out.WriteLine(text);
            else Console.Out.WriteLine(type + ": " + text);
            Application.LogCallback cb = Application.s_logCallback;
            if (cb != null) cb(text, stackTrace ?? string.Empty, type);
        }

        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }

        /// <summary>
        /// Internal here; Unity's Debug.LogException is public.
        /// </summary>
        internal static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }
    }
}
