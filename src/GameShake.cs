/*
 * Runs a level step where the player shakes the device, or taps this object's children, and each
 * counted shake triggers a configured group of show, hide and animation actions on scene objects.
 * startGame either shows an optional start popup or calls InitGame directly. InitGame arms input
 * by adding an InteractionClick to every child and setting startShake and waitShaken. Update then
 * polls the accelerometer and the clicks and calls playActionObject, which runs one action group,
 * optionally waits in a coroutine for its animations, and then either re-arms input or calls
 * endGame. endGame shows an optional end popup or goes straight to initEndGame, which moves the
 * level on through Levels.nextAction. Popup audio comes from a per-language clip list: slot 0 for
 * the start popup, slot 1 for the end popup and slot 2 during play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameShake : MonoBehaviour {
	private GamePlay GamePlaySc;
	private GamePanel Game_Panel_Sc;
	private UILocalize Ho_PopupLoc_Sc;
	private BtnClosePopup Ho_PopupClose_Sc;
	private BtnClosePopup Ho_PopupCloseBlack_Sc;
	private Levels LevelsSc;
	private UIPlaySound PopupSound_Sc;
	private BtnNextDisable BtnNextDisable_Sc;
	private HudInit HudInit_Sc;

	/// <summary>
	/// When this is empty, startGame skips the popup and calls InitGame at once, and InitGame
	/// leaves the popup panel alone.
	/// </summary>
	public string popupStartStr = string.Empty;
	public string popupEndStr = string.Empty;
	/// <summary>
	/// Handed to BtnNextDisable.setPopup when play starts.
	/// </summary>
	public string popupNextDisableStr = string.Empty;

	[System.Serializable]
	public class SoundLoc{
		public string languageName = string.Empty;
		public List<AudioClip> AudioClipList = new List<AudioClip>();
		/// <summary>
		/// Fills nbAudioClip null slots so that indexes 0 to 2 exist; the code reads index 2, so
		/// each list needs at least three entries.
		/// </summary>
		public SoundLoc(string lang, int nbAudioClip){
			languageName = lang;
			for(int i=0;i<nbAudioClip;i++){
				AudioClipList.Add(null);
			}
		}
	}
	/// <summary>
	/// getSoundLanguageIndex returns -1 when no entry matches Localization.language, and every
	/// caller indexes this list with that result directly, so an entry for the current language
	/// must exist.
	/// </summary>
	public List<SoundLoc> SoundPopupList = new List<SoundLoc>();

	/// <summary>
	/// Once an action group finishes, playActionObjectEnd compares nbShake with this value; when
	/// nbShake reaches it, the game ends.
	/// </summary>
	public int nbShakeMax = 1;

	public List<GameObject> ScreenObject = new List<GameObject>(); //Game object in the screen need to play animation
	public List<int> ObjectsStartAction = new List<int>();
	[System.Serializable]
	public class ObjectsAction{
		public string ObjectActionName = "Name the Action";
		public List<int> ObjectToAction = new List<int>();
		public List<int> ActionOfObject = new List<int>();
		public List<string> ActionAnimName = new List<string>();
		public ObjectsAction(){
			ObjectToAction.Add(0);
			ActionOfObject.Add(0);
			ActionAnimName.Add(string.Empty);
		}
	}
	public List<ObjectsAction> ObjectActionList = new List<ObjectsAction>(); //Keep the actions that the OBJECTS need to do
	/// <summary>
	/// Together with endIndex, gives each group i of ObjectActionList an inclusive, zero-based
	/// range of shake numbers. For example, with startIndex {0,2} and endIndex {1,4}, the third
	/// shake (nbShake 3, tested as 2) selects group 1.
	/// </summary>
	public List<int> startIndex = new List<int>();
	public List<int> endIndex = new List<int>();
	public List<int> actionIndex = new List<int>();

	/// <summary>
	/// Linear search that returns the first entry whose language matches, or -1 when none does.
	/// </summary>
	private int getSoundLanguageIndex(){
		for(int i=0;i<SoundPopupList.Count;i++){
			if(SoundPopupList[i].languageName == Localization.language){
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Only x and y are written each frame; z stays 0, so normalizing works on the 2D tilt alone.
	/// </summary>
	Vector3 accelerationDirection = new Vector3(0, 0, 0);
	private bool startShake;
	private int nb_Child;
	private int nbShake;
	/// <summary>
	/// Stays true while tilt is past the threshold; waitShaken allows only one counted shake per
	/// action cycle.
	/// </summary>
	private bool shaken;
	private bool waitShaken;
	/// <summary>
	/// These flags keep Update syncing the popup clip while the start or end popup is open.
	/// </summary>
	private bool popupStartShow;
	private bool popupEndShow;
	
	/// <summary>
	/// Assumes GamePlay sits on the parent and Levels on the grandparent. The child count is taken
	/// once here, so children added later are never armed or cleaned up.
	/// </summary>
	void Awake(){
		HudInit_Sc = Camera.main.GetComponent("HudInit") as HudInit;
		LevelsSc = transform.parent.transform.parent.GetComponent("Levels") as Levels;
		GamePlaySc = transform.parent.GetComponent("GamePlay") as GamePlay;
		Ho_PopupLoc_Sc = LevelsSc.Panel_Popup_Go.transform.GetChild(1).transform.GetChild(1).GetComponent("UILocalize") as UILocalize;
		Game_Panel_Sc = LevelsSc.Panel_Game_Go.GetComponent("GamePanel") as GamePanel;
		PopupSound_Sc = LevelsSc.Panel_Popup_Go.transform.GetChild(1).GetComponent("UIPlaySound") as UIPlaySound;
		BtnNextDisable_Sc = LevelsSc.nextButtonDisable.GetComponent("BtnNextDisable") as BtnNextDisable;
		nb_Child = transform.childCount;
	}

	//Reset the game
	public void resetShake(){
		startShake = false;
		// Stopping by name works because the coroutine is also started by name.
		StopCoroutine("ActionObjectIsPlay");
		for(int i=0;i<ObjectActionList.Count;i++){
			for(int j=0;j<ObjectActionList[i].ActionOfObject.Count;j++){
				int typeOfAction = ObjectActionList[i].ActionOfObject[j];
				int objectToAction = ObjectActionList[i].ObjectToAction[j];
				string animName = ObjectActionList[i].ActionAnimName[j];
				// Only Anim actions are reset here; objects changed by Hide, Show or Rewind keep
				// their current state.
				switch((ObjectActionType)typeOfAction){
				case ObjectActionType.Anim:
					ScreenObject[objectToAction].SetActive(false);
					ScreenObject[objectToAction].GetComponent<Animation>().Sample(); //put the animation to last position to reset it
					ScreenObject[objectToAction].GetComponent<Animation>().Stop(animName);
					break;
				}
			}
		}
		// Removing the click components lets InitGame add fresh ones on the next run.
		for(int i=0;i<nb_Child;i++){
			//Reset InteractionClick for SHOW-HIDE OBJECTS
			Destroy(transform.GetChild(i).GetComponent<InteractionClick>());
		}
	}

	//Launch the game
	//if there is a Start POPUP first
	public void startGame(){
		if(popupStartStr != string.Empty){
			popupStartShow = true;
			LevelsSc.prevButton.SetActive(false);
			LevelsSc.nextButton.SetActive(false);
			LevelsSc.nextButtonDisable.SetActive(false);
			Ho_PopupLoc_Sc.key = popupStartStr;
			LevelsSc.Panel_Popup_Go.SetActive(true);
			// Both the close button and the dark background are put into start mode, so either one
			// closes the popup the same way.
			Ho_PopupClose_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG/Close").GetComponent("BtnClosePopup") as BtnClosePopup;
			Ho_PopupClose_Sc.setPopupStartGame();
			Ho_PopupCloseBlack_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG_Noir").GetComponent("BtnClosePopup") as BtnClosePopup;
			Ho_PopupCloseBlack_Sc.setPopupStartGame();
			// Clip 0 is played only if it is assigned; otherwise the player's clip is cleared so a
			// stale clip is not replayed.
			if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[0] != null){
				PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[0];
				PopupSound_Sc.Play();
			} else{
				PopupSound_Sc.audioClip = null;
			}
		} else{
			InitGame();
		}
	}

	//INIT the game part
	public void InitGame(){
		popupStartShow = false;
		if(popupStartStr != string.Empty){
			LevelsSc.Panel_Popup_Go.SetActive(false);
		}
		//Launch the Disable POPUP when the game is started
		BtnNextDisable BtnNextDisable_Sc = LevelsSc.nextButtonDisable.GetComponent("BtnNextDisable") as BtnNextDisable;
		BtnNextDisable_Sc.setPopup (popupNextDisableStr);
		// Slot 2 is assigned without being played; Update later replays it only while the popup
		// panel is active.
		if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[2] != null){
			PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[2];
		} else{
			PopupSound_Sc.audioClip = null;
		}
		//Initial set up
		LevelsSc.prevButton.SetActive(true);
		LevelsSc.nextButton.SetActive(false);
		LevelsSc.nextButtonDisable.SetActive(true); //show disable_next_button
		// Every child needs a Collider2D, and playActionObjectEnd and Update later assume each
		// child has this InteractionClick.
		for(int i=0;i<nb_Child;i++){
			//Add InteractionClick for REPLACE OBJECTS
			transform.GetChild(i).gameObject.AddComponent<InteractionClick>();
			transform.GetChild(i).GetComponent<Collider2D>().enabled = true; //enable the Colliders of the puzzle pices
			InteractionClick Click_Sc = transform.GetChild(i).GetComponent("InteractionClick") as InteractionClick;
			Click_Sc.initClick(LevelsSc.nextButtonDisable); //Init the script 
		}
		// Resetting the count and setting waitShaken arms accelerometer detection for the first
		// shake.
		nbShake = 0;
		startShake = true;
		waitShaken = true;
	}

	//End the game part
	private	void endGame(){
		startShake = false;
		// Disabling colliders and removing click components stops any more taps from counting
		// after the last shake.
		for(int i=0;i<nb_Child;i++){
			transform.GetChild(i).GetComponent<Collider2D>().enabled = false;
			//Reset InteractionClick for REPLACE OBJECTS
			Destroy(transform.GetChild(i).GetComponent<InteractionClick>());
		}
		if(popupEndStr != string.Empty){
			popupEndShow = true;
			LevelsSc.prevButton.SetActive(false);
			LevelsSc.nextButton.SetActive(false);
			LevelsSc.nextButtonDisable.SetActive(false);
			Ho_PopupLoc_Sc.key = popupEndStr;
			LevelsSc.Panel_Popup_Go.SetActive(true);
			Ho_PopupClose_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG/Close").GetComponent("BtnClosePopup") as BtnClosePopup;
			Ho_PopupClose_Sc.setPopupEndGame();
			Ho_PopupCloseBlack_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG_Noir").GetComponent("BtnClosePopup") as BtnClosePopup;
			Ho_PopupCloseBlack_Sc.setPopupEndGame();
			if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[1] != null){
				PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[1];
				PopupSound_Sc.Play();
			} else{
				PopupSound_Sc.audioClip = null;
			}
		} else{
			// With no end popup, endBlow is called and the level advances at once.
			GamePlaySc.endBlow();
			initEndGame();
		}
	}

	//INIT the end game part
	public void initEndGame(){
		popupEndShow = false;
		if(popupEndStr != string.Empty){
			LevelsSc.Panel_Popup_Go.SetActive(false);
		}
		LevelsSc.prevButton.SetActive(true);
		LevelsSc.nextButton.SetActive(true);
		LevelsSc.nextButtonDisable.SetActive(false);
		// Leaves next enabled and hands control back to Levels.
		LevelsSc.nextAction();
	}

	//start action object and waiting to finish before restart a shake
	void playActionObject(){
		// Clearing startShake stops Update from polling input while the action group runs.
		startShake = false;
		
		int indexActionIsPlay = 0;
		// If no range holds the shake number, group 0 runs; if several ranges hold it, the last
		// one wins.
		for(int i=0;i<startIndex.Count;i++){
			if(nbShake-1 >= startIndex[i] && nbShake-1 <= endIndex[i]){
				indexActionIsPlay = i;
			}
		}

		// Only Anim actions make the flow wait; Hide, Show and Rewind take effect immediately.
		bool waitForAction = false;
		for(int j=0;j<ObjectActionList[indexActionIsPlay].ActionOfObject.Count;j++){
			int typeOfAction = ObjectActionList[indexActionIsPlay].ActionOfObject[j];
			int objectToAction = ObjectActionList[indexActionIsPlay].ObjectToAction[j];
			string animName = ObjectActionList[indexActionIsPlay].ActionAnimName[j];
			switch((ObjectActionType)typeOfAction){
			case ObjectActionType.Hide:
				ScreenObject[objectToAction].SetActive(false);
				break;
			case ObjectActionType.Show:
				ScreenObject[objectToAction].SetActive(true);
				break;
			case ObjectActionType.Anim:
				ScreenObject[objectToAction].SetActive(true);
				ScreenObject[objectToAction].GetComponent<Animation>().Play(animName);
				waitForAction = true;
				break;
			case ObjectActionType.Rewind:
				ScreenObject[objectToAction].SetActive(true);
				ScreenObject[objectToAction].GetComponent<Animation>().Rewind(animName); //restore the animation to the first position
				ScreenObject[objectToAction].GetComponent<Animation>().Play(animName); //Play him
				ScreenObject[objectToAction].GetComponent<Animation>().Sample(); //put him in last position
				ScreenObject[objectToAction].GetComponent<Animation>().Stop(animName); //stopp him to the last position
				break;
			}
		}
		if(waitForAction){
			StartCoroutine("ActionObjectIsPlay", indexActionIsPlay);
		} else{
			playActionObjectEnd();
		}
	}

	IEnumerator ActionObjectIsPlay(int index){
		// The fixed one-second delay comes before any check, so even a short animation holds input
		// for at least a second.
		yield return new WaitForSeconds(1f);
		bool finish = false;
		// Polls once per frame until no Anim action in the group is still playing.
		while(!finish){ //Wait for ending
			finish = true;
			for(int j=0;j<ObjectActionList[index].ActionOfObject.Count;j++){
				int typeOfAction = ObjectActionList[index].ActionOfObject[j];
				int objectToAction = ObjectActionList[index].ObjectToAction[j];
				string animName = ObjectActionList[index].ActionAnimName[j];
				switch((ObjectActionType)typeOfAction){
				case ObjectActionType.Anim:
					if(ScreenObject[objectToAction].GetComponent<Animation>().IsPlaying(animName)){
						finish = false;
					}
					break;
				}
			}
			yield return null;
		}
		playActionObjectEnd();
	}

	void playActionObjectEnd(){
		// Below the limit, each child's click state is reset and both flags re-arm input for the
		// next shake.
		if(nbShake < nbShakeMax){
			for(int i=0;i<nb_Child;i++){
				//Reset InteractionClick for REPLACE OBJECTS
				InteractionClick Click_Sc = transform.GetChild(i).GetComponent<InteractionClick>();
				Click_Sc.ResetClick();
			}
			waitShaken = true;
			startShake = true;
		} else{ //Game Over
			endGame();
		}
	}

	void DetectAccleration(){
		// The test uses the normalized x component. For raw tilt (0.3, 0.1), sqrMagnitude is 0.1,
		// normalized x is about 0.95, and the device counts as shaken. For (0.05, 0.04),
		// sqrMagnitude is 0.0041, below 0.005, so x stays 0.05 and the device does not count as
		// shaken.
		if(accelerationDirection.x >= 0.7 || accelerationDirection.x <= -0.7){ //Acceleration detection
			DeviceShaken();
		} else if(accelerationDirection.x < 0.7 && accelerationDirection.x > -0.7){
			NotShaken();
		}
	}
	
	void DeviceShaken(){
		shaken = true;
	}
	
	void NotShaken(){ //count one shake once the device has settled
		// A shake is counted on the return below the threshold, and only while waitShaken is set
		// and the next-disable popup is hidden.
		if(shaken && waitShaken && !(BtnNextDisable_Sc.isShow())){
			nbShake++;
			waitShaken = false;
			playActionObject();
		}
		shaken = false;
	}

	void Update() {
		//INIT the game
		if(startShake){
			if(!(BtnNextDisable_Sc.isShow())){
				accelerationDirection.x = Input.acceleration.x;
				accelerationDirection.y = Input.acceleration.y;
				if(accelerationDirection.sqrMagnitude > 0.005){ // kill accelereometer too small
					accelerationDirection.Normalize();
				}
				
				// Tilt is read every frame, but it is only tested while a shake is awaited.
				if(waitShaken){
					DetectAccleration();
				}
				for(int i=0;i<nb_Child;i++){
					InteractionClick Click_Sc = transform.GetChild(i).GetComponent<InteractionClick>();
					// A tap on a child counts like a shake and starts the matching action group.
					if(Click_Sc.ObjectClick()){
						nbShake++;
						playActionObject();
					}
				}
				// In debug builds, a three-finger touch ends the game at once.
				if(Debug.isDebugBuild){
					if(Input.touchCount == 3){
						endGame();
					}
				}
			}
			if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[2] != null){
				// Clip 2 is reassigned whenever something else replaced it and the options panel
				// is closed; it is replayed only if the popup panel is showing.
				if(PopupSound_Sc.audioClip != SoundPopupList[getSoundLanguageIndex()].AudioClipList[2] && !HudInit_Sc.Panel_Options.activeSelf){
					PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[2];
					if(LevelsSc.Panel_Popup_Go.activeSelf){
						PopupSound_Sc.Play();
					}
				}
			} else{
				PopupSound_Sc.audioClip = null;
			}
		} else if(popupStartShow){
			// While the start popup is open, clip 0 is restored and replayed after the options
			// panel has swapped it out.
			if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[0] != null){
				if(PopupSound_Sc.audioClip != SoundPopupList[getSoundLanguageIndex()].AudioClipList[0] && !HudInit_Sc.Panel_Options.activeSelf){
					PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[0];
					PopupSound_Sc.Play();
				}
			} else{
				PopupSound_Sc.audioClip = null;
			}
		} else if(popupEndShow){
			// The same restore-and-replay rule applies to clip 1 while the end popup is open.
			if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[1] != null){
				if(PopupSound_Sc.audioClip != SoundPopupList[getSoundLanguageIndex()].AudioClipList[1] && !HudInit_Sc.Panel_Options.activeSelf){
					PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[1];
					PopupSound_Sc.Play();
				}
			} else{
				PopupSound_Sc.audioClip = null;
			}
		}
	}
}
