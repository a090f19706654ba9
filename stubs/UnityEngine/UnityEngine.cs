// Stand-in for the Unity engine, not the engine itself: only the members that the plug-in uses.
// Nothing is rendered; GUI.Label prints what would be on screen. The game stand-in sets the
// screen size and the frame time.
using System;

namespace UnityEngine
{
    public class MonoBehaviour
    {
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight,
    }

    public struct Color
    {
        public float r, g, b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color white => new Color(1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f);
        public static Color red => new Color(1f, 0f, 0f);
        public static Color green => new Color(0f, 1f, 0f);
        public static Color blue => new Color(0f, 0f, 1f);
        public static Color yellow => new Color(1f, 1f, 0f);
        public static Color cyan => new Color(0f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // Prints one line for each label instead of drawing it
        public static void Label(Rect position, string text, GUIStyle style)
        {
            Color c = style.normal.textColor;
            Console.WriteLine(FormattableString.Invariant(
                $"\"{text}\" at {position.x},{position.y} {position.width}x{position.height} {style.alignment} size {style.fontSize} RGB({c.r:0.00}, {c.g:0.00}, {c.b:0.00})"));
        }
    }

    public static class Screen
    {
        public static int width, height;
    }

    public static class Time
    {
        public static float unscaledDeltaTime;
    }
}
