// Stand-in for the Unity engine (a host program, not rebuilt here): immediate-mode GUI. Nothing is
// rendered; every control drawn in a frame is recorded with its screen rect, so the host can list
// the screen, and a click (the frame in which finger 0 is lifted) goes to the first enabled button
// or grid cell drawn under it. A window lies on top: where one was drawn, only its own controls
// take the click.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal,
        Bold
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight
    }

    public class Font : Object
    {
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public RectOffset padding = new RectOffset();
        public RectOffset border = new RectOffset();
        public Vector2 contentOffset;
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle box = new GUIStyle();
        public GUIStyle button = new GUIStyle();
    }

    /// <summary>One control drawn in a frame: kind, rect on screen, text or texture name, enabled.</summary>
    public class GUIControl
    {
        public string kind;
        public Rect rect;
        public string text;
        public bool enabled;
    }

    public class Event
    {
        private static Event instance = new Event();

        public static Event current { get { return instance; } }

        public Vector2 mousePosition
        {
            get { return Input.pointer - GUI.offset; }
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin defaultSkin = new GUISkin();
        private static GUISkin currentSkin = defaultSkin;
        private static List<GUIControl> drawing = new List<GUIControl>();
        private static bool eventUsed;
        private static List<Rect> windows = new List<Rect>();
        private static List<Rect> lastWindows = new List<Rect>();
        private static int inWindow;
        internal static Vector2 offset;

        public static bool enabled = true;
        public static bool changed;

        /// <summary>The controls of the last finished frame.</summary>
        public static List<GUIControl> LastFrame = new List<GUIControl>();

        public static GUISkin skin
        {
            get { return currentSkin; }
            set { currentSkin = value ?? defaultSkin; }
        }

        internal static void Reset()
        {
            defaultSkin = new GUISkin();
            currentSkin = defaultSkin;
            LastFrame = new List<GUIControl>();
            drawing = new List<GUIControl>();
            windows = new List<Rect>();
            lastWindows = new List<Rect>();
        }

        internal static void BeginFrame()
        {
            drawing = new List<GUIControl>();
            eventUsed = false;
        }

        internal static void BeforeOnGUI()
        {
            currentSkin = defaultSkin;
            enabled = true;
            changed = false;
            offset = Vector2.zero;
            GUILayout.areas.Clear();
        }

        internal static void EndFrame()
        {
            LastFrame = drawing;
            lastWindows = windows;
            windows = new List<Rect>();
        }

        internal static GUIControl Record(string kind, Rect rect, string text)
        {
            GUIControl c = new GUIControl();
            c.kind = kind;
            c.rect = new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height);
            c.text = text ?? string.Empty;
            c.enabled = enabled;
            drawing.Add(c);
            return c;
        }

        private static string Name(Texture image)
        {
            return "[" + (image == null ? string.Empty : image.name) + "]";
        }

        private static bool Clicked(GUIControl c)
        {
            if (!c.enabled || eventUsed || !Input.clicked || !c.rect.Contains(Input.pointer))
                return false;
            if (inWindow == 0 && lastWindows.Exists(r => r.Contains(Input.pointer)))
                return false;
            eventUsed = true;
            changed = true;
            return true;
        }

        public static bool Button(Rect position, string text)
        {
            return Clicked(Record("button", position, text));
        }

        public static bool Button(Rect position, Texture image)
        {
            return Clicked(Record("button", position, Name(image)));
        }

        public static void Label(Rect position, string text)
        {
            Record("label", position, text);
        }

        public static void Box(Rect position, string text)
        {
            Record("box", position, text);
        }

        /// <summary>
        /// Unlike Unity's GUI.Window, which returns where the window now is and so can differ after
        /// it is dragged, this always returns clientRect unchanged.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            windows.Add(Record("window", clientRect, text).rect);
            Vector2 saved = offset;
            offset = new Vector2(offset.x + clientRect.x, offset.y + clientRect.y);
            inWindow++;
            try
            {
                func(id);
            }
            finally
            {
                offset = saved;
                inWindow--;
            }
            return clientRect;
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
        {
            return Grid(position, selected, texts, xCount);
        }

        public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount)
        {
            string[] names = new string[images.Length];
            for (int i = 0; i < images.Length; i++)
                names[i] = Name(images[i]);
            return Grid(position, selected, names, xCount);
        }

        private static int Grid(Rect position, int selected, string[] texts, int xCount)
        {
            int rows = (texts.Length + xCount - 1) / xCount;
            float w = position.width / xCount;
            float h = position.height / rows;
            int result = selected;
            for (int i = 0; i < texts.Length; i++)
            {
                Rect cell = new Rect(position.x + w * (i % xCount), position.y + h * (i / xCount), w, h);
                if (Clicked(Record(i == selected ? "grid*" : "grid", cell, texts[i])))
                    result = i;
            }
            return result;
        }
    }

    public static class GUILayout
    {
        internal static Stack<Rect> areas = new Stack<Rect>();

        public static void BeginArea(Rect screenRect)
        {
            areas.Push(screenRect);
        }

        public static void EndArea()
        {
            if (areas.Count > 0)
                areas.Pop();
        }

        /// <summary>
        /// Unity returns the scroll position as moved by the user's scrolling; this stub returns
        /// the value it is given.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        /// <summary>
        /// This and the other empty GUILayout methods here arrange nothing, unlike Unity, which
        /// lays out the controls drawn between them.
        /// </summary>
        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void FlexibleSpace()
        {
        }

        /// <summary>
        /// Unity gives each layout label its own rect in the flow; here every label is recorded
        /// with the whole innermost area, or with the whole screen outside any area.
        /// </summary>
        public static void Label(string text)
        {
            GUI.Record("label", areas.Count > 0 ? areas.Peek() : new Rect(0f, 0f, Screen.width, Screen.height), text);
        }
    }
}
