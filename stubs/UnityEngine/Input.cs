// Stand-in for the Unity engine (a host program, not rebuilt here): touch and key input fed by the
// host, the screen, and the application settings the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public enum KeyCode
    {
        Return,
        Escape,
        F10
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        private class Finger
        {
            public Vector2 position;
            public TouchPhase phase;
        }

        private static SortedDictionary<int, Finger> fingers = new SortedDictionary<int, Finger>();
        private static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Vector2 pointer;
        internal static bool clicked;

        internal static void Reset()
        {
            fingers.Clear();
            keys.Clear();
            pointer = Vector2.zero;
            clicked = false;
        }

        /// <summary>Host: finger touches the screen at (x, y), GUI coordinates (origin top left).</summary>
        public static void Press(int finger, float x, float y)
        {
            Finger f = new Finger();
            f.position = new Vector2(x, y);
            f.phase = TouchPhase.Began;
            fingers[finger] = f;
            if (finger == 0)
                pointer = f.position;
        }

        public static void Move(int finger, float x, float y)
        {
            Finger f;
            if (!fingers.TryGetValue(finger, out f))
                return;
            f.position = new Vector2(x, y);
            if (f.phase != TouchPhase.Began)
                f.phase = TouchPhase.Moved;
            if (finger == 0)
                pointer = f.position;
        }

        public static void Release(int finger)
        {
            Finger f;
            if (!fingers.TryGetValue(finger, out f))
                return;
            f.phase = TouchPhase.Ended;
            if (finger == 0)
                clicked = true;
        }

        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
        }

        internal static void EndFrame()
        {
            List<int> ended = new List<int>();
            foreach (KeyValuePair<int, Finger> f in fingers)
            {
                if (f.Value.phase == TouchPhase.Ended)
                    ended.Add(f.Key);
                else
                    f.Value.phase = TouchPhase.Stationary;
            }
            foreach (int id in ended)
                fingers.Remove(id);
            keys.Clear();
            clicked = false;
        }

        public static Vector3 mousePosition
        {
            get { return new Vector3(pointer.x, Screen.height - pointer.y, 0f); }
        }

        public static int touchCount
        {
            get { return fingers.Count; }
        }

        public static Touch GetTouch(int index)
        {
            foreach (KeyValuePair<int, Finger> f in fingers)
            {
                if (index-- > 0)
                    continue;
                Touch t = new Touch();
                t.fingerId = f.Key;
                t.position = new Vector2(f.Value.position.x, Screen.height - f.Value.position.y);
                t.phase = f.Value.phase;
                return t;
            }
            throw new System.ArgumentException("Index out of bounds.");
        }

        private static bool FingerZero(TouchPhase phase)
        {
            Finger f;
            return fingers.TryGetValue(0, out f) && f.phase == phase;
        }

        /// <summary>
        /// Only button 0 can give true here, and only from finger 0; Unity also reports the right
        /// and middle buttons of a real mouse.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && FingerZero(TouchPhase.Began);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && FingerZero(TouchPhase.Ended);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        English
    }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; internal set; }
        public static SystemLanguage systemLanguage { get; internal set; }
        public static string persistentDataPath { get; internal set; }

        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }
    }
}
