// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUILayer) as called from OnGUI: nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
        public static string TextArea(Rect position, string text) { return text; }
    }

    public sealed class GUILayer : Behaviour { }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style) { }
    }
}
