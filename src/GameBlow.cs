/*
 * Runs a step-based mini-game where each microphone blow or child-object click advances one step,
 * up to nbBlowMax steps. startGame shows an optional start popup or goes straight to InitGame,
 * which adds an InteractionClick to every child and starts the Blowing coroutine. Each step maps
 * the blow count to an ObjectsAction entry through the startIndex/endIndex ranges, applies its
 * hide/show/animate/rewind actions to ScreenObject entries, and waits for animations before
 * accepting input again. After the last step, endGame shows an optional end popup or calls
 * initEndGame, which re-enables navigation and calls Levels.nextAction. Update polls clicks and
 * keeps the popup sound matched to the current language and phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameBlow : MonoBehaviour
{
    // Game Play info
    private GamePlay              GamePlaySc;
    private GamePanel             Game_Panel_Sc;

    // Popup info
    private UILocalize            Ho_PopupLoc_Sc;
    private BtnClosePopup         Ho_PopupClose_Sc;
    private BtnClosePopup         Ho_PopupCloseBlack_Sc;

    // Get Levels function
    private Levels                LevelsSc;
    private MicrophoneInput       McInput_Sc;

    // Sound
    private UIPlaySound           PopupSound_Sc;
    /// <summary>
    /// One language's popup clips; the code reads index 0 for the start popup, 1 for the end popup
    /// and 2 during play.
    /// </summary>
    [Serializable]
    public class SoundLoc 
    {
        public string languageName = string.Empty;
        public List<AudioClip> AudioClipList = new List<AudioClip>();

        /// <summary>
        /// Pre-fills the list with nulls so those indices exist before clips are assigned.
        /// </summary>
        public SoundLoc(string lang, int nbAudioClip)
        {
            languageName = lang;
            for(int i = 0; i < nbAudioClip; i++)
            {
                AudioClipList.Add(null);
            }
        }
    }
    /// <summary>
    /// Looked up by matching languageName against Localization.language in getSoundLanguageIndex.
    /// </summary>
    public List<SoundLoc>         SoundPopupList = new List<SoundLoc>();

    // Button Next Disable
    private BtnNextDisable        BtnNextDisable_Sc;

    // Hud Init
    private HudInit               HudInit_Sc;

    // Blow info
    public int                    nbBlowMax = 1;
    /// <summary>
    /// An empty key means no popup: startGame then calls InitGame directly and endGame skips to
    /// initEndGame.
    /// </summary>
    public string                 popupStartStr = string.Empty;
    public string                 popupEndStr = string.Empty;
    public string                 popupNextDisableStr = string.Empty;
    /// <summary>
    /// True only while steps are accepted; it gates click polling and the play-phase sound branch
    /// in Update.
    /// </summary>
    private bool                  startBlow = false;
    private int                   nb_Child;
    /// <summary>
    /// Counts completed steps; compared with nbBlowMax, and nbBlow-1 is matched against the index
    /// ranges.
    /// </summary>
    private int                   nbBlow = 0;
    /// <summary>
    /// These two flags select the start or end popup branch in Update's sound sync.
    /// </summary>
    private bool                  popupStartShow = false;
    private bool                  popupEndShow = false;

    // Blow objects action
    public List<GameObject>       ScreenObject = new List<GameObject>();
    public List<int>              ObjectsStartAction = new List<int>();
    [Serializable]
    public class ObjectsAction 
    {
        public string ObjectActionName = "Name the Action";
        public List<int> ObjectToAction = new List<int>();
        public List<int> ActionOfObject = new List<int>();
        public List<string> ActionAnimName = new List<string>();

        /// <summary>
        /// Adds one entry to each list so all three start out the same length.
        /// </summary>
        public ObjectsAction()
        {
            ObjectToAction.Add(0);
            ActionOfObject.Add(0);
            ActionAnimName.Add(string.Empty);
        }
    }
    public List<ObjectsAction>    ObjectActionList = new List<ObjectsAction>();
    /// <summary>
    /// startIndex[i]..endIndex[i] is an inclusive range of zero-based step numbers that selects
    /// ObjectActionList[i].
    /// </summary>
    public List<int>              startIndex = new List<int>();
    public List<int>              endIndex = new List<int>();
    public List<int>              actionIndex = new List<int>();
    
    /// <summary>
    /// Resolves its collaborators from the hierarchy: Levels on the grandparent, GamePlay on the
    /// parent, and the popup text under the popup panel's child 1 / child 1.
    /// </summary>
    void Awake ()
    {
        // Hud Init child script
        HudInit_Sc = Camera.main.GetComponent("HudInit") as HudInit;

        // Script Child Levels for get Levels functions and Game_Panel
        LevelsSc = transform.parent.transform.parent.GetComponent("Levels") as Levels;
  
        // Script Game Play for get Info
        GamePlaySc = transform.parent.GetComponent("GamePlay") as GamePlay;

        // Dialogue info
        Ho_PopupLoc_Sc = (LevelsSc.Panel_Popup_Go.transform.GetChild(1).transform.GetChild(1)).GetComponent("UILocalize") as UILocalize;

        // Game_Panel info
        Game_Panel_Sc = LevelsSc.Panel_Game_Go.GetComponent("GamePanel") as GamePanel;
        PopupSound_Sc = LevelsSc.Panel_Popup_Go.transform.GetChild(1).GetComponent("UIPlaySound") as UIPlaySound;

        McInput_Sc = GameObject.Find("Microphone").GetComponent("MicrophoneInput") as MicrophoneInput;

        BtnNextDisable_Sc = LevelsSc.nextButtonDisable.GetComponent("BtnNextDisable") as BtnNextDisable;

        // The child count is cached here, so children added after Awake are never given click
        // handling.
        nb_Child = transform.childCount;
    }

    /// <summary>
    /// Linear search; returns -1 when no entry matches the current language.
    /// </summary>
    private int getSoundLanguageIndex()
    {
        for (int i = 0; i < SoundPopupList.Count; i++)
        {
            if (SoundPopupList[i].languageName == Localization.language)
            {
                return i;
            }
        }
        
        return -1;
    }

    /// <summary>
    /// Both coroutines are started by name, which is why they can be stopped by name here.
    /// </summary>
    public void resetBlow()
    {
        startBlow = false;
        StopCoroutine("ActionObjectIsPlay");
        StopCoroutine("Blowing");
        
        for(int i = 0; i < ObjectActionList.Count; i++)
        {
            for(int j = 0; j < ObjectActionList[i].ActionOfObject.Count; j++)
            {
                int action = ObjectActionList[i].ActionOfObject[j];
                int obj = ObjectActionList[i].ObjectToAction[j];
                string anim = ObjectActionList[i].ActionAnimName[j];
                
                // Only Anim entries are reset: each is deactivated, sampled and stopped so it does
                // not resume mid-clip.
                switch((ObjectActionType)action)
                {
                case ObjectActionType.Anim:
                    ScreenObject[obj].SetActive(false);
                    ScreenObject[obj].GetComponent<Animation>().Sample();
                    ScreenObject[obj].GetComponent<Animation>().Stop(anim);
                    break;
                }
            }
        }

        // Removes the click handlers so a later InitGame can add fresh ones.
        for(int i = 0; i < nb_Child; i++)
        {
            Destroy(transform.GetChild(i).GetComponent<InteractionClick>());
        }
    }

    /// <summary>
    /// Hides all navigation while the popup is open and sets both close targets, the close button
    /// and the dark background, to start-game mode.
    /// </summary>
    public void startGame()
    {
        if (popupStartStr != string.Empty)
        {
            popupStartShow = true;
            
            LevelsSc.prevButton.SetActive(false);
            LevelsSc.nextButton.SetActive(false);
            LevelsSc.nextButtonDisable.SetActive(false);

            Ho_PopupLoc_Sc.key = popupStartStr;
            LevelsSc.Panel_Popup_Go.SetActive(true);

            Ho_PopupClose_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG/Close").GetComponent("BtnClosePopup") as BtnClosePopup;
            Ho_PopupClose_Sc.setPopupStartGame();
            Ho_PopupCloseBlack_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG_Noir").GetComponent("BtnClosePopup") as BtnClosePopup;
            Ho_PopupCloseBlack_Sc.setPopupStartGame();

            // Clip 0 is the start popup's voice; a null entry clears the player so no earlier clip
            // replays.
            if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[0] != null)
            {
                PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[0];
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

    /// <summary>
    /// Also runs when the start popup closes, so it hides the popup only if one was shown.
    /// </summary>
    public void InitGame()
    {
        popupStartShow = false;
        
        if (popupStartStr != string.Empty)
        {
            LevelsSc.Panel_Popup_Go.SetActive(false);
        }

        // Gives the disabled-next button the text it shows when pressed before the game is
        // finished.
        BtnNextDisable BtnNextDisable_Sc = LevelsSc.nextButtonDisable.GetComponent("BtnNextDisable") as BtnNextDisable;
        BtnNextDisable_Sc.setPopup(popupNextDisableStr);
        // Clip 2 is only assigned here; Update plays it while the popup panel is active.
        if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[2] != null)
        {
            PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[2];
        }
        else
        {
            PopupSound_Sc.audioClip = null;
        }

        // Only the disabled next button is visible, which prevents moving on until the game ends.
        LevelsSc.prevButton.SetActive(true);
        LevelsSc.nextButton.SetActive(false);
        LevelsSc.nextButtonDisable.SetActive(true);

        // Each child gets a click handler tied to the disabled next button.
        for(int i = 0; i < nb_Child; i++)
        {
            transform.GetChild(i).gameObject.AddComponent<InteractionClick>();

            InteractionClick ObjectClickSc = transform.GetChild(i).GetComponent("InteractionClick") as InteractionClick;
            ObjectClickSc.initClick(LevelsSc.nextButtonDisable);
        }

        nbBlow = 0;
        startBlow = true;

        // Without a microphone only clicks can advance steps.
        if(Microphone.devices.Length > 0)
        {
            StartCoroutine("Blowing");
        }
    }

    /// <summary>
    /// Stops input and click handling before showing the end popup or finishing immediately.
    /// </summary>
    private void endGame()
    {
        startBlow = false;
        StopCoroutine("Blowing");

        for(int i = 0; i < nb_Child; i++)
        {
            Destroy(transform.GetChild(i).GetComponent<InteractionClick>());
        }

        // Same popup flow as startGame, but with the end key, clip 1 and end-game close mode.
        if (popupEndStr != string.Empty)
        {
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

            if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[1] != null)
            {
                PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[1];
                PopupSound_Sc.Play();
            }
            else
            {
                PopupSound_Sc.audioClip = null;
            }
        }
        else
        {
            // Without an end popup, GamePlay is notified and the game finishes immediately.
            GamePlaySc.endBlow();
            initEndGame();
        }
    }

    /// <summary>
    /// Also runs from the end popup's close path; it re-enables the real next button and advances
    /// the level.
    /// </summary>
    public void initEndGame()
    {
        popupEndShow = false;

        if (popupEndStr != string.Empty)
        {
            LevelsSc.Panel_Popup_Go.SetActive(false);
        }

        LevelsSc.prevButton.SetActive(true);
        LevelsSc.nextButton.SetActive(true);
        LevelsSc.nextButtonDisable.SetActive(false);
        
        LevelsSc.nextAction();
    }

    // Blowing
    IEnumerator Blowing()
    {
        while(!McInput_Sc.waitingBlow())
        {
            yield return null;
        }

        // Clears the detection so the next step needs a new blow.
        McInput_Sc.resetBlowing();

        // A blow made while the disabled-next popup is showing is ignored and listening restarts.
        if(!BtnNextDisable_Sc.isShow())
        {
            nbBlow++;
            playActionObject();
        }
        else
        {
            StartCoroutine("Blowing");
        }
    }

    /// <summary>
    /// Input is paused while the step's actions run; playActionObjectEnd re-enables it.
    /// </summary>
    private void playActionObject()
    {
        startBlow = false;
        StopCoroutine("Blowing");

        int RealIndex = 0;
        int i = 0;

        // The last range containing nbBlow-1 wins, and 0 is the default. Example: startIndex
        // {0,2}, endIndex {1,4}, nbBlow 3 gives step 2, so entry 1; nbBlow 6 gives step 5, no
        // match, so entry 0.
        for(i = 0; i < startIndex.Count; i++)
        {
            if(nbBlow-1 >= startIndex[i] && nbBlow-1 <= endIndex[i])
            {
                RealIndex = i;
            }
        }

        bool playAnimation = false;

        for(i = 0; i < ObjectActionList[RealIndex].ActionOfObject.Count; i++)
        {
            int action = ObjectActionList[RealIndex].ActionOfObject[i];
            int obj = ObjectActionList[RealIndex].ObjectToAction[i];
            string anim = ObjectActionList[RealIndex].ActionAnimName[i];

            switch((ObjectActionType)action)
            {
                case ObjectActionType.Hide:
                    ScreenObject[obj].SetActive(false);
                    break;
                case ObjectActionType.Show:
                    ScreenObject[obj].SetActive(true);
                    break;
                case ObjectActionType.Anim:
                    ScreenObject[obj].SetActive(true);
                    ScreenObject[obj].GetComponent<Animation>().Play(anim);

                    playAnimation = true;
                    break;
                // Rewind, play, sample, then stop poses the object at the clip's first frame
                // without leaving it playing.
                case ObjectActionType.Rewind:
                    ScreenObject[obj].SetActive(true);
                    ScreenObject[obj].GetComponent<Animation>().Rewind(anim);
                    ScreenObject[obj].GetComponent<Animation>().Play(anim);
                    ScreenObject[obj].GetComponent<Animation>().Sample();
                    ScreenObject[obj].GetComponent<Animation>().Stop(anim);
                    break;
            }
        }

        // Only Anim actions need waiting; other steps finish at once.
        if(playAnimation)
        {
            StartCoroutine("ActionObjectIsPlay", RealIndex);
        }
        else
        {
            playActionObjectEnd();
        }
    }

    /// <summary>
    /// After a one-second delay, rechecks every frame until none of this entry's Anim clips is
    /// playing.
    /// </summary>
    IEnumerator ActionObjectIsPlay(int index)
    {
        yield return new WaitForSeconds(1);

        bool finish = false;
        while(!finish)
        {
            finish = true;
            for(int i = 0; i < ObjectActionList[index].ActionOfObject.Count; i++)
            {
                int action = ObjectActionList[index].ActionOfObject[i];
                int obj = ObjectActionList[index].ObjectToAction[i];
                string anim = ObjectActionList[index].ActionAnimName[i];

                switch((ObjectActionType)action)
                {
                case ObjectActionType.Anim:
                    if(ScreenObject[obj].GetComponent<Animation>().IsPlaying(anim))
                    {
                        finish = false;
                    }

                    break;
                }
            }

            yield return null;
        }

        playActionObjectEnd();
    }

    /// <summary>
    /// Either ends the game after the last step or resets the clicks and listens again.
    /// </summary>
    private void playActionObjectEnd()
    {
        if(nbBlow >= nbBlowMax)
        {
            endGame();
        }
        else
        {
            // Assumes every child still has the InteractionClick added in InitGame.
            for(int i = 0; i < nb_Child; i++)
            {
                InteractionClick ClickSc = transform.GetChild(i).GetComponent<InteractionClick>();
                ClickSc.ResetClick();
            }
            
            if(Microphone.devices.Length > 0)
            {
                StartCoroutine("Blowing");
            }

            startBlow = true;
        }
    }

    /// <summary>
    /// During play, a click on any child counts as a step, the same as a blow.
    /// </summary>
    void Update()
    {
        if(startBlow)
        {
            if(!BtnNextDisable_Sc.isShow())
            {
                for(int i = 0; i < nb_Child; i++)
                {
                    InteractionClick ClickSc = transform.GetChild(i).GetComponent<InteractionClick>();
                    if(ClickSc.ObjectClick())
                    {
                        nbBlow++;
                        playActionObject();
                    }
                }

                // In debug builds, a three-finger touch ends the game at once.
                if(Debug.isDebugBuild && Input.touchCount == 3)
                {
                    endGame();
                }
            }
 
            // If the clip differs from the language's play clip, for example after a language
            // change, it is reassigned while the options panel is closed and replayed only if the
            // popup panel is open.
            if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[2] != null)
            {
                if(PopupSound_Sc.audioClip != SoundPopupList[getSoundLanguageIndex()].AudioClipList[2])
                {
                    if(!HudInit_Sc.Panel_Options.activeSelf)
                    {
                        PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[2];
                        
                        if(LevelsSc.Panel_Popup_Go.activeSelf)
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
        else if(popupStartShow)
        {
            if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[0] != null)
            {
                if(PopupSound_Sc.audioClip != SoundPopupList[getSoundLanguageIndex()].AudioClipList[0])
                {
                    if(!HudInit_Sc.Panel_Options.activeSelf)
                    {
                        PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[0];
                        PopupSound_Sc.Play();
                    }
                }
            }
            else
            {
                PopupSound_Sc.audioClip = null;
            }
        }
        else if(popupEndShow)
        {
            if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[1] != null)
            {
                if(PopupSound_Sc.audioClip != SoundPopupList[getSoundLanguageIndex()].AudioClipList[1])
                {
                    if(!HudInit_Sc.Panel_Options.activeSelf)
                    {
                        PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[1];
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
