/*
 * Backs out of difficulty selection to the main menu panel.
 */
using UnityEngine;

public class BtnReturnMenu : MonoBehaviour {

	public GameObject Panel_Menu;
	public GameObject Panel_Difficulty;
	
	void OnClick()
	{
		Panel_Difficulty.SetActive(false);
		Panel_Menu.SetActive(true);
	}
}
