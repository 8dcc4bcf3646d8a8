using Beldero.Utils;
using UnityEngine;

/// <summary>
/// Settings of the drawing analysis: the marker (colour or eraser), how long zones fade and how long
/// a finished zone waits before it is accepted, and the analysis resolution.
/// </summary>
public class ContourAnalyzisSettings : MonoBehaviourSingleton<ContourAnalyzisSettings>
{
    public float ZoneFadeDuration = 1f;
    public float ZoneFadeDurationArrow = 0.3f;
    public float DelayBeforeAccept = 1f;
    public Color32 MarkerColor = new Color32(255, 255, 255, 255);
    public bool MarkerIsEraser;
    public float SpatialResolution = 0.25f;
    public float SpatialResolutionMax = 0.5f;

    /// <summary>
    /// Screen pixels per centimetre (160 dpi when the screen does not say).
    /// </summary>
    public float PixelsPerCm
    {
        get { return (Screen.dpi > 0f ? Screen.dpi : 160f) / 2.54f; }
    }
}
