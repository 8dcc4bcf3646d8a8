/*
 * Returns from play to the main menu: it restores normal time, shows the menu, background and
 * title, hides the gameplay and overlay panels, and then deactivates the current level through
 * Levels.
 */
using UnityEngine;

public class BtnRetourMenu : MonoBehaviour {
	
	public GameObject Panel_Menu;
	public GameObject Title;
	public GameObject Panel_Difficulty;
	public GameObject Panel_Options;
	public GameObject MenuBG;
	public GameObject Panel_HUD;
	public GameObject Panel_HO;
	public GameObject Panel_Game;
	public GameObject Panel_Dial;
	public GameObject Panel_Popup;
	public GameObject Panel_Narrator;
	
	
	public GameObject Levels;
	private Levels LevelsSc;
	private GamePlay GameplaySc;
	
	// Use this for initialization
	void Awake () 
	{
		// The Levels component is cached once here because OnClick depends on it.
		LevelsSc = (Levels)Levels.GetComponent("Levels");
	}
	
	void OnClick () 
	{
		// Reset so that leaving a paused options screen does not leave the menu frozen at time
		// scale 0.
		Time.timeScale = 1;
		
		Panel_Menu.SetActive(true);
		
		MenuBG.SetActive(true);
		Title.SetActive(true);
		
		Panel_Difficulty.SetActive(false);
		
		Panel_HUD.SetActive(false);
		
		Panel_Popup.SetActive(false);
		Panel_Options.SetActive(false);
		Panel_Dial.SetActive(false);
		Panel_Narrator.SetActive(false);

		Panel_Game.SetActive(false);
		Panel_HO.SetActive(false);
		
		// Only the level in play is hidden; Levels keeps its index and positions for a later
		// continue.
		LevelsSc.desactiveLevel();
	}
}
