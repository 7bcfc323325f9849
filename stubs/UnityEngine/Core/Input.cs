// Stand-in for the Unity engine: Input and Screen, holding what the player or a test feeds them.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3];
        static readonly bool[] mouseDown = new bool[3];

        /// <summary>
        /// Unity's touches is read-only and filled by the device; here a test assigns it, and
        /// touchCount and GetTouch both read this array.
        /// </summary>
        public static Touch[] touches { get; set; } = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static Vector3 acceleration { get; set; }

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return keysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return mouseHeld[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouseDown[button];
        }

        // Feeds a key press or release for the current frame.
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && keysHeld.Add(key))
            {
                keysDown.Add(key);
            }
            else if (!held && keysHeld.Remove(key))
            {
                keysUp.Add(key);
            }
        }

        public static void SetMouseButton(int button, bool held)
        {
            mouseDown[button] = held && !mouseHeld[button];
            mouseHeld[button] = held;
        }

        // Clears the one-frame states (key down/up, mouse down) once a frame is over.
        public static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            for (int i = 0; i < mouseDown.Length; i++)
            {
                mouseDown[i] = false;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width, height and dpi are read-only and come from the display; here they
        /// are settable and start from fixed defaults.
        /// </summary>
        public static int width { get; set; } = 1280;

        public static int height { get; set; } = 720;

        public static float dpi { get; set; } = 160f;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static int sleepTimeout { get; set; }
    }
}
