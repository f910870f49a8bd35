// Stand-in for UnityEngine's immediate-mode GUI, GUI and GUISkin (Unity is not on this machine):
// the engine calls OnGUI once a frame; a button is clicked when the stand-in mouse is released
// over it; labels keep their texts; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUISkin : Object
    {
    }

    public static class GUI
    {
        static readonly List<string> _labels = new List<string>();

        public static GUISkin skin { get; set; }

        /// <summary>The stand-in's own: the texts of the labels drawn in the last OnGUI pass.</summary>
        public static string[] StandInLabels { get { return _labels.ToArray(); } }

        internal static void BeginFrame() { _labels.Clear(); }

        // GUI rectangles count from the top left corner, the mouse from the bottom left.
        public static bool Button(Rect position, string text)
        {
            float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
            return Input.GetMouseButtonUp(0) && x >= position.x && x < position.x + position.width
                && y >= position.y && y < position.y + position.height;
        }

        public static void Label(Rect position, string text) { _labels.Add(text); }
    }
}
