/*
 * Proves that a scene can be loaded from a bundle. It downloads the bundle file "testbundle2" with
 * WWW, writes the raw bytes to persistentDataPath, and unloads the first bundle. It then loads the
 * saved copy, loads its assets and switches to scene "TestBundle2". One second later it passes
 * every GameObject to SetShader.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class UseBundle : MonoBehaviour {
	public AssetBundleManifest manifest;
	string scenename = "testbundle2";
	void Start () {
		// The component survives the scene switch, so the coroutine can finish after LoadScene.
		DontDestroyOnLoad(this);
		StartCoroutine (LoadMain (PoolManager.GetBundlePath() + scenename));
	}

	// Update is called once per frame
	void Update () {

	}
	private IEnumerator StartIE(string path){
		string singlepath = PoolManager.GetBundlePath () + path;
		singlepath = "file:///" + singlepath;
		if (!singlepath.EndsWith (PoolManager.Instance.m_strBundleHouzhui)) {
			singlepath += PoolManager.Instance.m_strBundleHouzhui;
		}
		WWW www = new WWW(singlepath);
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			DBG.DEBUG_MSG ("下载 path:" + singlepath + "   时出错");
		}
		AssetBundle assetBundle =  www.assetBundle;
		www.Dispose ();
	}

	private IEnumerator LoadMain(string path){
		if (Application.platform != RuntimePlatform.Android) {
			path = "file:///" + path;
		}
		DBG.DEBUG_MSG ("load Manifest path:" + path);
		yield return new WaitForSeconds (0.1f);
		WWW www = new WWW(path);
		yield return www;

		if (!string.IsNullOrEmpty(www.error)) {
			DBG.DEBUG_MSG("下载 path:" + path + "   时出错");
		}
		DBG.DEBUG_MSG("www.assetBundle:" + www.assetBundle);
		string path2 = Application.persistentDataPath + "/" + scenename;
		System.IO.File.Delete (path2);
		System.IO.File.WriteAllBytes (path2, www.bytes);
		path2 = "file:///" + path2;
		DBG.DEBUG_MSG ("path2:"+path2);

		// Unity refuses to load a bundle that is already loaded, so the first copy is released
		// here, keeping its objects, before the saved copy is loaded.
		www.assetBundle.Unload (false);
		www.Dispose ();
		yield return null;
		WWW www2 = new WWW (path2);

		yield return www2;

		if (www2.error != null) {
			DBG.DEBUG_MSG("下载 path2:" + path2 + "   时出错");
		}
		DBG.DEBUG_MSG("www2.assetBundle:"+www2.assetBundle);
		string[] scenes =  www2.assetBundle.GetAllScenePaths ();
		www2.assetBundle.LoadAllAssets();
		SceneManager.LoadScene ("TestBundle2");
		// LoadScene takes effect on a later frame, so the wait lets the new scene exist before
		// objects are searched.
		yield return new WaitForSeconds (1);

		GameObject[] objs = FindObjectsOfType (typeof(GameObject)) as GameObject[];
		for (int i = 0; i < objs.Length; i++) {
			SetShader (ref objs[i]);
		}
		www2.Dispose ();
	}

	public void SetShader(ref GameObject o)
	{
	}
}
