/*
 * Dismisses the restart prompt and leaves the current save untouched.
 */
using UnityEngine;

public class BtnNoRestart : MonoBehaviour {

	public GameObject Panel_Restart;
	
	void OnClick()
	{
		Panel_Restart.SetActive(false);
	}
}
