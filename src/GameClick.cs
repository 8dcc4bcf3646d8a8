/*
 * Runs a click-driven scene in which clicks on this object's children trigger scripted hide, show
 * and animation steps on ScreenObject entries. startGame either shows a localized start popup with
 * a per-language voice clip or goes straight to InitGame. InitGame attaches an InteractionClick to
 * each child and sets startClick. Update then counts clicks and hands each one to
 * playActionObject, which runs the matching ObjectsAction group; Anim steps wait in a coroutine
 * before clicks resume. After nbClickMax clicks, endGame shows the end popup or advances the
 * level. The three flags decide which popup clip Update keeps assigned: slot 0 for the start
 * popup, 1 for the end popup, 2 during play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameClick : MonoBehaviour
{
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
	/// Localization keys for the popups; an empty string means that popup is skipped and the flow
	/// continues directly.
	/// </summary>
	public string popupStartStr = string.Empty;
	public string popupEndStr = string.Empty;
	public string popupNextDisableStr = string.Empty;
	
	/// <summary>
	/// One entry per language, matched against Localization.language; the code reads AudioClipList
	/// slots 0, 1 and 2, so each entry needs at least three slots.
	/// </summary>
	public List<SoundLoc> SoundPopupList = new List<SoundLoc>();
	
	/// <summary>
	/// Counts clicks since InitGame reset it; compared with nbClickMax to decide when the game
	/// ends.
	/// </summary>
	private int nbClick = 0;
	public int nbClickMax = 1;
	
	public List<GameObject> ScreenObject = new List<GameObject>();
	/// <summary>
	/// Parallel to ScreenObject: entry i is the initial Hide or Show state of ScreenObject[i], so
	/// it must be at least as long.
	/// </summary>
	public List<int> ObjectsStartAction = new List<int>();
	public List<ObjectsAction> ObjectActionList = new List<ObjectsAction>();
	
	/// <summary>
	/// startIndex[i] and endIndex[i] form an inclusive range of zero-based click numbers that
	/// selects ObjectActionList[i].
	/// </summary>
	public List<int> startIndex = new List<int>();
	public List<int> endIndex = new List<int>();
	public List<int> actionIndex = new List<int>();

	/// <summary>
	/// Cached in Awake; children added later are not included in the click loops.
	/// </summary>
	private int nb_Child = 0;
	private bool startClick = false;
	private bool popupStartShow = false;
	private bool popupEndShow = false;

	[System.Serializable]
	public class SoundLoc
	{
		public string languageName = string.Empty;
		public List<AudioClip> AudioClipList = new List<AudioClip>();

		/// <summary>
		/// Fills the list with null placeholders so the fixed slot indices can be read before clips
		/// are assigned.
		/// </summary>
		public SoundLoc(string lang,int nbAudioClip)
		{
			languageName=lang;
			
			for(int i=0 ; i<nbAudioClip ; i++)
			{
				AudioClipList.Add(null);
			}
		}
	}
	
	[System.Serializable]
	public class ObjectsAction
	{
		public string ObjectActionName = "Name the Action";
		public List<int> ObjectToAction = new List<int>();
		public List<int> ActionOfObject = new List<int>();
		public List<string> ActionAnimName = new List<string>();
		
		/// <summary>
		/// The three lists are parallel, one entry per step, so the constructor adds one matching
		/// entry to each.
		/// </summary>
		public ObjectsAction()
		{
			ObjectToAction.Add(0);
			ActionOfObject.Add(0);
			ActionAnimName.Add(string.Empty);
		}
	}
	
	/// <summary>
	/// Relies on the hierarchy: GamePlay sits on the parent, Levels on the grandparent, and the
	/// popup text is child 1 of child 1 of the popup panel.
	/// </summary>
	void Awake()
	{
		HudInit_Sc = Camera.main.GetComponent("HudInit") as HudInit;
		LevelsSc = transform.parent.transform.parent.GetComponent("Levels") as Levels;
		GamePlaySc = (transform.parent.GetComponent("GamePlay") as GamePlay);

		Ho_PopupLoc_Sc = (LevelsSc.Panel_Popup_Go.transform.GetChild(1).transform.GetChild(1).GetComponent("UILocalize") as UILocalize);

		Game_Panel_Sc = (LevelsSc.Panel_Game_Go.GetComponent("GamePanel") as GamePanel);
		
		PopupSound_Sc = (LevelsSc.Panel_Popup_Go.transform.GetChild(1).GetComponent("UIPlaySound") as UIPlaySound);
		
		BtnNextDisable_Sc = (LevelsSc.nextButtonDisable.GetComponent("BtnNextDisable") as BtnNextDisable);

		nb_Child = transform.childCount;
	}
	
	/// <summary>
	/// Returns the first entry whose language matches the current one, or -1 when none does.
	/// </summary>
	int getSoundLanguageIndex()
	{
		for(int i=0 ; i<SoundPopupList.Count;i++)
			if(SoundPopupList[i].languageName == Localization.language)
				return i;
		
		return -1;
	}

	/// <summary>
	/// Stops the wait coroutine by its string name, which matches how it is started. Anim targets
	/// are then hidden and stopped, and the click components are removed. Destroy takes effect at
	/// the end of the frame.
	/// </summary>
	public void resetClick()
	{
		startClick = false;

		StopCoroutine("ActionObjectIsPlay");
		for(int a=0 ; a<ObjectActionList.Count ; a++)
		{
			for(int b=0 ; b<ObjectActionList[a].ActionOfObject.Count ; b++)
			{
				int ActionOfObject = ObjectActionList[a].ActionOfObject[b];
				int ObjectToAction = ObjectActionList[a].ObjectToAction[b];
				string ActionAnimName = ObjectActionList[a].ActionAnimName[b];
				
				switch( (ObjectActionType) ActionOfObject)
				{
				case ObjectActionType.Anim:
					
					ScreenObject[ObjectToAction].SetActive(false);
					ScreenObject[ObjectToAction].GetComponent<Animation>().Sample();
					ScreenObject[ObjectToAction].GetComponent<Animation>().Stop(ActionAnimName);
					break;
				}
			}
		}
		
		for(int i=0 ; i<nb_Child ; i++)
		{
			Destroy(transform.GetChild(i).GetComponent<InteractionClick>());
		}
	}
	
	/// <summary>
	/// With a start key set, the navigation buttons are hidden while the popup shows; otherwise
	/// play begins at once.
	/// </summary>
	public void startGame()
	{
		if(popupStartStr != string.Empty)
		{
			popupStartShow = true;
			
			LevelsSc.prevButton.SetActive(false);
			LevelsSc.nextButton.SetActive(false);
			LevelsSc.nextButtonDisable.SetActive(false);
			
			Ho_PopupLoc_Sc.key = popupStartStr;
			LevelsSc.Panel_Popup_Go.SetActive(true);
			
			// Both close controls are told they belong to the start popup, so the close handler
			// can tell start and end apart.
			Ho_PopupClose_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG/Close").GetComponent("BtnClosePopup") as BtnClosePopup;
			Ho_PopupClose_Sc.setPopupStartGame();
			
			Ho_PopupCloseBlack_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG_Noir").GetComponent("BtnClosePopup") as BtnClosePopup;
			Ho_PopupCloseBlack_Sc.setPopupStartGame();
			
			if(SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[0] != null)
			{
				PopupSound_Sc.audioClip = SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[0];
				PopupSound_Sc.Play();
			}
			else
			{
				PopupSound_Sc.audioClip = null;
			}
		}
		else
		{
			InitGame();
		}
	}
	
	public void InitGame()
	{
		popupStartShow = false;
		
		if(popupStartStr != string.Empty)
		{
			LevelsSc.Panel_Popup_Go.SetActive(false);
		}
		
		// This local variable shadows the field of the same name; both come from the same button.
		BtnNextDisable BtnNextDisable_Sc = LevelsSc.nextButtonDisable.GetComponent("BtnNextDisable") as BtnNextDisable;
		BtnNextDisable_Sc.setPopup(popupNextDisableStr);
		
		// Slot 2 is assigned but not played here; Update replays it when the popup panel becomes
		// active.
		if(SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[2] != null)
		{
			PopupSound_Sc.audioClip = SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[2];
		}
		else
		{
			PopupSound_Sc.audioClip = null;
		}
		
		LevelsSc.prevButton.SetActive(true);
		LevelsSc.nextButton.SetActive(false);
		LevelsSc.nextButtonDisable.SetActive(true);
		
		for(int i=0 ; i<nb_Child ; i++)
		{
			// A fresh InteractionClick is added to each child, paired with the removals in
			// resetClick and endGame.
			transform.GetChild(i).gameObject.AddComponent<InteractionClick>();
			InteractionClick InteractionClick_Sc = transform.GetChild(i).GetComponent("InteractionClick") as InteractionClick;
			InteractionClick_Sc.initClick(LevelsSc.nextButtonDisable);
		}
		
		// Only Hide and Show apply at start; any other value leaves the object as it is.
		for(int i=0 ; i<ScreenObject.Count ; i++)
		{
			switch( (ObjectActionType) ObjectsStartAction[i])
			{
			case ObjectActionType.Hide:
				ScreenObject[i].SetActive(false);
				break;
			case ObjectActionType.Show:
				ScreenObject[i].SetActive(true);
				break;
			}
		}
		
		nbClick = 0;
		startClick = true;
	}
	
	/// <summary>
	/// Removes the click components first, so no further clicks register while the end popup is
	/// open.
	/// </summary>
	void endGame()
	{
		startClick = false;

		for(int i=0 ; i<nb_Child ; i++)
		{
			Destroy(transform.GetChild(i).GetComponent<InteractionClick>());
		}
		
		if(popupEndStr != string.Empty)
		{
			popupEndShow = true;
			
			LevelsSc.prevButton.SetActive(false);
			LevelsSc.nextButton.SetActive(false);
			LevelsSc.nextButtonDisable.SetActive(false);
			
			Ho_PopupLoc_Sc.key = popupEndStr;
			LevelsSc.Panel_Popup_Go.SetActive(true);
			
			Ho_PopupClose_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG/Close").GetComponent("BtnClosePopup") as BtnClosePopup;
			Ho_PopupCloseBlack_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG_Noir").GetComponent("BtnClosePopup") as BtnClosePopup;
			
			Ho_PopupCloseBlack_Sc.setPopupEndGame();
			Ho_PopupClose_Sc.setPopupEndGame();
			
			if(SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[1] != null)
			{
				PopupSound_Sc.audioClip = SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[1];
				PopupSound_Sc.Play();
			}
			else
			{
				PopupSound_Sc.audioClip = null;
			}
		}
		else
		{
			// With no end popup, the level ends and advances immediately.
			GamePlaySc.endBlow();
			initEndGame();
		}
	}
	
	public void initEndGame()
	{
		popupEndShow = false;
		if(popupEndStr != string.Empty)
		{
			LevelsSc.Panel_Popup_Go.SetActive(false);
		}
		
		LevelsSc.prevButton.SetActive(true);
		LevelsSc.nextButton.SetActive(true);
		LevelsSc.nextButtonDisable.SetActive(false);
		
		// Re-enables the navigation buttons, then lets Levels move on.
		LevelsSc.nextAction();
	}
	
	/// <summary>
	/// Clearing startClick blocks new clicks until playActionObjectEnd sets it again. Example:
	/// startIndex {0,3} and endIndex {2,5}; after the fourth click nbClick is 4, and click index 3
	/// falls in range 1, so group 1 runs. When no range matches, group 0 is used; when ranges
	/// overlap, the last match wins.
	/// </summary>
	void playActionObject()
	{
		startClick = false;

		int ActionIndex = 0;
		for(int i=0 ; i<startIndex.Count ; i++)
		{
			if( (nbClick-1>=startIndex[i]) && (nbClick-1<=endIndex[i]) )
			{
				ActionIndex = i;
			}
		}

		bool ActionActive = false;
		
		for(int i=0 ; i<ObjectActionList[ActionIndex].ActionOfObject.Count ; i++)
		{
			int ActionOfObject = ObjectActionList[ActionIndex].ActionOfObject[i];
			int ObjectToAction = ObjectActionList[ActionIndex].ObjectToAction[i];
			string ActionAnimName = ObjectActionList[ActionIndex].ActionAnimName[i];
			
			switch( (ObjectActionType) ActionOfObject)
			{
			case ObjectActionType.Hide:

				ScreenObject[ObjectToAction].SetActive(false);
				break;
			case ObjectActionType.Show:

				ScreenObject[ObjectToAction].SetActive(true);
				break;
			// Only Anim steps make the group wait for completion.
			case ObjectActionType.Anim:
				
				ScreenObject[ObjectToAction].SetActive(true);
				ScreenObject[ObjectToAction].GetComponent<Animation>().Play(ActionAnimName);
				ActionActive = true;
				break;
			// Rewinding, playing, sampling and then stopping shows the clip's first frame and
			// leaves it there.
			case ObjectActionType.Rewind:

				ScreenObject[ObjectToAction].SetActive(true);
				ScreenObject[ObjectToAction].GetComponent<Animation>().Rewind(ActionAnimName);
				ScreenObject[ObjectToAction].GetComponent<Animation>().Play(ActionAnimName);
				ScreenObject[ObjectToAction].GetComponent<Animation>().Sample();
				ScreenObject[ObjectToAction].GetComponent<Animation>().Stop(ActionAnimName);
				break;
			}
		}
		
		if(ActionActive == true)
		{
			StartCoroutine("ActionObjectIsPlay", ActionIndex);
		}
		else
		{
			playActionObjectEnd();
		}
	}

	/// <summary>
	/// Waits one second, then checks once per frame until no Anim clip in the group is still
	/// playing.
	/// </summary>
	IEnumerator ActionObjectIsPlay(int index)
	{
		yield return new WaitForSeconds(1f);
		
		bool isfinish = false;
		while(isfinish == false)
		{
			isfinish = true;

			for(int i=0 ; i<ObjectActionList[index].ActionOfObject.Count ; i++)
			{
				int ActionOfObject = ObjectActionList[index].ActionOfObject[i];
				int ObjectToAction = ObjectActionList[index].ObjectToAction[i];
				string ActionAnimName = ObjectActionList[index].ActionAnimName[i];

				switch( (ObjectActionType) ActionOfObject)
				{
				case ObjectActionType.Anim:

					if(ScreenObject[ObjectToAction].GetComponent<Animation>().IsPlaying(ActionAnimName) == true)
					{
						isfinish = false;
					}
					break;
				}
			}
			yield return null;
		}

		playActionObjectEnd();
	}

	/// <summary>
	/// Example: with nbClickMax 3, the first two clicks reset every child's click state and resume
	/// input; the third ends the game.
	/// </summary>
	void playActionObjectEnd()
	{
		if(nbClick < nbClickMax)
		{
			for(int i=0 ; i<nb_Child ; i++)
			{
				InteractionClick InteractionClick_Sc = transform.GetChild(i).GetComponent<InteractionClick>();
				InteractionClick_Sc.ResetClick();
			}
			
			startClick = true;
		}
		else
		{
			endGame();
		}
	}
	
	void Update()
	{
		if(startClick == true)
		{
			// Clicks are ignored while the next-disable popup is shown. Several children clicked
			// in the same frame each add to nbClick.
			if(BtnNextDisable_Sc.isShow() == false)
			{
				for(int i=0 ; i<nb_Child ; i++)
				{
					InteractionClick InteractionClick_Sc = transform.GetChild(i).GetComponent<InteractionClick>();
					
					if(InteractionClick_Sc.ObjectClick() == true)
					{
						nbClick++;
						playActionObject();
					}
				}
				
				// In development builds, a three-finger touch ends the game at once.
				if(Debug.isDebugBuild)
				{
					if(Input.touchCount == 3)
					{
						endGame();
					}
				}
			}
			
			// Reassigns slot 2 whenever a different clip is set, but not while the options panel
			// is open. The clip plays only if the popup panel is active.
			if(SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[2] != null)
			{
				if(PopupSound_Sc.audioClip != SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[2])
				{
					if(HudInit_Sc.Panel_Options.activeSelf == false)
					{
						PopupSound_Sc.audioClip = SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[2];

						if(LevelsSc.Panel_Popup_Go.activeSelf == true)
						{
							PopupSound_Sc.Play();
						}
					}
				}
			}
			else
			{
				PopupSound_Sc.audioClip = null;
			}
		}
		else
		{
			// Keeps the current popup's clip assigned and replays it once the options panel
			// closes, since the assignment changes only then.
			if(popupStartShow == true)
			{
				if(SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[0] != null)
				{
					if(PopupSound_Sc.audioClip != SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[0])
					{
						if(HudInit_Sc.Panel_Options.activeSelf == false)
						{
							PopupSound_Sc.audioClip = SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[0];
							PopupSound_Sc.Play();
						}
					}
				}
				else
				{
					PopupSound_Sc.audioClip = null;
				}
			}
			else if(popupEndShow == true)
			{
				if(SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[1] != null)
				{
					if(PopupSound_Sc.audioClip != SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[1])
					{
						if(HudInit_Sc.Panel_Options.activeSelf == false)
						{
							PopupSound_Sc.audioClip = SoundPopupList[ getSoundLanguageIndex() ].AudioClipList[1];
							PopupSound_Sc.Play();
						}
					}
				}
				else
				{
					PopupSound_Sc.audioClip = null;
				}
			}
		}
	}
}
