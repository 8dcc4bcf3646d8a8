using UnityEngine;

/// <summary>
/// Asks the device about other apps. Here the device has no other app installed, so AppIsInstalled
/// is false and OpenApp only logs.
/// </summary>
public static class SysUtilsProxy
{
    public static bool AppIsInstalled(string appUri)
    {
        return false;
    }

    public static void OpenApp(string appUri, bool newTask)
    {
        Debug.Log("SysUtilsProxy.OpenApp: " + appUri);
    }
}
