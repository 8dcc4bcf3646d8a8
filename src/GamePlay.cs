/*
 * Runs one level of a story as an ordered list of actions, with playActionIndex pointing into
 * several parallel lists: actionList, actionNarrator, actionPopup, actionGameType,
 * actionGameObject, jumpNextAction and the per-language clips in SoundLocList. Awake finds the UI
 * components through the parent Levels and adds one AudioSource per ambient sound, and OnEnable
 * starts those sounds. playNextAction, playPreviousAction, restartGameplay and loadAction each set
 * the index and then call playAction. playAction saves progress to PlayerPrefs, hides every panel,
 * resets any mini-game being left, and then shows the panel or starts the game for the current
 * action. Update reassigns and replays the localized voice clip whenever it differs from the one
 * already set. Object steps hide, show, animate or rewind ScreenObject entries, and when
 * jumpNextAction is set they wait for the animations to end before asking Levels to advance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GamePlay : MonoBehaviour {	
	/// <summary>
	/// One ambient clip. Type 2 makes its source loop from OnEnable, type 1 replays it after a
	/// random delay, and any other type is never started here.
	/// </summary>
	[System.Serializable]
	public class AmbiantSound
    {
		public string AmbiantSoundName = "Name";
		public AudioClip AmbiantSoundClip;
		public int AmbiantSoundType;
		/// <summary>
		/// Delay bounds in seconds for type 1 sounds, passed to Random.Range, which can return
		/// either end for floats.
		/// </summary>
		public float RandomMin;
		public float RandomMax;
	}

	UILocalize Panel_Txt_Sc;
	HoList Ho_List_Sc;
	UILocalize Ho_Loc_Sc;
	UILabel Ho_Label_Sc;
	UI2DSprite Ho_Sprite_Sc;
	UISprite Btn_Sprite_Sc;
	SpriteRenderer Ho_Sprite_Render;
	HoPanel Ho_Panel_Sc;
	GamePanel Game_Panel_Sc;
	BoxCollider Ho_Btn_Collider;
	GameObject Ho_Bar;
	Levels LevelsSc;
	UILocalize Ho_PopupLoc_Sc;
	UIPlayTween Ho_TweenHoBar_Sc;
	UIPlayTween Btn_Ho_Sc;
	BtnClosePopup Ho_PopupClose_Sc;
	BtnClosePopup Ho_PopupCloseBlack_Sc;
	UIPlaySound NarratorSound_Sc;
	UILocalize DialLoc_Sc;
	UIPlaySound DialSound_Sc;
	UIPlaySound PopupSound_Sc;
	MicrophoneInput McInput_Sc;
	InteractionClick ObjectClick_Sc;
	HudInit HudInit_Sc;
	XiaohongmaoBuildSettings BuildSettings_Sc;

	/// <summary>
	/// True while a Puzzle, Blow, Shake or Click game started from this level is running;
	/// playAction uses it to reset that game when the player leaves, then clears it.
	/// </summary>
	bool onGame = false;
	/// <summary>
	/// Sent to the main camera's ZoomScreen on every playAction.
	/// </summary>
	public bool zoomOn = false;
	public List<AmbiantSound> AmbiantSoundList = new List<AmbiantSound>();
	/// <summary>
	/// Filled in Awake in the same order as AmbiantSoundList, so index i refers to the same sound
	/// in both lists; OnEnable and PlayRandomSound rely on this.
	/// </summary>
	public List<AudioSource> AmbiantSourceList = new List<AudioSource>();
	/// <summary>
	/// InitScreen and restartGameplay read element i of ObjectsStartAction and
	/// ObjectsStartActionAnimName for each ScreenObject entry, so those lists need at least as many
	/// entries.
	/// </summary>
	public List<GameObject> ScreenObject = new List<GameObject>();
	public List<int> ObjectsStartAction = new List<int>();
	public List<string> ObjectsStartActionAnimName = new List<string>();
	[System.Serializable]
	public class ObjectsAction {
		public string ObjectActionName = "Name the Action";
		public List<int> ObjectToAction = new List<int>();
		public List<int> ActionOfObject = new List<int>();
		public List<string> ActionAnimName = new List<string>();

		/// <summary>
		/// Starts with one entry in each list so the three stay the same length; the default step
		/// targets ScreenObject[0] with action value 0.
		/// </summary>
		public ObjectsAction() {
			ObjectToAction.Add(0);
			ActionOfObject.Add(0);
			ActionAnimName.Add(string.Empty);
		}
	}
	public List<ObjectsAction> ObjectActionList = new List<ObjectsAction>();
	/// <summary>
	/// Holds ActionName values that define the level's sequence. The lists below are read at the
	/// same playActionIndex, so each needs an entry for every action. actionGameObject selects an
	/// ObjectActionList entry, and jumpNextAction lets an action advance on its own instead of
	/// showing the next button.
	/// </summary>
	public List<int> actionList = new List<int>();
	public List<string> actionNarrator = new List<string>();
	public List<GameObject> actionPopup = new List<GameObject>();
	public List<int> actionGameType = new List<int>();
	public List<int> actionGameObject = new List<int>();
	public List<bool> jumpNextAction = new List<bool>();

	[System.Serializable]
	public class SoundLoc {
		public string languageName = string.Empty;
		public List<AudioClip> AudioClipList = new List<AudioClip>();
		public SoundLoc (string lang, int nbAudioClip) {
			languageName = lang;
			for (int i = 0; i < nbAudioClip; i++) {
				AudioClipList.Add(null);
			}
		}
	}

	/// <summary>
	/// -1 means no action is current; Update does nothing until an action is set.
	/// </summary>
	int playActionIndex = -1;
	/// <summary>
	/// Resets to the "no action" state and, when a Puzzle child exists, restarts its puzzle.
	/// </summary>
	public void initPlayActionIndex() {
		playActionIndex = -1;
		if(transform.Find("Puzzle") != null) {
			GamePuzzle PuzzleSc = transform.Find("Puzzle").GetComponent("GamePuzzle") as GamePuzzle;
			PuzzleSc.restart();
		}
	}

	public List<SoundLoc> SoundLocList = new List<SoundLoc>();

	/// <summary>
	/// When set, playAction removes the BoxCollider2D and InteractionClick from waitingClickObject
	/// and clears the flag.
	/// </summary>
	bool waitingClick = false;
	GameObject waitingClickObject;

	/// <summary>
	/// Suffix for the "Ho_" and "Puzzle_" PlayerPrefs keys and the value saved as Level;
	/// playPreviousAction treats num_Level - 1 as the previous level's index in Levels.levels.
	/// </summary>
	public int num_Level = 0;

	/// <summary>
	/// The parent must carry Levels, and the child paths used below must exist; GetComponent on a
	/// missing child throws.
	/// </summary>
	void Awake () {
		LevelsSc = transform.parent.GetComponent("Levels") as Levels;
		// The narrator text is the first child of the first child of the narrator panel.
		Panel_Txt_Sc = LevelsSc.Panel_Narrator_Go.transform.GetChild(0).transform.GetChild(0).GetComponent("UILocalize") as UILocalize;
		Ho_PopupLoc_Sc = LevelsSc.Panel_Popup_Go.transform.GetChild(1).transform.GetChild(1).GetComponent("UILocalize") as UILocalize;

		Ho_List_Sc = transform.Find("HO").GetComponent("HoList") as HoList;
		Ho_Panel_Sc = LevelsSc.Panel_HO_Go.GetComponent("HoPanel") as HoPanel;
		Game_Panel_Sc = LevelsSc.Panel_Game_Go.GetComponent("GamePanel") as GamePanel;
		NarratorSound_Sc = LevelsSc.Panel_Narrator_Go.transform.GetChild(0).GetComponent("UIPlaySound") as UIPlaySound;
		PopupSound_Sc = LevelsSc.Panel_Popup_Go.transform.GetChild(1).GetComponent("UIPlaySound") as UIPlaySound;
		// GameObject.Find returns null when nothing is named "Microphone", and the GetComponent
		// call would then throw.
		McInput_Sc = GameObject.Find("Microphone").GetComponent("MicrophoneInput") as MicrophoneInput;

		HudInit_Sc = Camera.main.GetComponent("HudInit") as HudInit;
		BuildSettings_Sc = Camera.main.GetComponent("XiaohongmaoBuildSettings") as XiaohongmaoBuildSettings;

		// Puts the scene objects in their start state before the ambient sources are built.
		InitScreen();

		// Each source is added to this GameObject and never plays on its own; OnEnable decides
		// what starts.
		for (int i = 0; i < AmbiantSoundList.Count; i++) {
			AudioSource ambiant = gameObject.AddComponent<AudioSource>();
			ambiant.clip = AmbiantSoundList[i].AmbiantSoundClip;
			ambiant.playOnAwake = false;
			// Only type 2 loops; every other type plays once per Play call.
			if (AmbiantSoundList[i].AmbiantSoundType == 2) {
				ambiant.loop = true;
			}
			else {
				ambiant.loop = false;
			}
			AmbiantSourceList.Add(ambiant);
		}
	}

	/// <summary>
	/// Runs after Awake and again each time the object is re-enabled. Deactivating the GameObject
	/// stops these coroutines, and the next OnEnable starts them again.
	/// </summary>
	void OnEnable() {
		for (int i = 0; i < AmbiantSourceList.Count; i++) {
			if (AmbiantSourceList[i].loop)
				AmbiantSourceList[i].Play();
			else {
				if (AmbiantSoundList[i].AmbiantSoundType == 1) {
					StartCoroutine("PlayRandomSound", i);
				}
			}
		}
	}

	/// <summary>
	/// Waits a random delay, plays once, and waits for the clip to finish before drawing the next
	/// delay. For example, with RandomMin 5 and RandomMax 10, each playback is followed by a gap of
	/// 5 to 10 s.
	/// </summary>
	IEnumerator PlayRandomSound(int audioIndex) {
		while (true) {
			float t = Random.Range(AmbiantSoundList[audioIndex].RandomMin, AmbiantSoundList[audioIndex].RandomMax);
			yield return new WaitForSeconds(t);
			AmbiantSourceList[audioIndex].Play();
			while (AmbiantSourceList[audioIndex].isPlaying) {
				yield return null;
			}
		}
	}

	public int getLevel() {
		return num_Level;
	}

	/// <summary>
	/// With firstLevel true, the HO state and index are reset to -1, so the increment gives action
	/// 0. The result is clamped to the last action: with 5 actions, index 4 becomes 5, then min(5,
	/// 4) = 4, so the last action replays.
	/// </summary>
	public void playNextAction(bool firstLevel) {
		if (firstLevel) {
			LevelsSc.prevButton.SetActive(false);
			Ho_List_Sc.resetHo();
			playActionIndex = -1;
		}
		else {
			LevelsSc.prevButton.SetActive(true);
		}
		playActionIndex++;
		playActionIndex = Mathf.Min(playActionIndex, actionList.Count - 1);
		playAction();
	}

	public void playPreviousAction() {
		playActionIndex--;
		// Checked before clamping: the back button hides only when landing on action 0 of level 0.
		if (playActionIndex == 0 && num_Level == 0) {
			LevelsSc.prevButton.SetActive(false);
		}
		else {
			LevelsSc.prevButton.SetActive(true);
		}
		// Stepping back from action 0 gives -1, which hands control to the previous level. That
		// level's last jumpNextAction sets the scroll, the same value the Next_Level case passes.
		playActionIndex = Mathf.Max(-1, playActionIndex);
		if (playActionIndex == -1) {
			GamePlay gamePlaySc = LevelsSc.levels[num_Level - 1].GetComponent<GamePlay>();
			int gamePlayScIndex = gamePlaySc.actionList.Count - 1;
			LevelsSc.setScroll(gamePlaySc.jumpNextAction[gamePlayScIndex]);
			LevelsSc.changePrevLevel();
		}
		else if (actionList[playActionIndex] == (int)ActionName.Game) {
			playPreviousAction();
		}
		else {
			playAction();
		}
	}

	/// <summary>
	/// Values other than Hide, Show and Anim leave the object as it is; Anim needs an Animation
	/// component on the object.
	/// </summary>
	public void InitScreen() {
		for (int i = 0; i < ScreenObject.Count; i++) {
			ObjectActionType action = (ObjectActionType)ObjectsStartAction[i];
			switch (action) {
				case ObjectActionType.Hide: {
					ScreenObject[i].SetActive(false);
				} break;
				case ObjectActionType.Show: {
					ScreenObject[i].SetActive(true);
				} break;
				case ObjectActionType.Anim: {
					ScreenObject[i].SetActive(true);
					ScreenObject[i].GetComponent<Animation>().Play(ObjectsStartActionAnimName[i]);
				} break;
			}
		}
	}

	public void restartGameplay() {
		for (int i = 0; i < ScreenObject.Count; i++) {
			// Rewind, Play, Sample and Stop pose the default clip at its first frame and leave it
			// stopped.
			if (ScreenObject[i].GetComponent<Animation>() != null) {
				ScreenObject[i].SetActive(true);
				ScreenObject[i].GetComponent<Animation>().Rewind();
				ScreenObject[i].GetComponent<Animation>().Play();
				ScreenObject[i].GetComponent<Animation>().Sample();
				ScreenObject[i].GetComponent<Animation>().Stop();
			}

			// Only Hide is reapplied, so Show and Anim objects stay active after the rewind above.
			ObjectActionType action = (ObjectActionType)ObjectsStartAction[i];
			switch (action) {
				case ObjectActionType.Hide: {
					ScreenObject[i].SetActive(false);
				} break;
			}
		}
		if (num_Level == 0) {
			LevelsSc.prevButton.SetActive(false);
		}
		else {
			LevelsSc.prevButton.SetActive(true);
		}
		// Always restarts at action 0 of this level.
		playActionIndex = 0;
		playAction();
	}

	/// <summary>
	/// Restores saved HO and puzzle results, which are stored as the strings "True" or "False",
	/// before jumping straight to index.
	/// </summary>
	public void loadAction(int index) {
		if (PlayerPrefs.HasKey("Ho_" + num_Level)) {
			string Ho_bool = PlayerPrefs.GetString("Ho_" + num_Level);
			if (Ho_bool == "True") {
				Ho_List_Sc.hideHO();
			}
		}
		if (PlayerPrefs.HasKey("Puzzle_" + num_Level)) {
			string Puzzle_bool = PlayerPrefs.GetString("Puzzle_" + num_Level);
			// Assumes a Puzzle child exists whenever the Puzzle_ key is present.
			GamePuzzle PuzzleSc = transform.Find("Puzzle").GetComponent("GamePuzzle") as GamePuzzle;
			if (Puzzle_bool == "True") {
				PuzzleSc.placeAllPiece();
			}
		}

		playActionIndex = index;
		playAction();
	}
	
	/// <summary>
	/// Each frame, for voice actions, compares the sound component's clip with the localized one.
	/// On a mismatch it assigns and plays the new clip, so playback starts once per change rather
	/// than every frame.
	/// </summary>
	public void Update() {
		if (!LevelsSc.getIsTransition() && playActionIndex != -1) {
			switch ((ActionName)actionList[playActionIndex]) {
				case ActionName.Narrator: {
					if (SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex] != null) {
						// While the options panel is open, the clip is not swapped, so the swap
						// happens on the first frame after the panel closes.
						if (NarratorSound_Sc.audioClip != SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex] && !HudInit_Sc.Panel_Options.activeSelf) {	
							NarratorSound_Sc.audioClip = SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex];
							NarratorSound_Sc.Play();
						}
					}
					else {
						NarratorSound_Sc.audioClip = null;
					}

				} break;
				case ActionName.Dial: {
					// A Dial action's sound component sits on that action's popup object, so it is
					// fetched again each frame.
					DialSound_Sc = actionPopup[playActionIndex].GetComponent("UIPlaySound") as UIPlaySound;

					if (SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex] != null) {
						if (DialSound_Sc.audioClip != SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex] && !HudInit_Sc.Panel_Options.activeSelf) {
							DialSound_Sc.audioClip = SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex];
							DialSound_Sc.Play();
						}
					}
					else {
						DialSound_Sc.audioClip = null;
					}

				} break;
				case ActionName.Popup: {

					if (SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex] != null) {
						if (PopupSound_Sc.audioClip != SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex] && !HudInit_Sc.Panel_Options.activeSelf) {
							PopupSound_Sc.audioClip = SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex];
							PopupSound_Sc.Play();
						}
					}
					else {
						PopupSound_Sc.audioClip = null;
					}

				} break;
			}
		}
	}

	/// <summary>
	/// Returns the first SoundLoc whose languageName equals the saved Language; when names repeat,
	/// the earliest one wins, and -1 means no match.
	/// </summary>
	int getSoundLanguageIndex() {
		for (int i = 0; i < SoundLocList.Count; i++) {
			if (SoundLocList[i].languageName == PlayerPrefs.GetString("Language")) {
				return i;
			}
		}
		return -1;
	}

	void playAction() {
		PlayerPrefs.SetInt("Level", num_Level);
		// Level_Max only grows: with Level_Max at 3, replaying level 1 leaves it at 3.
		if (PlayerPrefs.GetInt("Level_Max") <= num_Level) {
			PlayerPrefs.SetInt("Level_Max", num_Level);
		}
		PlayerPrefs.SetInt("Action", playActionIndex);
		
		
		Ho_List_Sc.setPlayHo(false);

		LevelsSc.Panel_HUD_Go.SetActive(true);
		LevelsSc.Panel_Narrator_Go.SetActive(false);
		LevelsSc.Panel_Dial_Go.SetActive(false);
		LevelsSc.Panel_Popup_Go.SetActive(false);
		LevelsSc.Panel_HO_Go.SetActive(false);
		LevelsSc.Panel_Game_Go.SetActive(false);

		// Every dial child is deactivated so that only the popup reactivated in the Dial case
		// shows.
		for (int i = 0; i < LevelsSc.Panel_Dial_Go.transform.childCount; i++) {
			LevelsSc.Panel_Dial_Go.transform.GetChild(i).gameObject.SetActive(false);
		}

		Ho_Panel_Sc = LevelsSc.Panel_HO_Go.GetComponent("HoPanel") as HoPanel;
		Ho_Panel_Sc.EasyBar.SetActive(false);
		Ho_Panel_Sc.NormalBar.SetActive(false);
		Ho_Panel_Sc.HardBar.SetActive(false);

		// Stops the previous action's coroutines by name so none can act on the new index;
		// ActionObjectIsPlay would otherwise call playActionObjectEnd for this action.
		StopCoroutine("Blowing");

		if (waitingClick) {
			Destroy(waitingClickObject.GetComponent<BoxCollider2D>());
			Destroy(waitingClickObject.GetComponent<InteractionClick>());
			waitingClick = false;
		}
		StopCoroutine("WaitingClick");
		StopCoroutine("ActionObjectIsPlay");

		LevelsSc.nextButtonDisable.SetActive(false);

		// There is no next button on the last action.
		if (playActionIndex == actionList.Count - 1) {
			LevelsSc.nextButton.SetActive(false);
		}
		else {
			LevelsSc.nextButton.SetActive(true);
		}
		
		// Leaving a running game. On Next_Level the game at this index is reset; otherwise the
		// game at the following index is reset, which is the Game action playPreviousAction
		// skipped when stepping back.
		if (onGame) {
			if (actionList[playActionIndex] == (int)ActionName.Next_Level) {
				switch ((GameType)actionGameType[playActionIndex]) {
				    case GameType.Puzzle:
				        transform.Find("Puzzle").gameObject.SetActive(false);
				        break;
				    case GameType.Blow:
				        GameBlow BlowScBlow = transform.Find("Blow").GetComponent("GameBlow") as GameBlow;
				    	BlowScBlow.resetBlow();
				        break;
				    case GameType.Click:
				    	GameClick ClickScClick = actionPopup[playActionIndex].GetComponent("GameClick") as GameClick;
				    	ClickScClick.resetClick();
				        break;
				    case GameType.Shake:
				    	GameShake ShakeScShake = actionPopup[playActionIndex].GetComponent("GameShake") as GameShake;
				    	ShakeScShake.resetShake();
				        break;
				}
			}
			else {
				if ((playActionIndex+1) < actionGameType.Count) {
					switch ((GameType)actionGameType[(playActionIndex+1)]) {
					    case GameType.Puzzle:
					        transform.Find("Puzzle").gameObject.SetActive(false);
					        break;
					    case GameType.Blow:
					        GameBlow BlowScBlow = transform.Find("Blow").GetComponent("GameBlow") as GameBlow;
					    	BlowScBlow.resetBlow();
					        break;
					    case GameType.Click:
					    	GameClick ClickScClick = actionPopup[playActionIndex+1].GetComponent("GameClick") as GameClick;
					    	ClickScClick.resetClick();
					        break;
					    case GameType.Shake:
					    	GameShake ShakeScShake = actionPopup[playActionIndex+1].GetComponent("GameShake") as GameShake;
					    	ShakeScShake.resetShake();
					        break;
					}
				}
			}
			onGame = false;
		}
		else {
			// Outside a game, a puzzle with a saved result is hidden and reset.
			if (transform.Find("Puzzle") != null) {
				if (PlayerPrefs.HasKey("Puzzle_" + num_Level)) {
					transform.Find("Puzzle").gameObject.SetActive(false);
					GamePuzzle PuzzleSc = transform.Find("Puzzle").GetComponent("GamePuzzle") as GamePuzzle;
					PuzzleSc.resetPuzzle();
				}
			}
		}

		// The main camera must carry a ZoomScreen.
		ZoomScreen ZoomScSc = Camera.main.GetComponent("ZoomScreen") as ZoomScreen;
		if (zoomOn) {
			ZoomScSc.setZoom(true);	
		}
		else {
			ZoomScSc.setZoom(false);
		}

		switch ((ActionName)actionList[playActionIndex]) {
			case ActionName.Narrator: {
				Panel_Txt_Sc.key = actionNarrator[playActionIndex];

				// The clip plays at once; Update then sees matching clips and does nothing.
				if (SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex] != null) {
					NarratorSound_Sc.audioClip = SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex];
					NarratorSound_Sc.Play();
				}
				else {
					NarratorSound_Sc.audioClip = null;
				}

				LevelsSc.Panel_Narrator_Go.SetActive(true);
				playActionObject();
			} break;
			case ActionName.Dial: {
				actionPopup[playActionIndex].SetActive(true);

				DialLoc_Sc = actionPopup[playActionIndex].transform.GetChild(0).GetComponent("UILocalize") as UILocalize;
				DialLoc_Sc.key = actionNarrator[playActionIndex];
				
				DialSound_Sc = actionPopup[playActionIndex].GetComponent("UIPlaySound") as UIPlaySound;

				if (SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex] != null) {
					DialSound_Sc.audioClip = SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex];
					DialSound_Sc.Play();
				}
				else {
					DialSound_Sc.audioClip = null;
				}

				LevelsSc.Panel_Dial_Go.SetActive(true);
				playActionObject();
			} break;
			case ActionName.HO: {
				playActionObject();
				startHo();
			} break;
			case ActionName.Next_Level: {
				// Passes this entry's jumpNextAction to setScroll, the same value
				// playPreviousAction reads from a level's last action when returning to it.
				LevelsSc.setScroll(jumpNextAction[playActionIndex]);
				
				playActionIndex-=2;
				LevelsSc.changeNextLevel();
			} break;
			case ActionName.Popup: {
				Ho_PopupLoc_Sc.key = actionNarrator[playActionIndex];
				Ho_PopupClose_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG/Close").GetComponent("BtnClosePopup") as BtnClosePopup;
				Ho_PopupClose_Sc.setPopupNormal();
				Ho_PopupCloseBlack_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG_Noir").GetComponent("BtnClosePopup") as BtnClosePopup;
				Ho_PopupCloseBlack_Sc.setPopupNormal();

				if (SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex] != null) {
					PopupSound_Sc.audioClip = SoundLocList[getSoundLanguageIndex()].AudioClipList[playActionIndex];
					PopupSound_Sc.Play();
				}
				else {
					PopupSound_Sc.audioClip = null;
				}

				LevelsSc.Panel_Popup_Go.SetActive(true);
			} break;
			// Object steps run before the game starts; only Puzzle turns on the game panel here.
			case ActionName.Game: {
				playActionObject();
				switch ((GameType)actionGameType[playActionIndex]) {
				    case GameType.Puzzle:
				        LevelsSc.Panel_Game_Go.SetActive(true);
				        startPuzzle();
				        break;
				    case GameType.Blow:
				        startBlow();
				        break;
				    case GameType.Click:
				    	startClick();
				        break;
				    case GameType.Shake:
				    	startShake();
				        break;
				}
			} break;
			case ActionName.ObjectAction: {
				playActionObject();
			} break;
			// Marks the story finished and returns to the menu; builds with ASE set also trigger
			// the more-games button.
			case ActionName.TheEnd: {
				PlayerPrefs.SetString("Story_Finish", "True");
				LevelsSc.Panel_Menu_Go.SetActive(true);
				LevelsSc.Menu_BG_Go.SetActive(true);
				LevelsSc.Title_Go.SetActive(true);
				LevelsSc.Panel_HUD_Go.SetActive(false);
				LevelsSc.desactiveLevel();
				if (BuildSettings_Sc.ASE) {
					LevelsSc.MoreGame_Go.GetComponent<MoreGameBtn>().OnClick();
				}
			} break;
			// Only freemium builds stop at the menu here; other builds continue through
			// Levels.nextAction.
			case ActionName.FreemiumEnd: {
				if (BuildSettings_Sc.freemiumVersion) {
					LevelsSc.Panel_Menu_Go.SetActive(true);
					LevelsSc.Menu_BG_Go.SetActive(true);
					LevelsSc.Panel_HUD_Go.SetActive(false);
				}
				else {
					LevelsSc.nextAction();
				}
			} break;
			case ActionName.NextAction: {
				LevelsSc.nextAction();
			} break;
		}
	}

	/// <summary>
	/// Applies every step of the ObjectActionList entry chosen by actionGameObject. If any step is
	/// Anim and jumpNextAction is set, the next button is hidden and the animations are waited on;
	/// otherwise the action ends immediately.
	/// </summary>
	void playActionObject() {
		int index = actionGameObject[playActionIndex];
		bool ActionObjectIsPlay = false;

		for (int i = 0; i < ObjectActionList[index].ActionOfObject.Count; i++) { // Pour chaque action lié à cet action
			int myAction = ObjectActionList[index].ActionOfObject[i];
			int myObject = ObjectActionList[index].ObjectToAction[i];
			string myAnim = ObjectActionList[index].ActionAnimName[i];

			switch ((ObjectActionType)myAction) { // On effectue l'action sur l'object prevu
				case ObjectActionType.Hide: {
					ScreenObject[myObject].SetActive(false);
				} break;
				case ObjectActionType.Show: {
					ScreenObject[myObject].SetActive(true);
				} break;
				case ObjectActionType.Anim: {
					ScreenObject[myObject].SetActive(true);
					ScreenObject[myObject].GetComponent<Animation>().Play(myAnim);
					ActionObjectIsPlay = true;
				} break;
				// Poses the named clip at its first frame and stops it, without counting as a
				// running animation.
				case ObjectActionType.Rewind: {
					ScreenObject[myObject].SetActive(true);
					ScreenObject[myObject].GetComponent<Animation>().Rewind(myAnim);
					ScreenObject[myObject].GetComponent<Animation>().Play(myAnim);
					ScreenObject[myObject].GetComponent<Animation>().Sample();
					ScreenObject[myObject].GetComponent<Animation>().Stop(myAnim);
				} break;
			}
		}
		if (ActionObjectIsPlay && jumpNextAction[playActionIndex]) { // Si une des actions lié à cet action, est une animation
			LevelsSc.nextButton.SetActive(false);
			StartCoroutine("ActionObjectIsPlay", index);
		}
		else {
			playActionObjectEnd();
		}
	}

	/// <summary>
	/// Waits 1 s, then polls each frame until none of the Anim steps IsPlaying. For example, a 0.5
	/// s clip has already ended at the first check, so the action ends after about 1 s; a 3 s clip
	/// ends it on the frame after it stops.
	/// </summary>
	IEnumerator ActionObjectIsPlay(int index) {
		yield return new WaitForSeconds(1f); // Pour laisser l'animation démarrer et mettre isPlaying à True
		bool finish = false;

		while (!finish) { // Tant que l'une des animaitons est pas fini, on reboucle
			finish = true;
			for (int i = 0; i < ObjectActionList[index].ActionOfObject.Count; i++) { // Pour chaque action lié à cet action
				int myAction = ObjectActionList[index].ActionOfObject[i];
				int myObject = ObjectActionList[index].ObjectToAction[i];
				string myAnim = ObjectActionList[index].ActionAnimName[i];

				switch ((ObjectActionType)myAction) { // Quand on effectue une Anim on ragarde s'il a terminé
					case ObjectActionType.Anim: {
						if (ScreenObject[myObject].GetComponent<Animation>().IsPlaying(myAnim)) {
							finish = false;
						}
					} break;
				}
			}
			yield return null;
		}
		playActionObjectEnd();
	}

	/// <summary>
	/// With jumpNextAction set, Levels advances automatically; otherwise the player must press
	/// next.
	/// </summary>
	void playActionObjectEnd() {
		if (jumpNextAction[playActionIndex]) {
			LevelsSc.nextAction();
		}
		else {
			LevelsSc.nextButton.SetActive(true);
		}
	}

	/// <summary>
	/// Only the puzzle game has a hint here.
	/// </summary>
	public void hintGame() {
		if (actionGameType[playActionIndex] == (int)GameType.Puzzle) {
			GamePuzzle PuzzleSc = transform.Find("Puzzle").GetComponent("GamePuzzle") as GamePuzzle;
			PuzzleSc.HintPuzzle();
		}
	}

	/// <summary>
	/// An already solved puzzle is shown complete with the replay button and leaves onGame false,
	/// so leaving it resets nothing.
	/// </summary>
	public void startPuzzle() {
		transform.Find("Puzzle").gameObject.SetActive(true);
		GamePuzzle PuzzleSc = transform.Find("Puzzle").GetComponent("GamePuzzle") as GamePuzzle;

		if (PlayerPrefs.GetString("Puzzle_" + num_Level) == "True") {
			PuzzleSc.placeAllPiece();
			Game_Panel_Sc.HintBtn.SetActive(false);
			Game_Panel_Sc.ReplayBtn.SetActive(true);
		}
		else {
			onGame = true;
			PuzzleSc.startGame();
		}
	}

	/// <summary>
	/// Sets onGame before starting, so that playAction resets this game if the player leaves.
	/// </summary>
	public void startBlow() {
		transform.Find("Blow").gameObject.SetActive(true);
		GameBlow BlowSc = transform.Find("Blow").GetComponent("GameBlow") as GameBlow;
		onGame = true;
		BlowSc.startGame();
	}

	/// <summary>
	/// Only clears the flag, so a later playAction leaves the game's state alone.
	/// </summary>
	public void endBlow() {
		onGame = false;
	}

	public void startShake() {
		transform.Find("Shake").gameObject.SetActive(true);
		GameShake ShakeSc = transform.Find("Shake").GetComponent("GameShake") as GameShake;
		onGame = true;
		ShakeSc.startGame();
	}

	public void endShake() {
		onGame = false;
	}

	/// <summary>
	/// The click game lives on the current action's popup object, not on a child of this level.
	/// </summary>
	public void startClick() {
		actionPopup[playActionIndex].gameObject.SetActive(true);
		GameClick ClickSc = actionPopup[playActionIndex].GetComponent("GameClick") as GameClick;
		onGame = true;
		ClickSc.startGame();
	}

	public void endClick() {
		onGame = false;
	}

	/// <summary>
	/// Writing "False" makes startPuzzle take the unsolved branch and set onGame again.
	/// </summary>
	public void replayGame() {
		if (actionGameType[playActionIndex] == (int)GameType.Puzzle) {
			PlayerPrefs.SetString("Puzzle_" + num_Level, "False");
			GamePuzzle PuzzleSc = transform.Find("Puzzle").GetComponent("GamePuzzle") as GamePuzzle;
			PuzzleSc.restart();
			startPuzzle();
		}
	}

	/// <summary>
	/// Clears the saved result before restarting, so startHo runs the game instead of showing the
	/// solved state.
	/// </summary>
	public void replayHo() {
		PlayerPrefs.SetString("Ho_" + num_Level, "False");
		Ho_List_Sc.setPlayHo(false);
		Ho_List_Sc.resetHo();
		startHo();
	}
	public void stopHo() {
		Ho_List_Sc.setPlayHo(false);
		Ho_List_Sc.resetHo();
	}
	public void hintHo() {
		Ho_List_Sc.hintHo();
	}

	/// <summary>
	/// A solved HO hides the objects and shows only the replay button; otherwise HoList runs the
	/// game.
	/// </summary>
	void startHo() {
		if (PlayerPrefs.GetString("Ho_" + num_Level) == "True") {
			Ho_List_Sc.hideHO();

			Ho_Panel_Sc.HoBarBG.SetActive(false);
			Ho_Panel_Sc.HintBtn.SetActive(false);
			Ho_Panel_Sc.ReplayBtn.SetActive(true);
			LevelsSc.Panel_HO_Go.SetActive(true);
		}
		else {
			Ho_List_Sc.startHo();
		}
	}

	public void closePopupStartHo() {
		Ho_List_Sc.initHo();
	}

	public void closePopupEndHo() {
		Ho_List_Sc.initEnd();
	}

	/// <summary>
	/// Calls InitGame on the current action's game, looking up Puzzle and Blow on child objects and
	/// Click and Shake on the action's popup.
	/// </summary>
	public void closePopupStartGame() {
		switch ((GameType)actionGameType[playActionIndex]) {
			case GameType.Puzzle: {
				GamePuzzle PuzzleSc = transform.Find("Puzzle").GetComponent("GamePuzzle") as GamePuzzle;
				PuzzleSc.InitGame();
			} break;
			case GameType.Blow: {
				GameBlow BlowSc = transform.Find("Blow").GetComponent("GameBlow") as GameBlow;
				BlowSc.InitGame();
			} break;
			case GameType.Click: {
				GameClick ClickSc = actionPopup[playActionIndex].GetComponent("GameClick") as GameClick;
				ClickSc.InitGame();
			} break;
			case GameType.Shake: {
				GameShake ShakeSc = actionPopup[playActionIndex].GetComponent("GameShake") as GameShake;
				ShakeSc.InitGame();
			} break;
		}
	}

	/// <summary>
	/// Besides calling initEndGame, clears onGame, so the next playAction does not reset a finished
	/// game.
	/// </summary>
	public void closePopupEndGame() {
		switch ((GameType)actionGameType[playActionIndex]) {
			case GameType.Puzzle: {
				GamePuzzle PuzzleSc = transform.Find("Puzzle").GetComponent("GamePuzzle") as GamePuzzle;
				PuzzleSc.initEndGame();
				onGame = false;
			} break;
			case GameType.Blow: {
				GameBlow BlowSc = transform.Find("Blow").GetComponent("GameBlow") as GameBlow;
				BlowSc.initEndGame();
				onGame = false;
			} break;
			case GameType.Click: {
				GameClick ClickSc = actionPopup[playActionIndex].GetComponent("GameClick") as GameClick;
				ClickSc.initEndGame();
				onGame = false;
			} break;
			case GameType.Shake: {
				GameShake ShakeSc = actionPopup[playActionIndex].GetComponent("GameShake") as GameShake;
				ShakeSc.initEndGame();
				onGame = false;
			} break;
		}
	}
}
