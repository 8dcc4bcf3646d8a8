/*
 * Resumes the saved game through the Levels component, then hides the main menu panel, its
 * background and the title.
 */
using UnityEngine;

public class BtnContinue : MonoBehaviour {

	public GameObject Panel_Menu;
	
	public GameObject MenuBG;
	public GameObject Title;
	
	private Levels LevelsSc;
	public GameObject Levels;
	
	void OnClick () 
	{
		LevelsSc = (Levels)Levels.GetComponent("Levels");
		LevelsSc.continueGame();
		
		Panel_Menu.SetActive(false);
		
		MenuBG.SetActive(false);
		Title.SetActive(false);
	}
}
