// Plain stand-in of Unity's API for running the game without the engine: mouse and keys injected by the host, one queued input frame per frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }
    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        enum Kind { Press, Drag, Release, Key }
        static readonly Queue<(Kind kind, Vector3 pos, KeyCode key)> queue = new Queue<(Kind, Vector3, KeyCode)>();
        static bool held, down, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>Where the mouse is, in the board's world units.</summary>
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        /// <summary>Always 0: the host drives the mouse only.</summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");
        public static bool GetKeyUp(KeyCode key) => keys.Contains(key);

        // ---- host-facing: each call queues one input frame ----
        /// <summary>Next free frame: GetMouseButtonDown and GetMouseButton true at pos.</summary>
        public static void Press(Vector3 pos) => queue.Enqueue((Kind.Press, pos, KeyCode.None));
        /// <summary>Next free frame: GetMouseButton true at pos.</summary>
        public static void Drag(Vector3 pos) => queue.Enqueue((Kind.Drag, pos, KeyCode.None));
        /// <summary>Next free frame: GetMouseButtonUp true at pos; the button is no longer held.</summary>
        public static void Release(Vector3 pos) => queue.Enqueue((Kind.Release, pos, KeyCode.None));
        /// <summary>Next free frame: GetKeyUp true for the key.</summary>
        public static void PressKey(KeyCode key) => queue.Enqueue((Kind.Key, mousePosition, key));

        internal static void BeginFrame()
        {
            if (queue.Count == 0) return;
            var (kind, pos, key) = queue.Dequeue();
            switch (kind)
            {
                case Kind.Press: mousePosition = pos; down = true; held = true; break;
                case Kind.Drag: mousePosition = pos; held = true; break;
                case Kind.Release: mousePosition = pos; up = true; held = false; break;
                case Kind.Key: keys.Add(key); break;
            }
        }

        internal static void EndFrame() { down = up = false; keys.Clear(); }
        internal static void Reset() { queue.Clear(); held = down = up = false; keys.Clear(); mousePosition = Vector3.zero; }
    }
}
