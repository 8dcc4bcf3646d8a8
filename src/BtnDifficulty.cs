/*
 * Starts a fresh game at the chosen difficulty: hides the menu art, shows the HUD, clears saved
 * per-level progress, stores the difficulty, then asks Levels to start a new game.
 */
using UnityEngine;

public class BtnDifficulty : MonoBehaviour {

	public enum DifficultyEnum {Facile, Normal, Difficile };
	
	public GameObject Panel_Difficulty;
	public GameObject Panel_HUD;
	
	public GameObject MenuBG;
	public GameObject Title;
	
	private Levels LevelsSc;
	public GameObject Levels;
	
	public DifficultyEnum Difficulty;
	
	void OnClick () 
	{
		LevelsSc = (Levels)Levels.GetComponent("Levels");
		
		MenuBG.SetActive(false);
		Title.SetActive(false);
		
		Panel_Difficulty.SetActive(false);
		Panel_HUD.SetActive(true);
		
		// An existing story flag is set back to "False", so the menu treats this run as
		// unfinished.
		if(PlayerPrefs.HasKey("Story_Finish"))
		{
			PlayerPrefs.SetString("Story_Finish","False");
		}
		
		for(int i=0; i<LevelsSc.levels.Length; i++)
		{
			PlayerPrefs.DeleteKey("Ho_"+i);
			PlayerPrefs.DeleteKey("Puzzle_"+i);
		}
		
		// Saved as the enum index: Facile 0, Normal 1, Difficile 2.
		PlayerPrefs.SetInt("Difficulty",(int)Difficulty);
		PlayerPrefs.Save();
		LevelsSc.startNewGame();
	}
}
