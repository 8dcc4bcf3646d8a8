using UnityEngine;

/// <summary>
/// Unity helpers of the framework: settings assets from Resources and the platform the app runs on.
/// </summary>
public static class MgUnityHelper
{
    /// <summary>
    /// Loads the asset Resources/subPath+name (ext is the asset file's extension, which Resources
    /// leaves out); when there is none, a new empty one is made.
    /// </summary>
    public static T CreateFromResources<T>(string subPath, string name, string ext) where T : ScriptableObject
    {
        T asset = Resources.Load(subPath + name, typeof(T)) as T;
        if (asset == null)
        {
            Debug.LogWarning("MgUnityHelper: no " + subPath + name + ext + " in Resources, a new " + typeof(T).Name + " is made");
            asset = ScriptableObject.CreateInstance<T>();
        }
        return asset;
    }

    public static RuntimePlatform GetRuntimePlatform()
    {
        return Application.platform;
    }
}
