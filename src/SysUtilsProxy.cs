using UnityEngine;

/// <summary>
/// Asks the device about other apps through the system-utilities plug-in of the phone: whether an
/// app (its package name or URL scheme) is installed, and opening it.
/// </summary>
public static class SysUtilsProxy
{
    const string PluginClass = "com.mage.sysutils.SysUtils";

    public static bool AppIsInstalled(string appUri)
    {
        using (AndroidJavaClass plugin = new AndroidJavaClass(PluginClass))
        {
            return plugin.CallStatic<bool>("appIsInstalled", appUri);
        }
    }

    public static void OpenApp(string appUri, bool newTask)
    {
        using (AndroidJavaClass plugin = new AndroidJavaClass(PluginClass))
        {
            plugin.CallStatic("openApp", appUri, newTask);
        }
    }
}
