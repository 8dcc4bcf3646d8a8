/*
 * Runs a jigsaw puzzle for one level by showing one piece at a time. Awake records where each
 * piece of the Easy, Normal and Hard child groups was placed in the editor as its target, then
 * moves the pieces to the origin and hides them. startGame reads the difficulty, sets the solution
 * sprite, and then either restores saved progress or starts fresh. A fresh start may first show a
 * start popup. Only the piece at pieceToPos is active and draggable, through PuzzlePiece
 * components added at runtime. Update and HintPuzzle call placePiece, which snaps that piece, arms
 * the next one and calls endGame after the last. PlayerPrefs strings per level and per piece let a
 * half-done puzzle be rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GamePuzzle : MonoBehaviour
{
	/// <summary>
	/// One language's popup voice clips. In this class, slot 0 plays with the start popup, slot 1
	/// with the end popup and slot 2 during play.
	/// </summary>
	[System.Serializable]
	public class SoundLoc
	{
		public string languageName = string.Empty;
		public List<AudioClip> AudioClipList = new List<AudioClip>();
		/// <summary>
		/// Fills the list with nbAudioClip null slots so that fixed indexes exist before any clip
		/// is assigned.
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
	/// Localization keys for the start and end popups. An empty string skips that popup, so the
	/// game goes straight to InitGame or initEndGame.
	/// </summary>
	public string popupStartStr = string.Empty;
	public string popupEndStr = string.Empty;
	/// <summary>
	/// Passed to BtnNextDisable.setPopup each time InitGame runs.
	/// </summary>
	public string popupNextDisableStr = string.Empty;

	/// <summary>
	/// Looked up by Localization.language. Each entry is read at clip indexes 0, 1 and 2, so each
	/// needs at least three slots.
	/// </summary>
	public List<SoundLoc> SoundPopupList = new List<SoundLoc>();

	/// <summary>
	/// Entry i is child i of the matching group. Children are placed in that order, so the
	/// hierarchy order sets the order in which pieces appear.
	/// </summary>
	private GameObject[] PieceGoEasy;
	private GameObject[] PieceGoNormal;
	private GameObject[] PieceGoHard;

	/// <summary>
	/// Target local positions, captured in Awake before the pieces are moved to the origin.
	/// </summary>
	private Vector3[] PieceEasyPosFinish;
	private Vector3[] PieceNormalPosFinish;
	private Vector3[] PieceHardPosFinish;

	public bool zoomOn;

	public LayerMask puzzleLayer;

	/// <summary>
	/// Largest local distance from target that still counts as a drop. Example: a piece at (0.3,
	/// 0.2, z) with target (0, 0, z) is about 0.36 away, which is under 0.5, so it snaps on
	/// release.
	/// </summary>
	public float snapRange = 0.5f;

	public GameObject ParticleEffect;
	public GameObject PuzzleFinish;
	public string PuzzleMask;
	public GameObject PuzzleSolution;

	/// <summary>
	/// Sprites shown on PuzzleSolution for each difficulty. A null sprite leaves the current sprite
	/// in place.
	/// </summary>
	public Sprite EasySolution;
	public Sprite NormalSolution;
	public Sprite HardSolution;

	private GamePlay GamePlaySc;


	private bool finish;
	private bool startPuzzle;
	/// <summary>
	/// Index of the single active piece in the current difficulty's array. placePiece briefly
	/// raises it to the array length just before endGame runs.
	/// </summary>
	private int pieceToPos;
	private RaycastHit2D vHit;
	private GamePanel Game_Panel_Sc;
	private UILocalize Ho_PopupLoc_Sc;
	private BtnClosePopup Ho_PopupClose_Sc;
	private BtnClosePopup Ho_PopupCloseBlack_Sc;
	private Levels LevelsSc;

	private UIPlaySound PopupSound_Sc;

	private BtnNextDisable BtnNextDisable_Sc;
	private HudInit HudInit_Sc;

	/// <summary>
	/// Set by startGame when the level's saved state is "Start". InitGame then restores pieces
	/// instead of starting fresh, and clears it afterwards.
	/// </summary>
	private bool loadSave;
	/// <summary>
	/// 0 is easy, 1 normal and 2 hard, read from PlayerPrefs "Difficulty". Any other value matches
	/// no branch, so no piece logic runs.
	/// </summary>
	private int difficulty;



	/// <summary>
	/// These flags tell Update which popup clip to keep playing while no puzzle is in progress.
	/// </summary>
	private bool popupStartShow;
	private bool popupEndShow;

	void Awake()
	{

		HudInit_Sc = Camera.main.GetComponent("HudInit") as HudInit;

		// The Levels component sits on the grandparent and GamePlay on the parent, so this object
		// must stay two levels below Levels.
		LevelsSc = transform.parent.transform.parent.GetComponent("Levels") as Levels;
		GamePlaySc = transform.parent.GetComponent("GamePlay") as GamePlay;

		// The popup text component is reached by fixed child indexes, so reordering the popup's
		// children breaks this lookup.
		Ho_PopupLoc_Sc = LevelsSc.Panel_Popup_Go.transform.GetChild(1).transform.GetChild(1).GetComponent("UILocalize") as UILocalize;
		Game_Panel_Sc = LevelsSc.Panel_Game_Go.GetComponent("GamePanel") as GamePanel;


		PopupSound_Sc = LevelsSc.Panel_Popup_Go.transform.GetChild(1).GetComponent("UIPlaySound") as UIPlaySound;

		BtnNextDisable_Sc = LevelsSc.nextButtonDisable.GetComponent("BtnNextDisable") as BtnNextDisable;





		// Array sizes come from the child counts of the three groups. Each group is searched again
		// by name inside the loops below.
		PieceGoEasy = new GameObject[transform.Find("Easy").transform.childCount];
		PieceGoNormal = new GameObject[transform.Find("Normal").transform.childCount];
		PieceGoHard = new GameObject[transform.Find("Hard").transform.childCount];

		PieceEasyPosFinish = new Vector3[PieceGoEasy.Length];
		PieceNormalPosFinish = new Vector3[PieceGoNormal.Length];
		PieceHardPosFinish = new Vector3[PieceGoHard.Length];

		pieceToPos = 0;

		for(int i = 0; i < PieceGoEasy.Length;i++)
		{
			PieceGoEasy[i] = transform.Find("Easy").transform.GetChild(i).gameObject;
			// The target position must be read before the next line moves the piece, or every
			// target would become the origin.
			PieceEasyPosFinish[i] = transform.Find("Easy").transform.GetChild(i).transform.localPosition;
			// Only x and y are reset. z keeps its authored value.
			PieceGoEasy[i].transform.localPosition = new Vector3(0,0,PieceGoEasy[i].transform.localPosition.z);
			PieceGoEasy[i].SetActive(false);
		}

		for(int i = 0; i < PieceGoNormal.Length;i++)
		{
			PieceGoNormal[i] = transform.Find("Normal").transform.GetChild(i).gameObject;
			PieceNormalPosFinish[i] = transform.Find("Normal").transform.GetChild(i).transform.localPosition;
			PieceGoNormal[i].transform.localPosition = new Vector3(0,0,PieceGoNormal[i].transform.localPosition.z);
			PieceGoNormal[i].SetActive(false);
		}

		for(int i = 0; i < PieceGoHard.Length;i++)
		{
			PieceGoHard[i] = transform.Find("Hard").transform.GetChild(i).gameObject;
			PieceHardPosFinish[i] = transform.Find("Hard").transform.GetChild(i).transform.localPosition;
			PieceGoHard[i].transform.localPosition = new Vector3(0,0,PieceGoHard[i].transform.localPosition.z);
			PieceGoHard[i].SetActive(false);
		}

	}




	/// <summary>
	/// Linear search for the first entry whose name equals the current language. Returns -1 when
	/// none matches.
	/// </summary>
	private int getSoundLanguageIndex()
	{
		for(int i = 0; i < SoundPopupList.Count;i++)
		{
			if(SoundPopupList[i].languageName == Localization.language)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Clears only the flags and the index. Piece objects and PlayerPrefs are left as they are.
	/// </summary>
	public void resetPuzzle()
	{
		finish = false;

		pieceToPos = 0;
	}

	/// <summary>
	/// Re-collapses and hides the pieces of all three groups, whatever the difficulty. Hides the
	/// finished image and shows the solution sprite again.
	/// </summary>
	public void restart()
	{
		finish = false;

		pieceToPos = 0;
		difficulty = PlayerPrefs.GetInt("Difficulty");

		PuzzleFinish.SetActive(false);
		PuzzleSolution.SetActive(true);
		for(int i = 0;i < PieceGoEasy.Length;i++)
		{
			PieceGoEasy[i].transform.localPosition = new Vector3(0,0,PieceGoEasy[i].transform.localPosition.z);
			PieceGoEasy[i].SetActive(false);
		}
		for(int i = 0;i < PieceGoNormal.Length;i++)
		{
			PieceGoNormal[i].transform.localPosition = new Vector3(0,0,PieceGoNormal[i].transform.localPosition.z);
			PieceGoNormal[i].SetActive(false);
		}
		for(int i = 0;i < PieceGoHard.Length;i++)
		{
			PieceGoHard[i].transform.localPosition = new Vector3(0,0,PieceGoHard[i].transform.localPosition.z);
			PieceGoHard[i].SetActive(false);
		}

	}

	public void startGame()
	{
		// Read again here because restart is only reached on the fresh path, and InitGame needs
		// the value either way.
		difficulty = PlayerPrefs.GetInt("Difficulty");

		if( difficulty == 0 && EasySolution!=null){
			PuzzleSolution.GetComponent<SpriteRenderer> ().sprite = EasySolution;
		}
		else if( difficulty == 1 && NormalSolution!=null){
			PuzzleSolution.GetComponent<SpriteRenderer> ().sprite = NormalSolution;

		}
		else if( difficulty == 2 && HardSolution!=null){
			PuzzleSolution.GetComponent<SpriteRenderer> ().sprite = HardSolution;

		}

		PuzzleSolution.SetActive(true);

		// The per-level key holds "False" for a fresh start, "Start" while in progress and "True"
		// when done. Only "Start" resumes, so a finished level also restarts.
		if(PlayerPrefs.GetString("Puzzle_"+GamePlaySc.num_Level) == "Start")
		{
			loadSave = true;
			InitGame();
		}
		else
		{
			restart();
			// The key is written as "False" before the popup opens, so leaving while the popup is
			// up does not trigger a resume later.
			PlayerPrefs.SetString("Puzzle_"+GamePlaySc.num_Level, "False");
			if(popupStartStr != string.Empty)
			{
				popupStartShow = true;
				// Navigation, hint and replay buttons stay hidden until InitGame or initEndGame
				// turns them back on.
				LevelsSc.prevButton.SetActive(false);
				LevelsSc.nextButton.SetActive(false);
				LevelsSc.nextButtonDisable.SetActive(false);

				Game_Panel_Sc.HintBtn.SetActive(false);
				Game_Panel_Sc.ReplayBtn.SetActive(false);
				
				Ho_PopupLoc_Sc.key = popupStartStr;
				LevelsSc.Panel_Popup_Go.SetActive(true);
				// Both the close button and the BG_Noir backdrop get setPopupStartGame, so either
				// can dismiss the start popup.
				Ho_PopupClose_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG/Close").GetComponent("BtnClosePopup") as BtnClosePopup;
				Ho_PopupCloseBlack_Sc = LevelsSc.Panel_Popup_Go.transform.Find("BG_Noir").GetComponent("BtnClosePopup") as BtnClosePopup;
				Ho_PopupCloseBlack_Sc.setPopupStartGame();
				Ho_PopupClose_Sc.setPopupStartGame();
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
	}

	/// <summary>
	/// Sets up play. On a fresh start it shows piece 0. On a resume it rebuilds every piece from
	/// its saved state.
	/// </summary>
	public void InitGame()
	{
		popupStartShow = false;
		if(zoomOn)
		{
			ZoomScreen ZoomScreenSc =  Camera.main.GetComponent("ZoomScreen") as ZoomScreen;
			ZoomScreenSc.setZoom(false);
		}

		if(popupStartStr != string.Empty)
		{
			LevelsSc.Panel_Popup_Go.SetActive(false);
		}


		// A fresh start first marks every piece of the current difficulty "Hide". This stops
		// "Placed" or "Show" values from an earlier run being restored later.
		if(!loadSave)
		{
			if(difficulty == 0)
			{
				for(int i = 0; i < PieceGoEasy.Length;i++)
				{
					PlayerPrefs.SetString("Puzzle_Easy_"+GamePlaySc.num_Level+"_Piece_"+i,"Hide");
				}
			}
			else if(difficulty == 1)
			{
				for(int i = 0; i < PieceGoNormal.Length;i++)
				{
					PlayerPrefs.SetString("Puzzle_Normal_"+GamePlaySc.num_Level+"_Piece_"+i,"Hide");
				}
			}
			else if(difficulty == 2)
			{
				for(int i = 0; i < PieceGoHard.Length;i++)
				{
					PlayerPrefs.SetString("Puzzle_Hard_"+GamePlaySc.num_Level+"_Piece_"+i,"Hide");
				}
			}
		}



		BtnNextDisable BtnNextDisableSc = LevelsSc.nextButtonDisable.GetComponent("BtnNextDisable") as BtnNextDisable;
		BtnNextDisableSc.setPopup(popupNextDisableStr);



		// Assigns the slot 2 clip without playing it. Update later plays it only while the popup
		// panel is active.
		if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[2] != null)
		{
			PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[2];
		}
		else
		{
			PopupSound_Sc.audioClip = null;
		}

		// During play the hint button is on and the disabled next button stands in for the real
		// one.
		Game_Panel_Sc.HintBtn.SetActive(true);
		Game_Panel_Sc.ReplayBtn.SetActive(false);
		LevelsSc.prevButton.SetActive(true);
		LevelsSc.nextButton.SetActive(false);
		LevelsSc.nextButtonDisable.SetActive(true);
		// On a fresh start pieceToPos is 0, set by restart in startGame. The level is marked
		// "Start" so a later startGame resumes.
		if(!loadSave)
		{
			startPuzzle = true;
			PlayerPrefs.SetString("Puzzle_"+GamePlaySc.num_Level, "Start");

			if(difficulty == 0)
			{
				// The root piece gets PuzzlePiece with false and each child gets one with true.
				// Hard pieces below get only the root component.
				PieceGoEasy[pieceToPos].AddComponent<PuzzlePiece>();
				PuzzlePiece PuzzleScript = PieceGoEasy[pieceToPos].GetComponent("PuzzlePiece") as PuzzlePiece;
				PuzzleScript.initPiece(LevelsSc.nextButtonDisable,false,puzzleLayer);
				
				for(int i = 0; i < PieceGoEasy[pieceToPos].transform.childCount;i++)
				{
					PieceGoEasy[pieceToPos].transform.GetChild(i).gameObject.AddComponent<PuzzlePiece>();
					PuzzlePiece PuzzleScript2 = PieceGoEasy[pieceToPos].transform.GetChild(i).GetComponent("PuzzlePiece") as PuzzlePiece;
					PuzzleScript2.initPiece(LevelsSc.nextButtonDisable,true,puzzleLayer);
				}
				PieceGoEasy[pieceToPos].SetActive(true);
				// Saving "Show" lets a resume find which piece was active.
				PlayerPrefs.SetString("Puzzle_Easy_"+GamePlaySc.num_Level+"_Piece_"+pieceToPos,"Show");
			}
			else if(difficulty == 1)
			{
				PieceGoNormal[pieceToPos].AddComponent<PuzzlePiece>();
				PuzzlePiece PuzzleScript = PieceGoNormal[pieceToPos].GetComponent("PuzzlePiece") as PuzzlePiece;
				PuzzleScript.initPiece(LevelsSc.nextButtonDisable,false,puzzleLayer);
				
				for(int i = 0; i < PieceGoNormal[pieceToPos].transform.childCount;i++)
				{
					PieceGoNormal[pieceToPos].transform.GetChild(i).gameObject.AddComponent<PuzzlePiece>();
					PuzzlePiece PuzzleScript2 = PieceGoNormal[pieceToPos].transform.GetChild(i).GetComponent("PuzzlePiece") as PuzzlePiece;
					PuzzleScript2.initPiece(LevelsSc.nextButtonDisable,true,puzzleLayer);
				}
				PieceGoNormal[pieceToPos].SetActive(true);
				PlayerPrefs.SetString("Puzzle_Normal_"+GamePlaySc.num_Level+"_Piece_"+pieceToPos,"Show");
			}
			else if(difficulty == 2)
			{
				PieceGoHard[pieceToPos].AddComponent<PuzzlePiece>();
				PuzzlePiece PuzzleScript = PieceGoHard[pieceToPos].GetComponent("PuzzlePiece") as PuzzlePiece;
				PuzzleScript.initPiece(LevelsSc.nextButtonDisable,false,puzzleLayer);
				PieceGoHard[pieceToPos].SetActive(true);
				PlayerPrefs.SetString("Puzzle_Hard_"+GamePlaySc.num_Level+"_Piece_"+pieceToPos,"Show");
			}
		}
		else
		{
			// Restore: "Placed" pieces go straight to their targets with no PuzzlePiece, so they
			// cannot be dragged. A "Show" piece becomes the current one.
			if(difficulty == 0)
			{
				for(int i = 0; i < PieceGoEasy.Length;i++)
				{
					string test = PlayerPrefs.GetString("Puzzle_Easy_"+GamePlaySc.num_Level+"_Piece_"+i);
					if(test == "Placed")
					{
						PieceGoEasy[i].transform.localPosition = PieceEasyPosFinish[i];
						PieceGoEasy[i].SetActive(true);
					}
					else if(test == "Show")
					{
						// pieceToPos takes the index of the "Show" piece, so Update and placePiece
						// continue from there.
						pieceToPos = i;
						PieceGoEasy[pieceToPos].AddComponent<PuzzlePiece>();
						PuzzlePiece PuzzleScript = PieceGoEasy[pieceToPos].GetComponent("PuzzlePiece") as PuzzlePiece;
						PuzzleScript.initPiece(LevelsSc.nextButtonDisable,false,puzzleLayer);
						
						for(int j = 0; j < PieceGoEasy[pieceToPos].transform.childCount;j++)
						{
							PieceGoEasy[pieceToPos].transform.GetChild(j).gameObject.AddComponent<PuzzlePiece>();
							PuzzlePiece PuzzleScript2 = PieceGoEasy[pieceToPos].transform.GetChild(j).GetComponent("PuzzlePiece") as PuzzlePiece;
							PuzzleScript2.initPiece(LevelsSc.nextButtonDisable,true,puzzleLayer);
						}
						PieceGoEasy[pieceToPos].SetActive(true);
						startPuzzle = true;
					}
				}
			}
			else if(difficulty == 1)
			{
				for(int i = 0; i < PieceGoNormal.Length;i++)
				{
					string test = PlayerPrefs.GetString("Puzzle_Normal_"+GamePlaySc.num_Level+"_Piece_"+i);
					if(test == "Placed")
					{
						PieceGoNormal[i].transform.localPosition = PieceNormalPosFinish[i];
						PieceGoNormal[i].SetActive(true);
					}
					else if(test == "Show")
					{
						pieceToPos = i;
						PieceGoNormal[pieceToPos].AddComponent<PuzzlePiece>();
						PuzzlePiece PuzzleScript = PieceGoNormal[pieceToPos].GetComponent("PuzzlePiece") as PuzzlePiece;
						PuzzleScript.initPiece(LevelsSc.nextButtonDisable,false,puzzleLayer);
						
						for(int j = 0; j < PieceGoNormal[pieceToPos].transform.childCount;j++)
						{
							PieceGoNormal[pieceToPos].transform.GetChild(j).gameObject.AddComponent<PuzzlePiece>();
							PuzzlePiece PuzzleScript2 = PieceGoNormal[pieceToPos].transform.GetChild(j).GetComponent("PuzzlePiece") as PuzzlePiece;
							PuzzleScript2.initPiece(LevelsSc.nextButtonDisable,true,puzzleLayer);
						}
						PieceGoNormal[pieceToPos].SetActive(true);
						startPuzzle = true;
					}
				}
			}
			else if(difficulty == 2)
			{
				for(int i = 0; i < PieceGoHard.Length;i++)
				{
					string test = PlayerPrefs.GetString("Puzzle_Hard_"+GamePlaySc.num_Level+"_Piece_"+i);
					if(test == "Placed")
					{
						PieceGoHard[i].transform.localPosition = PieceHardPosFinish[i];
						PieceGoHard[i].SetActive(true);
					}
					else if(test == "Show")
					{
						pieceToPos = i;
						PieceGoHard[pieceToPos].AddComponent<PuzzlePiece>();
						PuzzlePiece PuzzleScript = PieceGoHard[pieceToPos].GetComponent("PuzzlePiece") as PuzzlePiece;
						PuzzleScript.initPiece(LevelsSc.nextButtonDisable,false,puzzleLayer);
						PieceGoHard[pieceToPos].SetActive(true);
						startPuzzle = true;
					}
				}
			}
			// Cleared so that a later InitGame call takes the fresh path unless startGame sets it
			// again.
			loadSave = false;
		}
	}

	/// <summary>
	/// A hint places the current piece exactly as a correct drop would, including advancing and
	/// possibly ending the game.
	/// </summary>
	public void HintPuzzle()
	{
		placePiece();
	}

	public bool getFinish()
	{
		return finish;
	}

	/// <summary>
	/// Hides every piece of the current difficulty and shows PuzzleFinish in their place. It also
	/// replaces the solution sprite.
	/// </summary>
	public void placeAllPiece()
	{
		finish = true;

	
		if(difficulty == 0)
		{
			for(int i = 0; i < PieceGoEasy.Length;i++)
			{
				PieceGoEasy[i].SetActive(false);
			}
		}
		else if(difficulty == 1)
		{
			for(int i = 0; i < PieceGoNormal.Length;i++)
			{
				PieceGoNormal[i].SetActive(false);
			}
		}
		else if(difficulty == 2)
		{
			for(int i = 0; i < PieceGoHard.Length;i++)
			{
				PieceGoHard[i].SetActive(false);
			}
		}
		
		PuzzleFinish.SetActive(true);
		PuzzleSolution.SetActive(false);
	}

	/// <summary>
	/// startPuzzle is cleared first. pieceToPos now equals the array length, and Update indexes the
	/// arrays with it while startPuzzle is true.
	/// </summary>
	void endGame()
	{
		startPuzzle = false;
		placeAllPiece();
		// "True" makes the level count as done. A later startGame treats it as a fresh start.
		PlayerPrefs.SetString("Puzzle_"+GamePlaySc.num_Level, "True");
		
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
			// Both close targets get setPopupEndGame, matching the start popup's setup.
			Ho_PopupClose_Sc.setPopupEndGame();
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
			initEndGame();
		}
	}

	/// <summary>
	/// Finishes the level after any end popup. It restores the prev and next buttons, hides hint
	/// and replay, and calls LevelsSc.nextAction.
	/// </summary>
	public void initEndGame()
	{
		popupEndShow = false;
		if(zoomOn)
		{
			ZoomScreen ZoomScreenSc =  Camera.main.GetComponent("ZoomScreen") as ZoomScreen;
			ZoomScreenSc.setZoom(false);
		}
		startPuzzle = false;
		finish = true;
		
		if(popupEndStr != string.Empty)
		{
			LevelsSc.Panel_Popup_Go.SetActive(false);
		}
		
		
		
		LevelsSc.prevButton.SetActive(true);
		LevelsSc.nextButton.SetActive(true);
		LevelsSc.nextButtonDisable.SetActive(false);
		Game_Panel_Sc.HintBtn.SetActive(false);
		Game_Panel_Sc.ReplayBtn.SetActive(false);
		
		LevelsSc.nextAction();
	}

	/// <summary>
	/// Removes the PuzzlePiece components so the piece can no longer be dragged. It moves the piece
	/// onto its target, spawns ParticleEffect at its world position, saves "Placed", then arms the
	/// next piece.
	/// </summary>
	void placePiece()
	{
		if(difficulty == 0)
		{
			Destroy(PieceGoEasy[pieceToPos].GetComponent("PuzzlePiece"));
			for(int i = 0; i < PieceGoEasy[pieceToPos].transform.childCount;i++)
			{
				Destroy(PieceGoEasy[pieceToPos].transform.GetChild(i).gameObject.GetComponent("PuzzlePiece"));
			}
			PieceGoEasy[pieceToPos].transform.localPosition = PieceEasyPosFinish[pieceToPos];
			Instantiate(ParticleEffect, PieceGoEasy[pieceToPos].transform.position, transform.rotation);
			PlayerPrefs.SetString("Puzzle_Easy_"+GamePlaySc.num_Level+"_Piece_"+pieceToPos,"Placed");
		}
		else if(difficulty == 1)
		{
			Destroy(PieceGoNormal[pieceToPos].GetComponent("PuzzlePiece"));
			for(int i = 0; i < PieceGoNormal[pieceToPos].transform.childCount;i++)
			{
				Destroy(PieceGoNormal[pieceToPos].transform.GetChild(i).gameObject.GetComponent("PuzzlePiece"));
			}
			PieceGoNormal[pieceToPos].transform.localPosition = PieceNormalPosFinish[pieceToPos];
			Instantiate(ParticleEffect, PieceGoNormal[pieceToPos].transform.position, transform.rotation);
			PlayerPrefs.SetString("Puzzle_Normal_"+GamePlaySc.num_Level+"_Piece_"+pieceToPos,"Placed");

		}
		else if(difficulty == 2)
		{
			Destroy(PieceGoHard[pieceToPos].GetComponent("PuzzlePiece"));
			PieceGoHard[pieceToPos].transform.localPosition = PieceHardPosFinish[pieceToPos];
			Instantiate(ParticleEffect, PieceGoHard[pieceToPos].transform.position, transform.rotation);
			PlayerPrefs.SetString("Puzzle_Hard_"+GamePlaySc.num_Level+"_Piece_"+pieceToPos,"Placed");

		}
	
		// Example: Easy has 4 pieces and index 3 is placed. pieceToPos becomes 4, which equals the
		// length, so endGame runs instead of arming a fifth piece.
		pieceToPos++;
		if(difficulty == 0)
		{
			if(pieceToPos == PieceGoEasy.Length)
			{
				endGame();
			}
			else
			{
				// Arms the next piece the same way as InitGame, then saves "Show" so a resume
				// picks it up.
				PieceGoEasy[pieceToPos].AddComponent<PuzzlePiece>();
				PuzzlePiece PuzzleScript = PieceGoEasy[pieceToPos].GetComponent("PuzzlePiece") as PuzzlePiece;
				PuzzleScript.initPiece(LevelsSc.nextButtonDisable,false,puzzleLayer);
				
				for(int i = 0; i < PieceGoEasy[pieceToPos].transform.childCount;i++)
				{
					PieceGoEasy[pieceToPos].transform.GetChild(i).gameObject.AddComponent<PuzzlePiece>();
					PuzzlePiece PuzzleScript2 = PieceGoEasy[pieceToPos].transform.GetChild(i).GetComponent("PuzzlePiece") as PuzzlePiece;
					PuzzleScript2.initPiece(LevelsSc.nextButtonDisable,true,puzzleLayer);
				}
				PieceGoEasy[pieceToPos].SetActive(true);
				PlayerPrefs.SetString("Puzzle_Easy_"+GamePlaySc.num_Level+"_Piece_"+pieceToPos,"Show");
			}
		}
		else if(difficulty == 1)
		{
			if(pieceToPos == PieceGoNormal.Length)
			{
				endGame();
			}
			else
			{
				PieceGoNormal[pieceToPos].AddComponent<PuzzlePiece>();
				PuzzlePiece PuzzleScript = PieceGoNormal[pieceToPos].GetComponent("PuzzlePiece") as PuzzlePiece;
				PuzzleScript.initPiece(LevelsSc.nextButtonDisable,false,puzzleLayer);
				
				for(int i = 0; i < PieceGoNormal[pieceToPos].transform.childCount;i++)
				{
					PieceGoNormal[pieceToPos].transform.GetChild(i).gameObject.AddComponent<PuzzlePiece>();
					PuzzlePiece PuzzleScript2 = PieceGoNormal[pieceToPos].transform.GetChild(i).GetComponent("PuzzlePiece") as PuzzlePiece;
					PuzzleScript2.initPiece(LevelsSc.nextButtonDisable,true,puzzleLayer);
				}
				PieceGoNormal[pieceToPos].SetActive(true);
				PlayerPrefs.SetString("Puzzle_Normal_"+GamePlaySc.num_Level+"_Piece_"+pieceToPos,"Show");
			}
		}
		else if(difficulty == 2)
		{
			if(pieceToPos == PieceGoHard.Length)
			{
				endGame();
			}
			else
			{
				PieceGoHard[pieceToPos].AddComponent<PuzzlePiece>();
				PuzzlePiece PuzzleScript = PieceGoHard[pieceToPos].GetComponent("PuzzlePiece") as PuzzlePiece;
				PuzzleScript.initPiece(LevelsSc.nextButtonDisable,false,puzzleLayer);
				PieceGoHard[pieceToPos].SetActive(true);
				PlayerPrefs.SetString("Puzzle_Hard_"+GamePlaySc.num_Level+"_Piece_"+pieceToPos,"Show");
			}
		}

	}

	/// <summary>
	/// Removes the PuzzlePiece components found on the piece at pieceToPos and on its children. The
	/// debug finish in Update calls it.
	/// </summary>
	void DebugDeleteScript()
	{
		if(difficulty == 0)
		{
			for(int i = 0; i < PieceGoEasy.Length;i++)
			{
				Destroy(PieceGoEasy[pieceToPos].GetComponent("PuzzlePiece"));
				for(int j = 0; j < PieceGoEasy[pieceToPos].transform.childCount;j++)
				{
					Destroy(PieceGoEasy[pieceToPos].transform.GetChild(j).gameObject.GetComponent("PuzzlePiece"));
				}
			}
		}
		else if(difficulty == 1)
		{
			for(int i = 0; i < PieceGoNormal.Length;i++)
			{
				Destroy(PieceGoNormal[pieceToPos].GetComponent("PuzzlePiece"));
				for(int j = 0; j < PieceGoNormal[pieceToPos].transform.childCount;j++)
				{
					Destroy(PieceGoNormal[pieceToPos].transform.GetChild(j).gameObject.GetComponent("PuzzlePiece"));
				}
			}
		}
		else if(difficulty == 2)
		{
			for(int i = 0; i < PieceGoHard.Length;i++)
			{
				Destroy(PieceGoHard[pieceToPos].GetComponent("PuzzlePiece"));
			}
		}
	}

	/// <summary>
	/// While play runs, checks for a drop near the target and keeps the play clip assigned. While a
	/// popup is open, keeps that popup's clip playing.
	/// </summary>
	void Update()
	{
		if(startPuzzle)
		{
			if(difficulty == 0)
			{
				// Placement happens only on the frame the left button or touch is released with
				// the piece within snapRange. Passing over the target while dragging does nothing.
				if(Vector3.Distance(PieceGoEasy[pieceToPos].transform.localPosition,PieceEasyPosFinish[pieceToPos]) < snapRange)
				{
					if(Input.GetMouseButtonUp(0))
					{
						placePiece();
					}
				}	
			}
			else if(difficulty == 1)
			{
				if(Vector3.Distance(PieceGoNormal[pieceToPos].transform.localPosition,PieceNormalPosFinish[pieceToPos]) < snapRange)
				{
					if(Input.GetMouseButtonUp(0))
					{
						placePiece();
					}
				}
			}
			else if(difficulty == 2)
			{
				if(Vector3.Distance(PieceGoHard[pieceToPos].transform.localPosition,PieceHardPosFinish[pieceToPos]) < snapRange)
				{
					if(Input.GetMouseButtonUp(0))
					{
						placePiece();
					}
				}
			}

			if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[2] != null)
			{
				// The clip is reassigned only when it differs and the options panel is closed.
				// This avoids restarting the clip every frame.
				if(PopupSound_Sc.audioClip != SoundPopupList[getSoundLanguageIndex()].AudioClipList[2] && HudInit_Sc.Panel_Options.activeSelf == false)
				{
					PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[2];
					if(LevelsSc.Panel_Popup_Go.activeSelf)
					{
						PopupSound_Sc.Play();
					}
				}
			}
			else
			{
				PopupSound_Sc.audioClip = null;
			}

			// In debug builds, a three-finger touch completes the puzzle at once and runs endGame.
			if(Debug.isDebugBuild)
			{
				if(Input.touchCount == 3)
				{
					placeAllPiece();
					DebugDeleteScript();
					endGame();
				}
			}
		}
		else if(popupStartShow)
		{
			if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[0] != null)
			{
				// If something else replaced the assigned clip, the start popup clip is set again
				// and replayed once the options panel is closed.
				if(PopupSound_Sc.audioClip != SoundPopupList[getSoundLanguageIndex()].AudioClipList[0] && HudInit_Sc.Panel_Options.activeSelf == false)
				{
					PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[0];
					PopupSound_Sc.Play();
				}
			}
			else
			{
				PopupSound_Sc.audioClip = null;
			}
		}
		else if(popupEndShow)
		{
			// Same handling for the end popup, using clip slot 1.
			if(SoundPopupList[getSoundLanguageIndex()].AudioClipList[1] != null)
			{
				if(PopupSound_Sc.audioClip != SoundPopupList[getSoundLanguageIndex()].AudioClipList[1] && HudInit_Sc.Panel_Options.activeSelf == false)
				{
					PopupSound_Sc.audioClip = SoundPopupList[getSoundLanguageIndex()].AudioClipList[1];
					PopupSound_Sc.Play();
				}
			}
			else
			{
				PopupSound_Sc.audioClip = null;
			}
		}
	}
}
