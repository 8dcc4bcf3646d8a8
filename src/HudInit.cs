/*
 * Boots the HUD. It picks a language, hides every panel, reveals the menu through a splash
 * coroutine, and builds per-device portal URLs. Awake stores a language on first run and derives
 * the two-letter code LG. Start then derives or reloads a token. The URL getters refresh LG from
 * the stored language and join the base address, the build's ASE code, the token, LG and a page
 * name, so the token is only filled in once Start has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class HudInit : MonoBehaviour {

	public GameObject Panel_Help;
	public GameObject Panel_Menu;
	public GameObject Panel_Difficulty;
	public GameObject Panel_Options;
	public GameObject Panel_Langues;
	public GameObject Panel_HUD;
	public GameObject Panel_HO;
	public GameObject Panel_Game;
	public GameObject Panel_Narrator;
	public GameObject Panel_Dial;
	public GameObject Panel_Popup;
	public GameObject Panel_Restart;
	public GameObject Panel_Index;
	public GameObject Panel_Info;
	public GameObject Menu_BG;
	public GameObject Title;
	public GameObject ZenmefenSplash;
	public GameObject Panel_WEB;
	public GameObject Panel_ASE;
	public GameObject UniWebViewObj;
	private bool menuOn,freemiumVersion,firstTime = false;
	public AudioSource movieSound;
	XiaohongmaoBuildSettings  BuildSettingsSc;
	private UniWebView UniWebViewSc;
	string Ase_url = "http://portal.example/app/";
	string Token = "/TOKEN/";
	string Start_Json = "/start.json";
	string Parent_Html = "/parent.html";
	string MoreApps_Html = "/moreapps.html";
	string FR = "FR";
	string EN = "EN";
	string DE = "DE";
	string CN = "CN";
	string LG = string.Empty;

	void Awake(){
		// On first run, only French, German and English map to their own names; any other system
		// language is stored as Chinese.
		if (!PlayerPrefs.HasKey("Language"))
		{
			if(Application.systemLanguage == SystemLanguage.French){
				PlayerPrefs.SetString("Language", "Français");
				Localization.language = "Français";
				LG = FR;
			}else if(Application.systemLanguage == SystemLanguage.German){
				PlayerPrefs.SetString("Language", "Deutsch");
				Localization.language = "Deutsch";
				LG = DE;
			}else if(Application.systemLanguage == SystemLanguage.English){
				PlayerPrefs.SetString("Language", "English");
				Localization.language = "English";
				LG = EN;
			}else{
				PlayerPrefs.SetString("Language", "中文");
				Localization.language = "中文";
				LG = CN;
			}
		}else{
			// When a language is already stored, LG follows the system language instead and
			// defaults to English. updateLG later resyncs it from the stored value.
			if(Application.systemLanguage == SystemLanguage.French){
				LG = FR;
			}else if(Application.systemLanguage == SystemLanguage.German){
				LG = DE;
			}else if(Application.systemLanguage == SystemLanguage.Chinese){
				LG = CN;
			}else{
				LG = EN;
			}
		}
		
		Panel_Menu.SetActive(false);
		Panel_Difficulty.SetActive(false);
		Panel_Help.SetActive(false);
		Panel_Options.SetActive(false);
		Panel_Langues.SetActive(false);
		Panel_Narrator.SetActive(false);
		Panel_Dial.SetActive(false);
		Panel_Popup.SetActive(false);
		Panel_HUD.SetActive(false);
		Panel_HO.SetActive(false);
		Panel_Game.SetActive(false);
		Panel_Restart.SetActive(false);
		Panel_Index.SetActive(false);
		Panel_Info.SetActive(false);
		Menu_BG.SetActive(false);
		Panel_WEB.SetActive(false);
		Panel_ASE.SetActive(false);
		Title.SetActive(false);
		BuildSettingsSc = GetComponent<XiaohongmaoBuildSettings>();
		freemiumVersion = BuildSettingsSc.freemiumVersion;
		UniWebViewSc = UniWebViewObj.GetComponent<UniWebView>();
		transform.localPosition = new Vector3(0,0,-10);	
		// The ASE panel is the only panel shown again here, and only when the build settings
		// enable ASE.
		if(BuildSettingsSc.ASE){
			Panel_ASE.SetActive(true);
		}
		// The menu appears through this coroutine even without input. Update offers the same path
		// on a key press.
		StartCoroutine(CoroutinePlayMovie());
		Destroy(movieSound);
	}

	void Start(){
		// The token is made only once. It keeps just the ASCII letters and digits of the device
		// identifier, so "ab-12" gives "ab12" and Token becomes "/ab12/". The token is then saved
		// and announced through TokenStartJson, and later launches simply reload it.
		if(PlayerPrefs.HasKey("Language") && !PlayerPrefs.HasKey("Token")){
			HashSet<char> mask = new HashSet<char>() { 'a', 'b', 'c','d','e','f','g','h',
			'i','j','k','l','m','n','o','p','q','r','s','t','u','v','w','x','y','z',
			'0','1','2','3','4','5','6','7','8','9','A','B','C','D','E','F','G','H',
			'I','J','K','L','M','N','O','P','Q','R','S','T','U','V','W','X','Y','Z'  };
			string Iidentifier = SystemInfo.deviceUniqueIdentifier;
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < Iidentifier.Length; i++) 
			{
				if (mask.Contains(Iidentifier[i])) 
				{
					sb.Append(Iidentifier[i]);
				}
			}
			Debug.Log("Token: "+sb.ToString());
			Token = "/"+sb.ToString()+"/";
			PlayerPrefs.SetString("Token", sb.ToString());
			StartCoroutine ("TokenStartJson");
		}else if(PlayerPrefs.HasKey("Token")){
			Token = "/"+PlayerPrefs.GetString("Token")+"/";
		}
	}

	void updateLG(){
		if(PlayerPrefs.GetString("Language") == "Français"){
			LG = FR;
		}else if(PlayerPrefs.GetString("Language") == "Deutsch"){
			LG = DE;
		}else if(PlayerPrefs.GetString("Language") == "English"){
			LG = EN;
		}else{
			LG = CN;
		}
	}
	IEnumerator TokenStartJson() 
	{ 
		// Requests the start JSON for this token and language, and only logs the response text.
		updateLG();
		string url  = Ase_url + BuildSettingsSc.ASE_Code + Token + LG + Start_Json;
		Debug.Log (url);
		WWW www = new WWW (url); 
		yield return www; 
		Debug.Log (www.text); 
	}
	public string getParentsUrl(){
		updateLG();
		Debug.Log (Ase_url + BuildSettingsSc.ASE_Code + Token + LG + Parent_Html);
		return (Ase_url + BuildSettingsSc.ASE_Code + Token + LG + Parent_Html);
	}
	public string getMoreAppsUrl(){
		updateLG();
		Debug.Log (Ase_url + BuildSettingsSc.ASE_Code + Token + LG + MoreApps_Html);
		return (Ase_url + BuildSettingsSc.ASE_Code + Token + LG + MoreApps_Html);
	}
	
	/// <summary>
	/// menuOn is set first so that Update cannot start this coroutine again. The zero-second wait
	/// defers the panel swap to a later frame.
	/// </summary>
	IEnumerator waitSplashZenmefen(){
		Destroy(movieSound);
		menuOn = true;
		
		yield return new WaitForSeconds(0f);
		Panel_Menu.SetActive(true);
		Title.SetActive(true);
		Menu_BG.SetActive(true);
		ZenmefenSplash.SetActive(false);
	}

	void Update(){
		// Any key pressed before the menu is up starts the splash-to-menu switch.
		if(Input.anyKey && !Panel_Menu.activeSelf && !menuOn){
			StartCoroutine ("waitSplashZenmefen");
		}
	}
	
	/// <summary>
	/// The two zero-second waits delay the automatic switch to the menu by a few frames.
	/// </summary>
	protected IEnumerator CoroutinePlayMovie(){
		yield return new WaitForSeconds(0);
		yield return new WaitForSeconds(0);
		StartCoroutine ("waitSplashZenmefen");
	}
}
