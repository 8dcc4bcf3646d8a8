/*
 * Runs a hidden-object round in which the player clicks scene objects listed on a bar at the
 * bottom of the screen. Awake gathers the objects under the Easy, Normal and Hard children.
 * startHo does one of three things: it resumes a saved round, shows an optional start popup, or
 * goes straight to initHo, which fills the bar for the current difficulty and turns on clicking.
 * Update then raycasts clicks, marks found items on the bar and in PlayerPrefs, and calls endHo
 * once every bar entry is found. endHo shows an optional end popup or runs initEnd, which hides
 * the bar and moves the level on. Index i in a difficulty list, bar child i, sound clip i and save
 * key suffix i all refer to the same item.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HoList : MonoBehaviour
{
	/// <summary>
	/// When true, initHo zooms the main camera's ZoomScreen in and initEnd zooms it out.
	/// </summary>
	public bool zoomOn = false;
	private SpriteRenderer Ho_Sprite_Render;

	/// <summary>
	/// These are localization keys for the popups; an empty string skips the start or end popup,
	/// and popupNextDisableStr is handed to the disabled next button.
	/// </summary>
	public string popupStartStr = "";
	public string popupEndStr = "";
	public string popupNextDisableStr = "";
	/// <summary>
	/// There is one entry per language; clip 0 plays with the start popup, clip 1 with the end
	/// popup, and clip 2 is set while the hunt runs.
	/// </summary>
	public List<SoundLoc> SoundPopupList = new List<SoundLoc>();
	
	/// <summary>
	/// These lists are rebuilt in Awake from the children of Easy, Normal and Hard, so values set
	/// in the inspector are replaced; child order fixes each item's index.
	/// </summary>
	public List<GameObject> EasyList = new List<GameObject>();
	public List<GameObject> NormalList = new List<GameObject>();
	public List<GameObject> HardList = new List<GameObject>();
	/// <summary>
	/// These hold per-language clips for each item, indexed like the matching object list; each
	/// language in use needs an entry with at least as many clips as there are bar entries.
	/// </summary>
	public List<SoundLoc> SoundEasyList = new List<SoundLoc>();
	public List<SoundLoc> SoundNormalList = new List<SoundLoc>();
	public List<SoundLoc> SoundHardList = new List<SoundLoc>();

	/// <summary>
	/// These are the parents of the three lists, indexed by the saved difficulty 0, 1 or 2.
	/// </summary>
	private GameObject[] HoListParentGo = new GameObject[3];

	private bool finish = false;	//Permet de savoir si le HO est terminé

	//Pour demarer le HO
	private HoPanel Ho_Panel_Sc; //Script gérant les paramètres graphique du HO
	//Zone_HO/Panel/bar
	private GameObject Ho_Bar; //Barre en bas avec les objet à trouver
	private UIPlayTween Btn_Ho_Sc; //Animation du bouton de l'objet indiqué par l'indice
	private Levels LevelsSc;	//Pour vérifier si on joue un level
	private BoxCollider Ho_Btn_Collider;	//Pour désactivé l'objet à trouver (sur la barre en bas) lorsque caché
	private UI2DSprite Ho_Sprite_Sc;	//Pour mettre le sprite correct
	private UISprite Btn_Sprite_Sc;	//Pour mettre le sprite correct
	private UILocalize Ho_Loc_Sc;	//Fonction pour afficher le texte dans la bonne langue
	private UILabel Ho_Label_Sc;	//Pour désactivé grisé le texte
	private UIPlayTween Ho_TweenHoBar_Sc;	//pour affiche la barre
	private GamePlay GamePlaySc;	//Pour sauvegarder en cas de changement de scène
	private UILocalize Ho_PopupLoc_Sc;	//Pour le popup
	private BtnClosePopup Ho_PopupClose_Sc;	//Pour le popup
	private BtnClosePopup Ho_PopupCloseBlack_Sc;	//Pour le popup
	private UIPlaySound PopupSound_Sc;	//Pour le popup
	private UIPlaySound Ho_Sound_Sc;	//Pour le son
	private BtnNextDisable BtnNextDisable_Sc;
	private HudInit HudInit_Sc;
	/// <summary>
	/// Read from PlayerPrefs in initHo; Update and hintHo use this copy, so a change to the saved
	/// setting takes effect only at the next initHo.
	/// </summary>
	private int difficulty;
	/// <summary>
	/// True only between initHo and the end of the round; Update ignores clicks while it is false.
	/// </summary>
	private bool playHo = false;	//Pour désactivé le HO
	private RaycastHit2D vHit;
	/// <summary>
	/// The round ends when this count equals the bar's child count.
	/// </summary>
	private int HoFind = 0;	//Pour connaitre le nombre d'objet trouvé
	/// <summary>
	/// startHo sets this when resuming, so initHo restores found items from PlayerPrefs instead of
	/// writing "Show" for every item.
	/// </summary>
	private bool loadSave = false;
	/// <summary>
	/// These flags let Update keep the popup voice clip in step with the current language while a
	/// popup is open.
	/// </summary>
	private bool popupStartShow = false;
	private bool popupEndShow = false;

	/// <summary>
	/// Holds the bar indices of items not yet found; entries are removed by value, so positions
	/// shift but values still name bar children.
	/// </summary>
	public List<int> Hintable = new List<int> ();
	/// <summary>
	/// The largest side, in pixels, of an item picture on the bar.
	/// </summary>
	float spriteSize = 78;

	/// <summary>
	/// Groups audio clips under one language name; the constructor fills the list with nbAudioClip
	/// null slots, to be assigned later.
	/// </summary>
	[System.Serializable]
	public class SoundLoc{
		public string languageName = "";
		public List<AudioClip> AudioClipList = new List<AudioClip>();
		public SoundLoc(string lang, int nbAudioClip){
			languageName = lang;
			for(int i = 0; i < nbAudioClip; i++){
				AudioClipList.Add(null);
			}
		}
	}

	/// <summary>
	/// Caches components by fixed hierarchy paths: Levels two parents up, GamePlay on the parent,
	/// and the popup label and sound at fixed child indices of the popup panel, so changing those
	/// hierarchies breaks these lookups.
	/// </summary>
	void Awake(){
		HudInit_Sc = Camera.main.GetComponent("HudInit") as HudInit;
		LevelsSc = transform.parent.parent.GetComponent("Levels") as Levels;
		Ho_Panel_Sc = LevelsSc.Panel_HO_Go.GetComponent ("HoPanel") as HoPanel;
		GamePlaySc = transform.parent.GetComponent("GamePlay") as GamePlay;
		Ho_PopupLoc_Sc = LevelsSc.Panel_Popup_Go.transform.GetChild(1).transform.GetChild(1).GetComponent ("UILocalize") as UILocalize;
		PopupSound_Sc = LevelsSc.Panel_Popup_Go.transform.GetChild(1).GetComponent ("UIPlaySound") as UIPlaySound;
		BtnNextDisable_Sc = LevelsSc.nextButtonDisable.GetComponent ("BtnNextDisable") as BtnNextDisable;

		HoListParentGo [0] = transform.Find ("Easy").gameObject;
		HoListParentGo [1] = transform.Find ("Normal").gameObject;
		HoListParentGo [2] = transform.Find ("Hard").gameObject;

		EasyList.Clear ();
		NormalList.Clear ();
		HardList.Clear ();
		// Each list gets the direct children of its parent in transform order.
		for (int i = 0; i < HoListParentGo[0].transform.childCount; i++)
			EasyList.Add (HoListParentGo[0].transform.GetChild (i).gameObject);
		for (int i = 0; i < HoListParentGo[1].transform.childCount; i++)
			NormalList.Add (HoListParentGo[1].transform.GetChild (i).gameObject);
		for (int i = 0; i < HoListParentGo[2].transform.childCount; i++)
			HardList.Add (HoListParentGo[2].transform.GetChild (i).gameObject);
	}

	/// <summary>
	/// Each time the object is enabled, only the group for the saved difficulty is shown.
	/// </summary>
	void OnEnable(){
		showHo ();
	}

	/// <summary>
	/// Returns the position of the entry matching Localization.language, or -1 when none matches;
	/// callers index the sound lists with the result directly.
	/// </summary>
	int getSoundLanguageIndex(){
		for (int i = 0; i < SoundPopupList.Count; i++) {
			if (SoundPopupList [i].languageName == Localization.language)
				return i;
		}
		return -1;
	}

	//If a HO pop
	public void setPlayHo(bool playing){
		// Lets other code pause or resume click handling without changing the round's other state.
		playHo = playing;
	}

	void showHo(){
		// This local difficulty is read fresh and does not set the field; a value other than 0, 1
		// or 2 leaves all three groups as they were.
		int difficulty = PlayerPrefs.GetInt ("Difficulty");
		if (difficulty == 0) {
			HoListParentGo [0].SetActive (true);
			HoListParentGo [1].SetActive (false);
			HoListParentGo [2].SetActive (false);
		}
		else if (difficulty == 1) {
			HoListParentGo [0].SetActive (false);
			HoListParentGo [1].SetActive (true);
			HoListParentGo [2].SetActive (false);
		}
		else if (difficulty == 2) {
			HoListParentGo [0].SetActive (false);
			HoListParentGo [1].SetActive (false);
			HoListParentGo [2].SetActive (true);
		}
	}

	public void resetHo(){
		// Makes every item in all three lists visible again, removes its click collider and
		// restarts its particle children, so nothing can be clicked until initHo adds colliders
		// back for the current difficulty.
		finish = false;
		showHo ();
		for(int i=0; i < EasyList.Count; i++){
			Ho_Sprite_Render = EasyList[i].GetComponent<SpriteRenderer>();
			Ho_Sprite_Render.color = new Color(255, 255, 255, 1);
			// Destroy acts at the end of the frame, so a collider removed here is gone after the
			// one initHo adds in the same frame is already in place.
			Destroy(EasyList[i].GetComponent("BoxCollider2D"));
			if (EasyList [i].transform.childCount > 0) {
				for(int j = 0; j < EasyList[i].transform.childCount; j++){
					if(EasyList [i].transform.GetChild (j).GetComponent<ParticleSystem>()!=null){
						Debug.Log("test reset anim");
						EasyList [i].transform.GetChild (j).GetComponent<ParticleSystem>().Play();
					}
				}
			}
		}
		for(int i=0; i < NormalList.Count; i++){
			Ho_Sprite_Render = NormalList[i].GetComponent<SpriteRenderer>();
			Ho_Sprite_Render.color = new Color(255, 255, 255, 1);
			Destroy(NormalList[i].GetComponent("BoxCollider2D"));
			if (NormalList [i].transform.childCount > 0) {
				for(int j = 0; j < NormalList[i].transform.childCount; j++){
					if(NormalList [i].transform.GetChild (j).GetComponent<ParticleSystem>()!=null){
						NormalList [i].transform.GetChild (j).GetComponent<ParticleSystem>().Play();
					}
				}
			}
		}
		for(int i=0; i < HardList.Count; i++){
			Ho_Sprite_Render = HardList[i].GetComponent<SpriteRenderer>();
			Ho_Sprite_Render.color = new Color(255, 255, 255, 1);
			Destroy(HardList[i].GetComponent("BoxCollider2D"));
			if (HardList [i].transform.childCount > 0) {
				for(int j = 0; j < HardList[i].transform.childCount; j++){
					if(HardList [i].transform.GetChild (j).GetComponent<ParticleSystem>()!=null){
						HardList [i].transform.GetChild (j).GetComponent<ParticleSystem>().Play();
					}
				}
			}
		}
	}

	public void hideHO(){
		// Hides all three groups; Update's debug shortcut calls this before endHo.
		HoListParentGo [0].SetActive (false);
		HoListParentGo [1].SetActive (false);
		HoListParentGo [2].SetActive (false);
	}

	//Pour savoir si la scène du HO est finis
	public bool getFinish(){
		// True after endHo or initEnd, and false again once resetHo runs.
		return finish;
	}

	//Reset btn depth in Ho Bar
	public void resetDepthBtn(){
		// Puts every bar button back to depth 0 with its picture at 1, undoing the raised depths
		// that a hint sets.
		for(int i = 0; i<Ho_Bar.transform.childCount; i++){
			UISprite Btn_Sprite_Sc2 = Ho_Bar.transform.GetChild(i).Find("BG").GetComponent("UISprite") as UISprite;
			UI2DSprite Ho_Sprite_Sc2 = Ho_Bar.transform.GetChild(i).Find("BG").GetChild(0).GetComponent("UI2DSprite") as UI2DSprite;
			Btn_Sprite_Sc2.depth = 0;
			Ho_Sprite_Sc2.depth = 1;
		}
	}

	public void hintHo(){
		// Picks a random unfound item, spawns the hint particle at its position, then raises and
		// animates its bar button. Random.Range with ints excludes the upper bound. For example,
		// if Hintable holds {0, 3, 5}, lookingInt is 0, 1 or 2 and the hint goes to item 0, 3 or
		// 5.
		int lookingInt = Random.Range (0, Hintable.Count);
		Vector3 vector = Vector3.zero;
		if (difficulty == 0) {
			vector = EasyList [Hintable [lookingInt]].transform.localPosition;
		} else if (difficulty == 1) {
			vector = NormalList [Hintable [lookingInt]].transform.localPosition;
		} else if (difficulty == 2) {
			vector = HardList [Hintable [lookingInt]].transform.localPosition;
		}
		resetDepthBtn ();
		Instantiate(Ho_Panel_Sc.ParticleHintEffect, vector, Ho_Panel_Sc.transform.rotation);
		Btn_Ho_Sc = Ho_Bar.transform.GetChild(Hintable[lookingInt]).Find("BG").GetComponent("UIPlayTween") as UIPlayTween;
		UISprite Btn_Sprite_Sc2 = Ho_Bar.transform.GetChild(Hintable[lookingInt]).Find("BG").GetComponent("UISprite") as UISprite;
		UI2DSprite Ho_Sprite_Sc2 = Ho_Bar.transform.GetChild(Hintable[lookingInt]).Find("BG").GetChild(0).GetComponent("UI2DSprite") as UI2DSprite;
		// Depths 5 and 6 draw the hinted button and picture above the others, which resetDepthBtn
		// left at 0 and 1.
		Btn_Sprite_Sc2.depth = 5;
		Ho_Sprite_Sc2.depth = 6;
		Btn_Ho_Sc.Play(true);
	}

	//Fonction appelé à la fin du HO
	public void endHo(){
		// Saves "True" for the level, which startHo does not treat as a round to resume. If an end
		// popup key is set, the navigation buttons are hidden and both popup close buttons are
		// switched to end mode; otherwise initEnd runs at once.
		finish = true;
		//Desactivation du HO
		playHo = false;
		PlayerPrefs.SetString ("Ho_"+GamePlaySc.num_Level,"True");
		if (popupEndStr != "") {
			popupEndShow = true;
			LevelsSc.prevButton.SetActive (false);
			LevelsSc.nextButton.SetActive (false);
			LevelsSc.nextButtonDisable.SetActive (false);
			Ho_PopupLoc_Sc.key = popupEndStr;
			LevelsSc.Panel_Popup_Go.SetActive (true);
			Ho_PopupClose_Sc = LevelsSc.Panel_Popup_Go.transform.Find ("BG/Close").GetComponent ("BtnClosePopup") as BtnClosePopup;
			Ho_PopupClose_Sc.setPopupEndHo ();
			Ho_PopupCloseBlack_Sc = LevelsSc.Panel_Popup_Go.transform.Find ("BG_Noir").GetComponent ("BtnClosePopup") as BtnClosePopup;
			Ho_PopupCloseBlack_Sc.setPopupEndHo ();
			// Clip 1 of the current language goes with the end popup; if the clip is missing, the
			// popup sound is cleared instead.
			if (SoundPopupList[getSoundLanguageIndex()].AudioClipList[1] != null) {
				PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[1];
				PopupSound_Sc.Play ();
			}
			else
				PopupSound_Sc.audioClip = null;
		} else {
			initEnd ();
		}

	}

	/// <summary>
	/// Undoes the zoom and hides the bar with its reverse tween. It then restores the previous and
	/// next buttons, hides the hint button, replay button and popup, and asks Levels for the next
	/// action.
	/// </summary>
	public void initEnd(){
		popupEndShow = false;
		if (zoomOn) {
			ZoomScreen ZoomSc = Camera.main.GetComponent("ZoomScreen") as ZoomScreen;
			ZoomSc.setZoom(false);
		}

		finish = true;
		//Desactivation du HO
		playHo = false;

		//Cache la barrre du HO
		Ho_TweenHoBar_Sc = LevelsSc.Panel_HO_Go.GetComponent ("UIPlayTween") as UIPlayTween;
		Ho_TweenHoBar_Sc.Play (false);
		LevelsSc.prevButton.SetActive (true);
		LevelsSc.nextButton.SetActive (true);
		LevelsSc.nextButtonDisable.SetActive (false);
		Ho_Panel_Sc.HintBtn.SetActive (false);
		Ho_Panel_Sc.ReplayBtn.SetActive (false);
		LevelsSc.Panel_Popup_Go.SetActive (false);
		LevelsSc.nextAction ();
	}

	public void startHo(){
		// A saved "Start" means a round was begun and not finished, so it resumes with loadSave
		// set and skips the start popup. Otherwise a start popup is shown when its key is set, or
		// else initHo runs directly.
		if (PlayerPrefs.GetString ("Ho_" + GamePlaySc.num_Level) == "Start") {
			loadSave = true;
			initHo();
		}
		else if (popupStartStr != "") {
			popupStartShow = true;
			LevelsSc.prevButton.SetActive (false);
			LevelsSc.nextButton.SetActive (false);
			LevelsSc.nextButtonDisable.SetActive (false);
			Ho_PopupLoc_Sc.key = popupStartStr;
			LevelsSc.Panel_Popup_Go.SetActive (true);
			Ho_PopupClose_Sc = LevelsSc.Panel_Popup_Go.transform.Find ("BG/Close").GetComponent ("BtnClosePopup") as BtnClosePopup;
			Ho_PopupClose_Sc.setPopupStartHo ();
			Ho_PopupCloseBlack_Sc = LevelsSc.Panel_Popup_Go.transform.Find ("BG_Noir").GetComponent ("BtnClosePopup") as BtnClosePopup;
			Ho_PopupCloseBlack_Sc.setPopupStartHo ();
			if (SoundPopupList[getSoundLanguageIndex()].AudioClipList[0] != null) {
				PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[0];
				PopupSound_Sc.Play ();
			}
			else
				PopupSound_Sc.audioClip = null;
		}
		else {
			initHo ();
		}
	}

	/// <summary>
	/// Order matters here. resetHo restores every object before the bar is chosen and filled, and
	/// loadSave must still be set while the loop reads saved "Hide" values; it is cleared, and the
	/// level marked "Start", only at the end.
	/// </summary>
	public void initHo(){
		popupStartShow = false;
		if (zoomOn) {
			ZoomScreen ZoomSc = Camera.main.GetComponent("ZoomScreen") as ZoomScreen;
			ZoomSc.setZoom(true);
		}
		if (popupStartStr != "") {
			LevelsSc.Panel_Popup_Go.SetActive (false);
		}
		HoFind = 0;
		Hintable.Clear ();
		resetHo();
		// Only 0, 1 and 2 pick a bar; Ho_Bar must be set here because the loop below reads it.
		difficulty = PlayerPrefs.GetInt ("Difficulty");
		if (difficulty == 0) {
			Ho_Bar = Ho_Panel_Sc.EasyBar;
		} else if (difficulty == 1) {
			Ho_Bar = Ho_Panel_Sc.NormalBar;
		} else if (difficulty == 2) {
			Ho_Bar = Ho_Panel_Sc.HardBar;
		}
		//Initialisation des component
		Ho_Panel_Sc.HintBtn.SetActive (true);
		Ho_Panel_Sc.ReplayBtn.SetActive (false);
		Ho_Panel_Sc.HoBarBG.SetActive (true);
		LevelsSc.prevButton.SetActive (true);
		// During the round, the real next button is swapped for the disabled one, which carries
		// popupNextDisableStr.
		LevelsSc.nextButton.SetActive (false);
		LevelsSc.nextButtonDisable.SetActive (true);
		BtnNextDisable BtnNextDisableSc = LevelsSc.nextButtonDisable.GetComponent ("BtnNextDisable") as BtnNextDisable;
		BtnNextDisableSc.setPopup (popupNextDisableStr);
		if (SoundPopupList[getSoundLanguageIndex()].AudioClipList[2] != null) {
			PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[2];
		}
		else
			PopupSound_Sc.audioClip = null;
		Ho_TweenHoBar_Sc = LevelsSc.Panel_HO_Go.GetComponent ("UIPlayTween") as UIPlayTween;
		Ho_TweenHoBar_Sc.Play (true);
		// A fresh round writes "Show" for every item of the current difficulty, overwriting any
		// earlier "Hide" values.
		if(!loadSave){
			//Gestion de sauvegarde
			if(difficulty == 0){
				for(int i = 0; i < EasyList.Count; i++){
					PlayerPrefs.SetString("Ho_"+GamePlaySc.num_Level + "_Easy_" + i,"Show");
				}
			}else if(difficulty == 1){
				for(int i = 0; i < NormalList.Count; i++){
					PlayerPrefs.SetString("Ho_"+GamePlaySc.num_Level + "_Normal_" + i,"Show");
				}
			}else if(difficulty == 2){
				for(int i = 0; i < HardList.Count; i++){
					PlayerPrefs.SetString("Ho_"+GamePlaySc.num_Level + "_Hard_" + i,"Show");
				}
			}
		}
		Ho_Bar.SetActive (true);
		// Bar child i is filled from list item i, so the bar must have no more children than the
		// list has items or the sound entries have clips.
		for(int i = 0; i<Ho_Bar.transform.childCount; i++){			//Boucle pour gérer la barre du HO
				bool isFind = false;
				// Every index is added first; found ones are removed again below when resuming.
				Hintable.Add (i);
				Ho_Btn_Collider = Ho_Bar.transform.GetChild(i).Find("BG").GetComponent<BoxCollider>();	//Collider du bouton de l'objet
				Ho_Btn_Collider.enabled = true;	//Activation du collider du bouton de l'objet
				Ho_Sprite_Sc = Ho_Bar.transform.GetChild(i).Find("BG").GetChild(0).GetComponent("UI2DSprite") as UI2DSprite;	//Choix du sprite d'illustration de l'objet
				Ho_Loc_Sc = Ho_Bar.transform.GetChild(i).Find("Label").GetComponent ("UILocalize") as UILocalize;	//Affiche le text adéquat dans la langue courante
				Ho_Label_Sc = Ho_Bar.transform.GetChild(i).Find("Label").GetComponent ("UILabel") as UILabel;	//Couleur du texte de l'objet
				Ho_Sound_Sc = Ho_Bar.transform.GetChild(i).Find("BG").GetComponent ("UIPlaySound") as UIPlaySound;	//Son de l'objet dans la langue courante
				Btn_Sprite_Sc = Ho_Bar.transform.GetChild(i).Find("BG").GetComponent("UISprite") as UISprite;	//Choix du sprite d'illustration de l'objet
				Btn_Sprite_Sc.spriteName = Ho_Panel_Sc.SpriteBtnHoToFind;
				Ho_Sprite_Sc.color = new Color(255, 255, 255, 1);
				if(difficulty == 0){
					Ho_Sprite_Render = EasyList[i].GetComponent<SpriteRenderer>();	//Choix du sprite de l'objet
					Ho_Loc_Sc.key = "HO_" + EasyList[i].name;
					if(SoundEasyList[getSoundLanguageIndex()].AudioClipList[i] != null){
						Ho_Sound_Sc.audioClip = SoundEasyList[getSoundLanguageIndex()].AudioClipList[i];
					}
					else
						Ho_Sound_Sc.audioClip = null;
					// When resuming, a saved "Hide" marks the item as found: its particles stop
					// and it gets no collider, so it cannot be clicked.
					if(loadSave && PlayerPrefs.GetString("Ho_"+GamePlaySc.num_Level + "_Easy_" + i) == "Hide"){		//If a load, hide from scene and bar, btn
						isFind = true;
						if(EasyList [i].transform.childCount > 0){
							for(int j = 0; j < EasyList[i].transform.childCount; j++){
								if(EasyList [i].transform.GetChild (j).GetComponent<ParticleSystem>()!=null){
									EasyList [i].transform.GetChild (j).GetComponent<ParticleSystem>().Stop();
								}
							}
						}
					}
					else{
						// Unfound items get a new 2D collider, which is what Update's raycast
						// hits.
						EasyList[i].AddComponent<BoxCollider2D>();
						Ho_Label_Sc.color = Ho_Panel_Sc.TxtHoToFind;
					}
				}else if(difficulty == 1){
					Ho_Sprite_Render = NormalList[i].GetComponent<SpriteRenderer>(); 
					Ho_Loc_Sc.key = "HO_" + NormalList[i].name;
					if(SoundNormalList[getSoundLanguageIndex()].AudioClipList[i] != null){
						Ho_Sound_Sc.audioClip = SoundNormalList[getSoundLanguageIndex()].AudioClipList[i];
					}
					else
						Ho_Sound_Sc.audioClip = null;
					if(loadSave && PlayerPrefs.GetString("Ho_"+GamePlaySc.num_Level + "_Normal_" + i) == "Hide"){		//Hide from scene and bar, btn
						isFind = true;
						if(NormalList [i].transform.childCount > 0){
							for(int j = 0; j < NormalList[i].transform.childCount; j++){
								if(NormalList [i].transform.GetChild (j).GetComponent<ParticleSystem>()!=null){
									NormalList[i].transform.GetChild (j).GetComponent<ParticleSystem>().Stop();
								}
							}
						}
					}
					else{
						NormalList[i].AddComponent<BoxCollider2D>();
						Ho_Label_Sc.color = Ho_Panel_Sc.TxtHoToFind;
					}
				}else if(difficulty == 2){
					Ho_Sprite_Render = HardList[i].GetComponent<SpriteRenderer>(); 
					Ho_Loc_Sc.key = "HO_" + HardList[i].name;
					if(SoundHardList[getSoundLanguageIndex()].AudioClipList[i] != null){
						Ho_Sound_Sc.audioClip = SoundHardList[getSoundLanguageIndex()].AudioClipList[i];
					}
					else
						Ho_Sound_Sc.audioClip = null;
					if(loadSave &&PlayerPrefs.GetString("Ho_"+GamePlaySc.num_Level + "_Hard_" + i) == "Hide"){		//Hide from scene and bar, btn
						isFind = true;
						if(HardList [i].transform.childCount > 0){
							for(int j = 0; j < HardList[i].transform.childCount; j++){
								if(HardList [i].transform.GetChild (j).GetComponent<ParticleSystem>()!=null){
									HardList [i].transform.GetChild (j).GetComponent<ParticleSystem>().Stop();
								}
							}
						}
					}
					else{
						HardList[i].AddComponent<BoxCollider2D>();
						Ho_Label_Sc.color = Ho_Panel_Sc.TxtHoToFind;
					}
				}
				// When resuming, found items are made transparent in the scene, shown as found on
				// the bar, dropped from hints and counted, so HoFind starts at the number already
				// found.
				if (loadSave) {
					if (isFind) {
						Ho_Sprite_Render.color = new Color (255, 255, 255, 0);
						Ho_Label_Sc.color = Ho_Panel_Sc.TxtHoFind;
						Hintable.Remove (i);
						Ho_Btn_Collider.enabled = false;
						Btn_Sprite_Sc.spriteName = Ho_Panel_Sc.SpriteBtnHoFind;
						Ho_Sprite_Sc.color = Ho_Panel_Sc.SpriteHoFind;
						HoFind++;
					}
				}
				// A ForceHoSprite on the scene object overrides the picture shown on the bar.
				Ho_Sprite_Sc.sprite2D = Ho_Sprite_Render.sprite;	//Affiche le sprite sur la barre du HO
				if(Ho_Sprite_Render.gameObject.GetComponent<ForceHoSprite>() != null)
					Ho_Sprite_Sc.sprite2D = Ho_Sprite_Render.gameObject.GetComponent<ForceHoSprite>().HoSprite;	//Affiche le sprite sur la barre du HO

				// The picture is fitted into a spriteSize square, keeping its aspect. A sprite 200
				// high by 100 wide becomes 100 * 78 / 200 = 39 wide by 78 high, and a square one
				// stays 78 by 78.
				float Height = Ho_Sprite_Sc.sprite2D.rect.height;
				float Width = Ho_Sprite_Sc.sprite2D.rect.width;
				Vector2 imageSizetmp = new Vector2 (spriteSize, spriteSize);
				if (Height > Width) {
					imageSizetmp.x = Width * spriteSize/Height;
				}else{
					imageSizetmp.y = Height * spriteSize/Width;
				}
				Ho_Sprite_Sc.SetDimensions ((int)imageSizetmp.x, (int)imageSizetmp.y);
		}
		// Turning the bar off and on again makes its components run their disable and enable
		// callbacks after the changes above.
		Ho_Bar.SetActive (false);
		Ho_Bar.SetActive (true);
		playHo = true;	//Démarrage du HO
		loadSave = false;
		// Marks the round as started, so a later startHo resumes it.
		PlayerPrefs.SetString ("Ho_"+GamePlaySc.num_Level,"Start");
	}

	/// <summary>
	/// While the round runs and the options panel is closed, handles clicks, the debug shortcut and
	/// per-frame sound language sync; otherwise it only keeps the open start or end popup's clip
	/// current.
	/// </summary>
	void Update()	//Fonction de fond pour les conditions solo lier au HO
	{
		//Fonction pour permettre de trouver les objets
		if(playHo && !LevelsSc.Panel_Options_Go.activeSelf){	//Permet d'arreter les input en cas de pause
			// Clicks are ignored while the disabled next button's popup is showing.
			if (Input.GetMouseButtonDown (0) && !BtnNextDisable_Sc.isShow()) {
				// A zero-direction raycast from the mouse's world point returns the 2D collider
				// under the cursor.
				vHit = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
				if (vHit.collider != null) {	//Si collider n'est pas vide
					int indexCollider = 0;
					if(difficulty == 0){
						// IndexOf gives -1 for a collider that is not an item of the current list,
						// and the find handling below is then skipped.
						indexCollider = EasyList.IndexOf(vHit.collider.gameObject);

						//Gestion de sauvegarde
						PlayerPrefs.SetString("Ho_"+GamePlaySc.num_Level + "_Easy_"+indexCollider,"Hide");
					}else if(difficulty == 1){
						indexCollider = NormalList.IndexOf(vHit.collider.gameObject);

						//Gestion de sauvegarde
						PlayerPrefs.SetString("Ho_"+GamePlaySc.num_Level + "_Normal_"+indexCollider,"Hide");
					}else if(difficulty == 2){
						indexCollider = HardList.IndexOf(vHit.collider.gameObject);

						//Gestion de sauvegarde
						PlayerPrefs.SetString("Ho_"+GamePlaySc.num_Level + "_Hard_"+indexCollider,"Hide");
					}
					// Spawns the find particle, marks the bar entry as found, stops its button
					// from reacting and starts the object's disappear effect.
					if(indexCollider != -1){
						Instantiate(Ho_Panel_Sc.ParticleEffect, vHit.collider.transform.localPosition, Ho_Panel_Sc.transform.rotation);
						Hintable.Remove (indexCollider);
						Ho_Btn_Collider = Ho_Bar.transform.GetChild(indexCollider).Find("BG").GetComponent<BoxCollider>();
						Btn_Sprite_Sc = Ho_Bar.transform.GetChild(indexCollider).Find("BG").GetComponent("UISprite") as UISprite;	//Choix du sprite d'illustration de l'objet
						Ho_Sprite_Sc = Ho_Bar.transform.GetChild(indexCollider).Find("BG").GetChild(0).GetComponent("UI2DSprite") as UI2DSprite;
						Btn_Sprite_Sc.spriteName = Ho_Panel_Sc.SpriteBtnHoFind;
						Ho_Sprite_Sc.color = Ho_Panel_Sc.SpriteHoFind;
						Ho_Label_Sc = Ho_Bar.transform.GetChild(indexCollider).Find("Label").GetComponent("UILabel") as UILabel;
						Ho_Btn_Collider.enabled = false;	//Désactivation du collider de l'objet trouvé
						Ho_Label_Sc.color = Ho_Panel_Sc.TxtHoFind;
						vHit.collider.gameObject.AddComponent<HoDisparitionFx>();	//Animation de disparition de l'objet
						// Removing the collider means a second click on the same object hits
						// nothing.
						Destroy (vHit.collider);	//Destruction du bouton pour éviter les double clique
						HoFind++;	//Ajout d'un +1 au nombre d'objet trouvé
						// With 5 bar entries, the fifth find makes HoFind 5 and ends the round.
						if(HoFind == Ho_Bar.transform.childCount){	//Si tous les objets sont trouvés
							//Fonction de fin du HO
							endHo();
						}
					}
				}
			}
			//Permet de terminer le HO tout de suite (Utiliser seulement en debug avec Debug.BuildsOption enable)
			if (Debug.isDebugBuild && Input.touchCount == 3) {
				// In development builds, a three-finger touch hides the objects and ends the round
				// at once.
				hideHO();
				endHo();
			}
			// Reassigning clip 2 only when it differs lets a language change take effect
			// mid-round; the clip is replayed only if the popup panel is open.
			if (SoundPopupList[getSoundLanguageIndex()].AudioClipList[2] != null) {
				if (PopupSound_Sc.audioClip != SoundPopupList[getSoundLanguageIndex()].AudioClipList[2] && !HudInit_Sc.Panel_Options.activeSelf) {
					PopupSound_Sc.audioClip = SoundPopupList [getSoundLanguageIndex()].AudioClipList [2];
					if (LevelsSc.Panel_Popup_Go.activeSelf) {
						PopupSound_Sc.Play ();
					}
				}
			}
			else
				PopupSound_Sc.audioClip = null;
			// Bar sounds are rechecked every frame so they follow the current language.
			for(int i = 0; i<Ho_Bar.transform.childCount; i++){
				Ho_Sound_Sc = Ho_Bar.transform.GetChild(i).Find("BG").GetComponent ("UIPlaySound") as UIPlaySound;
				if(difficulty == 0){
					if(SoundEasyList[getSoundLanguageIndex()].AudioClipList[i] != null){
						if(Ho_Sound_Sc.audioClip != SoundEasyList[getSoundLanguageIndex()].AudioClipList[i]){
							Ho_Sound_Sc.audioClip = SoundEasyList[getSoundLanguageIndex()].AudioClipList[i];
						}
					}else
						Ho_Sound_Sc.audioClip = null;
				}else if(difficulty == 1){
					if(SoundNormalList[getSoundLanguageIndex()].AudioClipList[i] != null){
						if(Ho_Sound_Sc.audioClip != SoundNormalList[getSoundLanguageIndex()].AudioClipList[i]){
							Ho_Sound_Sc.audioClip = SoundNormalList[getSoundLanguageIndex()].AudioClipList[i];
						}
					}else
						Ho_Sound_Sc.audioClip = null;
				}else if(difficulty == 2){
					if(SoundHardList[getSoundLanguageIndex()].AudioClipList[i] != null){
						if(Ho_Sound_Sc.audioClip != SoundHardList[getSoundLanguageIndex()].AudioClipList[i]){
							Ho_Sound_Sc.audioClip = SoundHardList[getSoundLanguageIndex()].AudioClipList[i];
						}
					}else
						Ho_Sound_Sc.audioClip = null;
				}	
			}
		}
		else if(popupStartShow){
			// While the start popup is open, a language change swaps in and plays that language's
			// clip 0; the end popup branch below does the same with clip 1.
			if (SoundPopupList[getSoundLanguageIndex()].AudioClipList[0] != null) {
				if (PopupSound_Sc.audioClip != SoundPopupList[getSoundLanguageIndex()].AudioClipList[0] && !HudInit_Sc.Panel_Options.activeSelf) {
					PopupSound_Sc.audioClip = SoundPopupList [getSoundLanguageIndex()].AudioClipList [0];
					PopupSound_Sc.Play ();
				}
			}
			else
				PopupSound_Sc.audioClip = null;
		}
		else if(popupEndShow){
			if (SoundPopupList[getSoundLanguageIndex()].AudioClipList[1] != null) {
				if (PopupSound_Sc.audioClip != SoundPopupList[getSoundLanguageIndex()].AudioClipList[1] && !HudInit_Sc.Panel_Options.activeSelf) {
					PopupSound_Sc.audioClip = SoundPopupList [getSoundLanguageIndex()].AudioClipList [1];
					PopupSound_Sc.Play ();
				}
			}
			else
				PopupSound_Sc.audioClip = null;
		}
	}
}
