/*
 * Closes the options panel and restores the time scale to 1, undoing the pause set when options
 * opened.
 */
using UnityEngine;

public class BtnCloseOption : MonoBehaviour {

	public GameObject Panel_Options;
	
	void OnClick () 
	{
		Time.timeScale = 1;
		Panel_Options.SetActive(false);
	}
}
