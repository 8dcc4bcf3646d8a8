using UnityEngine;
using UnityEngine.UI;

public class debugResol : MonoBehaviour
{
    public ContourAnalyzisSettings cas;
    private GUIStyle _labelStyle;
    // Use this for initialization
    void Start()
    {

        // The style is made in Start, so an OnGUI call before Start would see null.
        _labelStyle = new GUIStyle();
        _labelStyle.fontSize = 24;
        _labelStyle.normal.textColor = Color.blue;
    }

    void OnGUI()
    {
        // Needs cas assigned in the Inspector, otherwise OnGUI throws every frame.
        GUILayout.Label($"                     sr {cas.SpatialResolution} src {cas.SpatialResolutionMax} ppc {cas.PixelsPerCm}", _labelStyle);
    }
}
