/*
 * Confirms the restart: it opens difficulty selection and hides both the menu and the prompt.
 */
using UnityEngine;

public class BtnYesRestart : MonoBehaviour {

	public GameObject Panel_Menu;
	public GameObject Panel_Restart;
	public GameObject Panel_Difficulty;
	
	void OnClick()
	{
		Panel_Difficulty.SetActive(true);

		Panel_Menu.SetActive(false);
		Panel_Restart.SetActive(false);
	}
}
