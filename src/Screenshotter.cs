using System;
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Grabs the screen at the end of the frame and writes it as a PNG under persistentDataPath.
/// ScreenshotEncodingState is 0 when idle, 1 while waiting for the frame to end and 2 while
/// encoding; a grab for the photo view records its file in valvitoPath/valvitoFileName and raises
/// valvitoHasPic once the file is written.
/// </summary>
public class Screenshotter : MonoBehaviour
{
    public static int ScreenshotEncodingState;
    public static string valvitoPath;
    public static string valvitoFileName;
    public static bool valvitoHasPic;

    /// <summary>
    /// folder is relative to persistentDataPath and ends with '/' ("Screenshots/").
    /// </summary>
    public void GrabFrame(string folder, bool forPhotoView)
    {
        if (ScreenshotEncodingState != 0)
        {
            return;
        }
        ScreenshotEncodingState = 1;
        StartCoroutine(Grab(folder, forPhotoView));
    }

    IEnumerator Grab(string folder, bool forPhotoView)
    {
        yield return new WaitForEndOfFrame();
        Texture2D shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        shot.Apply();
        ScreenshotEncodingState = 2;
        byte[] png = shot.EncodeToPNG();
        Destroy(shot);
        string fileName = "Screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff", CultureInfo.InvariantCulture) + ".png";
        string dir = Path.Combine(Application.persistentDataPath, folder);
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, fileName), png);
        ScreenshotEncodingState = 0;
        if (forPhotoView)
        {
            valvitoFileName = fileName;
            valvitoPath = folder + fileName;
            valvitoHasPic = true;
        }
    }

    void OnDestroy()
    {
        // A grab cut short by the object's end must not leave the state busy.
        ScreenshotEncodingState = 0;
    }
}
