/*
 * Loads scenes by name and calls a method on the current Android activity.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartUICountrol : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ReadScenes(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void patriarchControl()
    {
            // Works only in an Android player; it calls the Java method jiazhang on
            // UnityPlayer.currentActivity by name.
            AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jobj = jo.GetStatic<AndroidJavaObject>("currentActivity");
            jobj.Call("jiazhang");
    }
}
