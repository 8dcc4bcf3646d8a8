/*
 * Fades a material's alpha in, holds it, then fades it out. Depending on Type, another scene is
 * loaded either at full opacity or after the fade-out. Update moves the alpha by FadeSpeed per
 * second, and OnGUI checks the 1 and 0 limits to change state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MelrovikLogo : MonoBehaviour
{
	public string LevelToLoad = string.Empty;

	public float FadeSpeed = 0.3f;
	public float WaitTime = 0.5f;

	public Texture2D SplashLogo;
	public Material M;
	public bool WaitForInput = true;
	public SplashType Type;

	private FadeStatus mStatus;
	private float mAlpha;
	private float mFadeInFinishedTime;
	private Camera mCam;
	private GameObject mCamObj;
	private Rect mSplashLogoPos;
	private bool LevelisLoaded = false;

	void  Start ()
	{
		mCam = Camera.main;
		mCamObj = Camera.main.gameObject;

		if (SceneManager.sceneCountInBuildSettings <= 1 || LevelToLoad == string.Empty) {
			Debug.Log ("There is not have the level to load please check again");
			return;
		}
	}
	void  Update ()
	{
		// mAlpha can pass the 0..1 range for a frame before OnGUI catches it, so the colour is
		// clamped. The status starts at FadeIn because its default value is 0.
		M.color = new Color (1f, 1f, 1f, Mathf.Clamp (mAlpha, 0, 1));
		switch (mStatus) {
		case FadeStatus.FadeIn:
			mAlpha += FadeSpeed * Time.deltaTime;
			break;
					
		case FadeStatus.FadeOut:
			mAlpha -= FadeSpeed * Time.deltaTime;
			break;
					
		case FadeStatus.FadeWait:
			// With WaitTime 0.5, the fade-out starts half a second after OnGUI recorded full
			// opacity.
			if (Time.time > mFadeInFinishedTime + WaitTime) {
				mStatus = FadeStatus.FadeOut;
            }
			break;
		}
	}
			
	void  OnGUI ()
	{
		if (M != null) {
			if (mAlpha > 1f) {
				mStatus = FadeStatus.FadeWait;
				mFadeInFinishedTime = Time.time;
				mAlpha = 1f;
				if (Type == SplashType.LoadLevelThenFadeOut) {
					mCam.depth = -1000;
					Application.LoadLevel (LevelToLoad);
				}
			}
			if (mAlpha < 0f) {
				if (Type == SplashType.FadeOutThenLoadLevel) {
					Application.LoadLevel (LevelToLoad);
				} else {
					// When no scene load follows, the splash camera object and this component are
					// removed once the logo has fully faded out.
					Destroy (mCamObj);
					Destroy (this);
				}
			}
		}
	}
			
	void  OnLevelWasLoaded (int index)
	{
		if (LevelisLoaded) {
			Destroy (mCam.GetComponent<AudioListener> ());
			Destroy (mCam.GetComponent<GUILayer> ());
		}
	}
	public enum FadeStatus :int
	{
		FadeIn = 0,
		FadeWait = 1,
		FadeOut = 2
	}
	
	public enum SplashType
	{
		LoadLevelThenFadeOut,
		FadeOutThenLoadLevel
	}
}
