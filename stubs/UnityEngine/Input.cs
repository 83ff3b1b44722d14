// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchPhase: reports what the host has set, frame by frame.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        F1 = 282
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// One finger on the screen.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Keys, mouse, touches and tilt as the host has set them through EngineHost. "Down" and "Up" hold for the one
    /// frame in which the state changed.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition { get { return EngineHost.s_mousePosition; } }
        public static bool GetMouseButton(int button) { return EngineHost.s_mousePrev[button]; }
        public static bool GetMouseButtonDown(int button) { return EngineHost.s_mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return EngineHost.s_mouseUp[button]; }
        public static bool GetKey(KeyCode key) { return EngineHost.s_keysPrev.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return EngineHost.s_keysDown.Contains(key); }
        public static int touchCount { get { return EngineHost.s_touches.Length; } }
        public static Touch GetTouch(int index) { return EngineHost.s_touches[index]; }
        public static Vector3 acceleration { get { return EngineHost.s_acceleration; } }
    }
}
