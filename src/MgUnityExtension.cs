using System;
using UnityEngine;

/// <summary>
/// Extensions of the framework: a deep child search that sees inactive objects, and a time stamp for log lines.
/// </summary>
public static class MgUnityExtension
{
    /// <summary>
    /// The first descendant named name, depth first, inactive ones included; null when there is none.
    /// </summary>
    public static GameObject FindChild(this GameObject go, string name)
    {
        foreach (Transform child in go.transform)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
            GameObject found = FindChild(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static string AddTime(this string message)
    {
        return "[" + DateTime.Now.ToString("HH:mm:ss.fff") + "] " + message;
    }
}
