/*
 * Loads the image file saved at Screenshotter.valvitoPath under the persistent data folder when
 * the object starts, and shows it as a centred sprite on the assigned SpriteRenderer, scaled to
 * the screen size.
 */
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class ValvitoLoadPic : MonoBehaviour
{

    public SpriteRenderer image;
    /// <summary>
    /// Static, and overwritten with the forward-slash path on each load.
    /// </summary>
    public static string iosPicUrl;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Load());
    }
    IEnumerator Load()
    {
        Debug.Log(Screenshotter.valvitoPath);
        
        StringBuilder MyStringBuilder = new StringBuilder();
        MyStringBuilder.Append(Application.persistentDataPath);
        MyStringBuilder.Append("/"+Screenshotter.valvitoPath);
        string myPath = MyStringBuilder.ToString();
        Debug.Log(myPath);

        // The forward-slash form is kept for other code before the separators are rewritten for
        // the file URL on Windows.
        iosPicUrl = myPath;
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            myPath = Regex.Replace(myPath, "/", "\\\\");
        WWW www = new WWW("file://" + myPath);

        yield return www;
        // On a load error the sprite is left unchanged.
        if (www != null && string.IsNullOrEmpty(www.error))
        {
			Texture2D newTex = www.texture;
            Sprite newSprite = Sprite.Create(newTex, new Rect(0, 0, newTex.width, newTex.height), new Vector2(0.5f, 0.5f));
            image.sprite = newSprite;
            // Scale follows screen size: a 1200x1000 screen gives 0.5 on both axes.
            image.gameObject.transform.localScale = new Vector2(600.0f/Screen.width, 500.0f/Screen.height);
        }
    }
}
