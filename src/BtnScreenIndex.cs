/*
 * Acts as one level-select entry. On enable, it reads saved progress to decide whether its level
 * is unlocked, and shows its second child only while the entry is locked. On click, an unlocked
 * entry, or any entry in a development build, hides the menu panels and loads its level.
 */
using UnityEngine;

public class BtnScreenIndex : MonoBehaviour {

	public GameObject Panel_Index;
	public GameObject Panel_Menu;
	public GameObject Panel_Difficulty;
	public GameObject Panel_Options;
	public GameObject Menu_BG;
	public GameObject Title;
	
	
	/// <summary>
	/// One-based level number; Levels receives Level_index - 1 as the array index.
	/// </summary>
	public int Level_index;
	private bool canLoadLevel;
	
	private Levels LevelsSc;
	public GameObject Levels;
	
	void OnEnable()
	{
		// Once the story is marked finished, every entry unlocks regardless of progress.
		if(PlayerPrefs.GetString("Story_Finish")=="True")
		{
			canLoadLevel = true;
			transform.GetChild(1).gameObject.SetActive(false);
		}	
		else if(PlayerPrefs.HasKey("Level_Max") && PlayerPrefs.GetInt("Level_Max") >= Level_index -1)
		{
			canLoadLevel = true;
			transform.GetChild(1).gameObject.SetActive(false);
		}
		else
		{
			canLoadLevel = false;
			transform.GetChild(1).gameObject.SetActive(true);
		}
	}
	
	void OnClick () 
	{
		// Development builds bypass the lock.
		if(canLoadLevel || Debug.isDebugBuild)
		{
			Panel_Index.SetActive(false);
			
			Panel_Menu.SetActive(false);
			Panel_Difficulty.SetActive(false);
			Panel_Options.SetActive(false);
			Menu_BG.SetActive(false);
			Title.SetActive(false);
			
			// Time is resumed in case the options panel paused it.
			Time.timeScale = 1;
			LevelsSc = (Levels)Levels.GetComponent("Levels");
			LevelsSc.LoadLevel(Level_index-1);
		}
	}
}
