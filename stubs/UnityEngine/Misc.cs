// Stand-in for the Unity engine (plain): time, input, debug output and the Android activity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)(PlayerLoop.frame * 0.02d);
        /// <summary>
        /// Every frame lasts exactly 0.02 seconds here, unlike Unity, where deltaTime follows the
        /// real frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode { A, D, S, W, Escape, LeftArrow, RightArrow, UpArrow, DownArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public TouchPhase phase; public Vector2 position; }

    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new(), keysHeld = new();
        public static readonly HashSet<int> mouseDown = new(), mouseUp = new();
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static Vector3 acceleration { get; set; }
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => mouseUp.Contains(button);
        /// <summary>
        /// The axis name is ignored and the value always comes from A/D and the left and right
        /// arrows, unlike Unity, which reads the named axis from its input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) => (Held(KeyCode.D, KeyCode.RightArrow) ? 1 : 0) - (Held(KeyCode.A, KeyCode.LeftArrow) ? 1 : 0);
        static bool Held(KeyCode a, KeyCode b) => keysHeld.Contains(a) || keysHeld.Contains(b);
        internal static void Clear(bool all)
        {
            keysDown.Clear(); mouseDown.Clear(); mouseUp.Clear(); touches = new Touch[0];
            if (all) { keysHeld.Clear(); mousePosition = acceleration = Vector3.zero; }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args) => Console.WriteLine("[activity] " + methodName + "(" + string.Join(", ", args) + ")");
        public void Dispose() { }
    }
    public class AndroidJavaClass : IDisposable
    {
        readonly string name;
        public AndroidJavaClass(string className) => name = className;
        public T GetStatic<T>(string fieldName) => name == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? (T)(object)new AndroidJavaObject() : default;
        public void Dispose() { }
    }
}
