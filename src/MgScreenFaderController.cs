using Mage.Effects;
using UnityEngine;

/// <summary>
/// The full-screen fade: Run starts covering the screen (OutContinued, and it stays covered) or
/// uncovering it (In) over a duration of game time; Stop clears it at once. Nothing is drawn; alpha
/// is the cover's opacity now.
/// </summary>
public static class MgScreenFaderController
{
    static MageAppFadingMode _mode = MageAppFadingMode.In;
    static float _start;
    static float _duration;

    public static void Run(MageAppFadingMode mode, float duration)
    {
        _mode = mode;
        _start = Time.time;
        _duration = duration;
    }

    public static void Stop()
    {
        Run(MageAppFadingMode.In, 0f);
    }

    /// <summary>
    /// 0 when the screen is clear, 1 when it is covered.
    /// </summary>
    public static float alpha
    {
        get
        {
            float t = _duration > 0f ? Mathf.Clamp01((Time.time - _start) / _duration) : 1f;
            return _mode == MageAppFadingMode.OutContinued ? t : 1f - t;
        }
    }
}
