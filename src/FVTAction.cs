/// <summary>
/// What the full-version switch prompt is asked to do (the fvtAction event of FVTSwitchAppController).
/// </summary>
public enum FVTAction
{
    CreateUIView,
    CloseUIView,
    OpenApp,
}
