// Stand-in for Unity's engine (UnityEngine): touches, mouse and keys, fed by the host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        /// <summary>The touches of the current frame (the host sets them).</summary>
        public static readonly List<Touch> Touches = new List<Touch>();

        public static int touchCount => Touches.Count;
        public static Touch GetTouch(int index) => Touches[index];
        public static Touch[] touches => Touches.ToArray();
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static readonly bool[] MouseButtons = new bool[3];
        public static readonly bool[] MouseDown = new bool[3];
        public static readonly bool[] MouseUp = new bool[3];
        public static bool GetMouseButton(int b) => MouseButtons[b];
        public static bool GetMouseButtonDown(int b) => MouseDown[b];
        public static bool GetMouseButtonUp(int b) => MouseUp[b];
        /// <summary>The keys pressed down this frame (the host sets them).</summary>
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
    }

    public enum KeyCode { None, Escape, Space, Return, Backspace }
}
