/*
 * Switches from the gallery to a chosen mini-game item behind a screen fade. Run, called by
 * MiniItemController, works in one of two ways. When camera2 is assigned, it sets up the camera2
 * drawing view and picks textures by the index of the menu picture whose name matches the item.
 * Otherwise it later activates the item, its scenario, the drawing GUI and the choice panel. The
 * work runs in nested delayed callbacks: after the fade-out the gallery objects and "Audio:"
 * sources are destroyed, then the fade-in starts, and when it ends the scene is switched.
 * drawNumber keeps the chosen index for other code.
 */
using UnityEngine;
using System.Collections;
public class MiniGameRunner : MonoBehaviour {

	public GameObject	camera2 ;	

	public Texture2D[] myTextureShow;
	public Texture2D[] myTextureDraw;
	public Texture2D[] myTextureA; // ArDrawRevealing

	public GameObject[] menuPic;

	public GameObject planeShow ;
	public GameObject planeDraw ;

	GameObject	gui ;
	GameObject animDrawGUI;

	public GameObject[] completePic;
	public GameObject	returnBtn ;

	public static int  drawNumber ;

	WaitForSeconds ws = new WaitForSeconds (0.1f) ;

	void Start () {
		Debug.Log ("begin");

		HuabiUI.instance.transform.Find ("BtnAR").gameObject.SetActive (true);



		if(camera2!=null)
		{
			// Marks pictures as complete from PlayerPrefs keys "0", "1" and so on that hold
			// "true", so completePic needs at least as many entries as menuPic.
			for(int i=0;i<menuPic.Length;i++)
			{
				if(PlayerPrefs.GetString(i+string.Empty)=="true")
				{
					completePic[i].SetActive (true);
				}

			}

		}

	}
	
	// A new level: the drawing stages go back to their first drawing, the game not started.
	void OnLevelWasLoaded (int level) {
		ScenarioStages.Stage_Draw.OnLevelWasLoaded ();
	}

	// Call from MiniItemController
	public void Run (
		GameObject activeObject, GameObject activeScenario,
		float fadingOutTime, float fadingInTime)
	{
		if (camera2 != null) {
			
			planeDraw.SetActive (true);
			camera2.SetActive (true);

            Debug.Log (activeObject.name) ;
			// myTextureShow, myTextureDraw and myTextureA are indexed in step with menuPic, so a
			// match at index i picks textures i. If no name matches, the textures and drawNumber
			// stay as they were.
			for (int i = 0; i < menuPic.Length; i++) {
				if (activeObject.name == menuPic [i].name) {
					planeShow.GetComponent<Renderer> ().material.mainTexture = myTextureShow [i];
					planeDraw.transform.Find ("Plane (1)").gameObject.GetComponent<Renderer> ().material.mainTexture = myTextureDraw [i];

					// ArDrawRevealing
					DdDrawingPixel.instance.Texture_A = myTextureA [i];

					drawNumber = i;
					Debug.Log (drawNumber);
				}
			}
		}

		gui = GameObject.Find ("GUI");
		animDrawGUI = gui.FindChild ("AnimDrawGUI_New");

		GameObject choiseMode = gui.FindChild ("ChooseScriptMini");


		// Waits 0.1 s past the fade-out so the screen is dark before the gallery objects are
		// destroyed. With the fadingOutTime of 2 from MiniItemController, this fires at 2.1 s.
		StartCoroutine (
			MgCoroutineHelper.WaitThenCallback (
				fadingOutTime + 0.1f,
				delegate {

			Object.Destroy (gui.FindChild ("CPAppBanner"));


			GameObject main = Camera.main.gameObject;

			AudioSource[] allAudioSource = main.GetComponentsInChildren<AudioSource> ();

			foreach (AudioSource source in allAudioSource) {
				if (source && source.name.StartsWith ("Audio:")) {
					Object.Destroy (source.gameObject);
				}
			}

			Object.Destroy(main.FindChild("gallery"));
			Object.Destroy(main.FindChild("mainUIView"));
					
			// The settings panel turns on 3 s after this callback, whatever the fade-in time
			// below.
			StartCoroutine(MgCoroutineHelper.WaitThenCallback(3,()=>{
								
				gui.FindChild("ContourAnalyzisSettings").SetActive(true);
				
			}));


					MgScreenFaderController.Run (Mage.Effects.MageAppFadingMode.In, fadingInTime);

					StartCoroutine (
						MgCoroutineHelper.WaitThenCallback (
							fadingInTime + 0.05f,
							delegate {
				 
								// The switch happens 0.05 s after the fade-in ends. With a
								// fadingInTime of 0.15, that is 0.2 s after the fade-in starts.
								if (camera2 != null) {
									
									//needed if there is another, original camera
									//=> because two event systems
									GameObject.Find ("Main Camera").SetActive (false);
									 
									camera2.SetActive (true);
									returnBtn.SetActive (true);
									
								}else{
									//This code sets up the use of the intermediate screen and controls coloring
									MiniGalleryController.isRunningItem = false;

									 

									// This path clears isRunningItem, so MiniItemController
									// accepts a new start once the item is shown.
									ScenarioStages.Stage_Draw.IsGamestart = true;
									animDrawGUI.SetActive (true);
									
									activeObject.SetActive (true);
									activeScenario.SetActive (true);
									choiseMode.SetActive (true);

									GUI_Reactions_New.canNext=false;

									StartCoroutine(IE());
								}

								Debug.Log(activeObject.name);
								HuabiUI.instance.transform.Find ("BtnAR").gameObject.SetActive (false);



								// Sends the item's name to the current Android activity by calling
								// the Java method named "umengEvent" on it.
								AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
								AndroidJavaObject MelrovikAndroid = jc.GetStatic<AndroidJavaObject>("currentActivity");
								MelrovikAndroid.Call("umengEvent",activeObject.name);


				}));
			}));

	}
	IEnumerator IE()
	{
		yield return ws;
		if (Statue.IsSpeedSimpleDraw) {
			
		}
	}
}
