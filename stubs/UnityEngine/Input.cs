// Engine stand-in: UnityEngine.Input (keys, mouse button 0 and one touch, fed by EngineHost for each frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, float> held = new Dictionary<KeyCode, float>();   // key -> release time
        static readonly List<KeyValuePair<KeyCode, float>> pendingHolds = new List<KeyValuePair<KeyCode, float>>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        static bool pointerDownPending;
        static bool pointerUpPending;
        static Vector3 pendingPosition;
        static bool mouseHeld;
        static bool mouseDown;
        static bool mouseUp;
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) { return held.ContainsKey(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        /// <summary>
        /// Only button 0 is ever reported here, so buttons 1 and 2 always give false; Unity reports
        /// all three mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        public static bool anyKey { get { return held.Count > 0 || mouseHeld; } }

        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

        // EngineHost's side: what the coming frames get.

        internal static void HoldKey(KeyCode key, float seconds)
        {
            pendingHolds.Add(new KeyValuePair<KeyCode, float>(key, seconds));
        }

        internal static void PointerDown(Vector3 screenPos)
        {
            pointerDownPending = true;
            pendingPosition = screenPos;
        }

        internal static void PointerUp()
        {
            pointerUpPending = true;
        }

        // Called at the start of each frame, after the clock moved.
        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode key in new List<KeyCode>(held.Keys))
            {
                if (held[key] <= Time.unscaledTime)
                {
                    held.Remove(key);
                    up.Add(key);
                }
            }
            foreach (var hold in pendingHolds)
            {
                if (!held.ContainsKey(hold.Key)) down.Add(hold.Key);
                up.Remove(hold.Key);
                held[hold.Key] = Time.unscaledTime + hold.Value;
            }
            pendingHolds.Clear();

            mouseDown = false;
            mouseUp = false;
            TouchPhase phase = TouchPhase.Stationary;
            if (pointerDownPending)
            {
                pointerDownPending = false;
                mousePosition = pendingPosition;
                phase = mouseHeld ? TouchPhase.Moved : TouchPhase.Began;
                mouseDown = !mouseHeld;
                mouseHeld = true;
            }
            else if (pointerUpPending && mouseHeld)
            {
                pointerUpPending = false;
                mouseHeld = false;
                mouseUp = true;
                phase = TouchPhase.Ended;
            }
            else
            {
                pointerUpPending = false;
            }

            if (mouseHeld || mouseUp)
            {
                // While the pointer is held, or in the frame it is released, it shows up as one
                // touch here; Unity does not report a mouse press as a touch.
                touchList = new[] { new Touch { position = new Vector2(mousePosition.x, mousePosition.y), phase = phase } };
            }
            else
            {
                touchList = new Touch[0];
            }
        }

        internal static void Reset()
        {
            held.Clear();
            pendingHolds.Clear();
            down.Clear();
            up.Clear();
            pointerDownPending = pointerUpPending = false;
            mouseHeld = mouseDown = mouseUp = false;
            mousePosition = Vector3.zero;
            touchList = new Touch[0];
        }
    }
}
