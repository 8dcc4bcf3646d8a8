using UnityEngine;

/// <summary>
/// Common helpers: the local address of another app, its store page, and a plane fitted to a camera.
/// </summary>
public static class MgCommonUtils
{
    /// <summary>
    /// What the device opens an installed app by: the package name on Android, its URL scheme
    /// elsewhere.
    /// </summary>
    public static string GetAppLocalUri(string appId)
    {
        return Application.platform == RuntimePlatform.Android ? appId : appId + "://";
    }

    /// <summary>
    /// Opens the store page of the app.
    /// </summary>
    public static void GetAppInStore(string appId)
    {
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer
            ? "itms-apps://itunes.apple.com/app/id" + appId
            : "market://details?id=" + appId);
    }

    /// <summary>
    /// Places obj distance in front of camera, facing it and scaled (as a 1x1 quad) to fill its
    /// view, and shows or hides its renderer.
    /// </summary>
    public static void SetObjectPlane(GameObject obj, bool visible, Camera camera, float distance)
    {
        if (obj == null || camera == null)
        {
            return;
        }
        Transform cam = camera.transform;
        float height = camera.orthographic
            ? 2f * camera.orthographicSize
            : 2f * distance * (float)System.Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        obj.transform.position = cam.position + cam.forward * distance;
        obj.transform.rotation = cam.rotation;
        obj.transform.localScale = new Vector3(height * camera.aspect, height, 1f);
        Renderer renderer = obj.GetComponent<Renderer>();
        if (renderer != null)
        {
            renderer.enabled = visible;
        }
    }
}
