/*
 * Pauses the game by setting the time scale to 0, then shows the options panel.
 */
using UnityEngine;

public class BtnOptions : MonoBehaviour {

	public GameObject Panel_Options;
	
	void OnClick () 
	{
		Time.timeScale = 0;
		Panel_Options.SetActive(true);
	}
}
