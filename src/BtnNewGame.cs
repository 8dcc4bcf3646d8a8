/*
 * Asks for restart confirmation when a level is saved and the story flag reads "False"; otherwise
 * it swaps the menu for difficulty selection.
 */
using UnityEngine;

public class BtnNewGame : MonoBehaviour 
{
	public GameObject Panel_Menu;
	public GameObject Panel_Restart;
	public GameObject Panel_Difficulty;
	
	void OnClick()
	{
		if(PlayerPrefs.HasKey("Level") && PlayerPrefs.GetString("Story_Finish")=="False")
		{
			Panel_Restart.SetActive(true);
		}
		else
		{

			Panel_Difficulty.SetActive(true);

			Panel_Menu.SetActive(false);
		}
	}
}
