/// <summary>
/// Depth of a window: the index into CameraManage.m_allUI (Camera0 for UI, Camera1 for First).
/// </summary>
public enum EUIDepth
{
    UI = 0,
    First = 1
}
