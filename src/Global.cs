using UnityEngine;

/// <summary>
/// 指定场景名
/// </summary>
public class Global
{
    /// <summary>
    /// Scene name of the garden; it must match the scene's name in the build.
    /// </summary>
    public const string CenterCity = "Huayuan";//花园

}
