/*
 * Declares the panels, sound-sprite names and per-screen option arrays that menu navigation works
 * over. It has no methods, so its fields are set in the Inspector or by other code.
 */
using UnityEngine;

#pragma warning disable 618,612

public class TVControl : MonoBehaviour
{
	public GameObject[] showTVkuang;

	public GameObject Panel_Options;
	public GameObject Panel_Menu;
	public GameObject MenuBG;
	public GameObject Title;
	public GameObject Levels;
	public GameObject Panel_Difficulty;
	public GameObject Panel_HUD;
	public GameObject Continue;
	public GameObject Panel_Help;
	public GameObject Panel_Info;
	public GameObject Panel_Index;
	public GameObject Panel_Popup;
	public GameObject Panel_Dial;
	public GameObject Panel_Narrator;
	public GameObject Panel_Game;
	public GameObject Panel_HO;

	public string SpriteSoundOn;
	public string SpriteSoundOff;
	public GameObject SpriteSound;

	private bool canLoadLevel;
	private UISprite SoundSpriteSc;
	private Levels LevelsSc;
	private BtnClosePopup Ho_PopupClose_Sc;
	private float m_Countdown;//动作之间的间隔时间
	private bool m_bMouseDown;//鼠标按下的状态

	
	public float countdown = 0.3f;//光标在各菜单间的切换时间
	/// <summary>
	/// Built by casting a number to KeyCode rather than naming a KeyCode member.
	/// </summary>
	private KeyCode DPAD_CENTER = (KeyCode)10;
	public GameObject[] mainMenu;
	public GameObject[] difficultyMenu;
	public GameObject[] optionMenu;
	public GameObject[] indexMenu;
	public GameObject[] hudMenu;
	
	/// <summary>
	/// These indices are static, so a single value is shared by every TVControl instance and stays
	/// set while the type is loaded.
	/// </summary>
	private static int tvmainNum = 2;//主菜单电视屏选项效果边框父对象
	private static int tvdifficultyNum = 1;//选择关卡中 难易程度电视屏选项效果边框父对象
	private static int tvoptionNum = 1; //Options界面中电视屏选项效果边框父对象
	private static int tvindexNum = 1;  //index界面 图片选择电视屏选项效果边框父对象
	private static int tvhudNum = 1;   //Hud界面 特殊任务选择电视屏选项效果边框父对象

	/// <summary>
	/// Also static, so all instances read and write the same control, which starts as null.
	/// </summary>
	public static UIButton current = null;//当前UI控件
	
}
