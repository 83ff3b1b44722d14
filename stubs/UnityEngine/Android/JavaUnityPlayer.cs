// Stand-in for the Java class com.unity3d.player.UnityPlayer and its current activity: runOnUiThread runs the runnable.
namespace UnityEngine
{
    /// <summary>
    /// com.unity3d.player.UnityPlayer: holds the game's activity.
    /// </summary>
    internal sealed class JavaUnityPlayer
    {
        static readonly JavaActivity s_activity = new JavaActivity();

        public static JavaActivity currentActivity { get { return s_activity; } }
    }

    /// <summary>
    /// The game's Android activity. Runnables handed to the UI thread run at once, in the caller's thread.
    /// </summary>
    internal sealed class JavaActivity
    {
        public void runOnUiThread(AndroidJavaRunnable runnable)
        {
            runnable();
        }
    }
}
