// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUILayer) as called from OnGUI: nothing is drawn; a
// button is pressed in the frame the left mouse button comes up over it.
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
        // GUI space runs from the top left of the screen.
        public static bool Button(Rect position, string text)
        {
            return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        }
        public static string TextArea(Rect position, string text) { return text; }
    }

    public sealed class GUILayer : Behaviour { }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style) { }
    }
}
