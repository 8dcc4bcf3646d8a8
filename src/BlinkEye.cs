/*
 * Makes a character blink by swapping open and closed eye objects on a random timer. On enable it
 * resets all four eyes to open at unit scale and restarts a loop: wait secondsMin to secondsMax,
 * show the closed eyes for BlinkTime, then reopen.
 */
using UnityEngine;
using System.Collections;

public class BlinkEye : MonoBehaviour {
	
	public GameObject EyeROpen;
	public GameObject EyeRClose;
	public GameObject EyeLOpen;
	public GameObject EyeLClose;

	Transform oldParent;

	public float secondsMin = 2f;
	public float secondsMax = 5f;
	public float BlinkTime = 0.25f;
	
	void OnEnable()
	{
		AnimationClip clip = GetComponent<Animation>().clip;
 
        // A null curve removes any local-scale curve on the closed eyes, so the clip cannot
        // override the scale reset below.
        clip.SetCurve (GetPath(EyeLClose.transform), typeof(Transform), "m_LocalScale", null);
		clip.SetCurve (GetPath(EyeRClose.transform), typeof(Transform), "m_LocalScale", null);
 
		EyeROpen.SetActive (true);
		EyeLOpen.SetActive (true);
		EyeLClose.SetActive (false);
		EyeRClose.SetActive (false);

		EyeROpen.transform.localScale = new Vector3 (1,1,1);
		EyeLOpen.transform.localScale = new Vector3 (1,1,1);
		EyeLClose.transform.localScale = new Vector3 (1,1,1);
		EyeRClose.transform.localScale = new Vector3 (1,1,1);

		// Stopping first keeps a repeated enable from running two blink loops at once.
		StopCoroutine ("StartBlinkEye");
		StartCoroutine ("StartBlinkEye");
	}
	
	/// <summary>
	/// Walks up the parents to this transform, e.g. EyeL under Head gives Head/EyeL; the target
	/// must lie under this transform.
	/// </summary>
	private string GetPath( Transform transform )
	{
	  string path = string.Empty;
 
	  while( transform != this.transform )
	  {
		path = transform.gameObject.name + "/" + path;
		transform = transform.parent;
	  }
 
	  // avoid the trailing slash
	  path = path.Remove(path.Length - 1);
 
	  return path;
	}

	IEnumerator StartBlinkEye()
    {
        while (true)
        {
			yield return new WaitForSeconds(Random.Range(secondsMin,secondsMax));

			EyeROpen.SetActive (false);
			EyeLOpen.SetActive (false);
			EyeLClose.SetActive (true);
			EyeRClose.SetActive (true);


			yield return new WaitForSeconds(BlinkTime);

			EyeROpen.SetActive (true);
			EyeLOpen.SetActive (true);
			EyeLClose.SetActive (false);
			EyeRClose.SetActive (false);
        }
    }

}
