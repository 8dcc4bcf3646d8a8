/*
 * Owns the ordered array of level objects and the index of the one in play, and exposes the entry
 * points that menu buttons and the HUD call. New, continued or selected games park the other
 * levels left or right at distScroll and activate the current one. Moving to the next or previous
 * level either slides both levels along x under an animation curve or fades a transition sprite
 * over a swap. Both ways raise isTransition until they finish, and both end by restarting the new
 * level's gameplay. Per-level actions are forwarded to the GamePlay component on the current
 * level.
 */
using System;
using System.Collections;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class Levels : MonoBehaviour 
{
	public GameObject Panel_HUD_Go;
	public GameObject Panel_HO_Go;
	public GameObject Panel_Game_Go;
	public GameObject Panel_Narrator_Go;
	public GameObject Panel_Dial_Go;
	public GameObject Panel_Popup_Go;
	public GameObject Panel_Options_Go;
	public GameObject Panel_Menu_Go;
	
	public GameObject Menu_BG_Go;
	public GameObject Title_Go;

    public GameObject MoreGame_Go;

	/// <summary>
	/// Horizontal offset where inactive levels wait; overwritten with the scene spacing between
	/// levels when autoDist is set.
	/// </summary>
	public float distScroll = 19.2f;
	/// <summary>
	/// Scroll length measured in coroutine steps rather than seconds: the timer grows by 0.01 per
	/// step, so 1 gives 100 steps.
	/// </summary>
	public float secondScroll = 1f;
	public GameObject[] levels;
	/// <summary>
	/// Index into levels of the level in play; every forwarding method reads it.
	/// </summary>
	private int play_level;
	public GameObject transition;
	/// <summary>
	/// True while a fade or scroll coroutine runs; read through getIsTransition.
	/// </summary>
	private bool isTransition;
	
	public bool autoDist;
	/// <summary>
	/// Entry i holds level i's x minus level i-1's x as placed in the scene; entry 0 is 0.
	/// </summary>
	private float[] distInterLevel;
	
	private GamePlay GamePlaySc;
	
	private bool scrollScreen;
	/// <summary>
	/// Sampled at 0 to 1 across the scroll, and each value scales one step. Over a full scroll, a
	/// curve averaging 0.5 moves the levels exactly distScroll; higher averages reach the clamp
	/// early.
	/// </summary>
	public AnimationCurve speedScrollCurve;
	
	// Navigation buttons
	public GameObject prevButton;
	public GameObject nextButton;
	public GameObject nextButtonDisable;
	
	// Use this for initialization
	void Awake () 
	{
		// The fade sprite starts hidden and is only shown during a fade transition.
		transition.SetActive(false);
		
		distInterLevel = new float[levels.Length];
		for(int i=0; i<levels.Length; i++)
		{
			GamePlaySc = (GamePlay)levels[i].GetComponent("GamePlay");
			// Tells each level its own index.
			GamePlaySc.num_Level = i;
			
			// All levels start inactive; startNewGame, continueGame or LoadLevel activates one.
			levels[i].SetActive(false);
			
			if(i==0)
			{
				distInterLevel[i] = 0;
			}
			else
			{
				// Levels placed at x 0, 19.2 and 40 give spacings 0, 19.2 and 20.8.
				distInterLevel[i] = levels[i].transform.localPosition.x - levels[i-1].transform.localPosition.x;
			}
		}
	}
	
	/// <summary>
	/// Hides only the current level; play_level and positions are kept.
	/// </summary>
	public void desactiveLevel()
	{
		levels[play_level].SetActive(false);
	}
	
	// access 
	public bool getIsTransition()
	{
		// Lets callers avoid starting another level change while one is animating.
		return isTransition;
	}
	
	/// <summary>
	/// Chooses whether the next level change scrolls or fades.
	/// </summary>
	public void setScroll(bool scroll)
	{
		scrollScreen = scroll;
	}
	
	/// <summary>
	/// Advances to the next level with no bounds check, so play_level must be below levels.Length -
	/// 1.
	/// </summary>
	public void changeNextLevel()
	{
		play_level++;
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.InitScreen();
		
		if(scrollScreen == true)
		{
			if(autoDist)
			{
				// With autoDist, the incoming level starts at its own scene spacing from the
				// previous one.
				distScroll = distInterLevel[play_level];
			}
			// Parked to the right so ScrollNextLevel can slide it to 0.
			levels[play_level].transform.localPosition = new Vector3(distScroll,0,0);
			levels[play_level].SetActive(true);
			prevButton.SetActive(false);
			nextButton.SetActive(false);
			StartCoroutine("ScrollNextLevel");
		}
		else
		{	
			prevButton.SetActive(false);
			nextButton.SetActive(false);
			StartCoroutine("TransitionNextLevel");
		}
	}
	
	/// <summary>
	/// Fades the sprite in at 2.5 alpha per second (about 0.4 s), swaps the levels while covered,
	/// fades out, then restarts the new level's gameplay.
	/// </summary>
	IEnumerator TransitionNextLevel()
	{
		isTransition = true;
		SpriteRenderer transRender = transition.GetComponent<SpriteRenderer>();
		float alpha = 0;
		
		Color transColor = new Color(transRender.color.r,transRender.color.g,transRender.color.b,alpha);
		transition.SetActive(true);
		while(alpha<1)
		{
			alpha += 2.5f*Time.deltaTime;
			transColor = new Color(transRender.color.r,transRender.color.g,transRender.color.b,alpha);
			transRender.color = transColor;
			yield return new WaitForSeconds(0.01f);
		}
		alpha = 1f;
		transColor = new Color(transRender.color.r,transRender.color.g,transRender.color.b,alpha);
		
		// The level being left is parked at -distScroll and deactivated while the screen is
		// covered.
		levels[play_level-1].transform.localPosition = new Vector3(-distScroll,0,0);
		levels[play_level-1].SetActive(false);
		
		// The new level is centred and shown before the fade-out reveals it.
		levels[play_level].transform.localPosition = Vector3.zero;
		levels[play_level].SetActive(true);
		
		while(alpha>0)
		{
			alpha -= 2.5f*Time.deltaTime;
			transColor = new Color(transRender.color.r,transRender.color.g,transRender.color.b,alpha);
			transRender.color = transColor;
			yield return new WaitForSeconds(0.01f);
		}
		transition.SetActive(false);
		
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.restartGameplay();
		isTransition = false;
	}
	
	/// <summary>
	/// Slides the incoming level from distScroll toward 0 and the outgoing one leftward from 0,
	/// both by the same amount each step.
	/// </summary>
	IEnumerator ScrollNextLevel()
	{
		isTransition = true;
		
		float StartPos_X = distScroll;
		float StartPos_X2 = 0;
		float timer = 0f;
		
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.InitScreen();
		
		while(timer<secondScroll)
		{
			timer += 0.01f;
			// With a flat curve of 1, secondScroll 1 and distScroll 19.2, each step moves 0.384.
			// The incoming level reaches 0 after 50 of the 100 steps, and the clamp holds it
			// there.
			float evalDist = (speedScrollCurve.Evaluate(timer/secondScroll)/secondScroll) * (distScroll/50);
			StartPos_X -= evalDist;
			StartPos_X2 -= evalDist;
			
			// Only the incoming level is clamped; the outgoing one keeps moving left.
			StartPos_X = Mathf.Max(0,StartPos_X);
			
			levels[play_level].transform.localPosition = new Vector3(StartPos_X,0,0);
			levels[play_level-1].transform.localPosition = new Vector3(StartPos_X2,0,0);
			yield return new WaitForSeconds(0.01f);
		} 
		
		// Final positions are set explicitly, which absorbs any shortfall or overshoot from the
		// curve.
		levels[play_level-1].transform.localPosition = new Vector3(-distScroll,0,0);
		levels[play_level-1].SetActive(false);
		
		levels[play_level].transform.localPosition = Vector3.zero;
		levels[play_level].SetActive(true);
		
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.restartGameplay();
		
		isTransition = false;
	}
	
	/// <summary>
	/// Mirror of changeNextLevel: steps back one level with no bounds check, so play_level must be
	/// above 0.
	/// </summary>
	public void changePrevLevel()
	{
		play_level--;
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.InitScreen();
		
		if(scrollScreen == true)
		{
			if(autoDist)
			{
				// Uses the spacing of the level being left, since that entry measures the gap
				// between the two levels.
				distScroll = distInterLevel[play_level+1];
			}
			
			GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
			GamePlaySc.InitScreen();
			
			// Parked to the left so ScrollPrevLevel can bring it right to 0.
			levels[play_level].transform.localPosition = new Vector3(-distScroll,0,0);
			levels[play_level].SetActive(true);
			prevButton.SetActive(false);
			nextButton.SetActive(false);
			StartCoroutine("ScrollPrevLevel");
		}
		else
		{
			prevButton.SetActive(false);
			nextButton.SetActive(false);
			StartCoroutine("TransitionPrevLevel");
		}
	}
	
	/// <summary>
	/// Same fade as TransitionNextLevel, but it parks the level being left to the right at
	/// distScroll.
	/// </summary>
	IEnumerator TransitionPrevLevel()
	{
		isTransition = true;
		SpriteRenderer transRender = transition.GetComponent<SpriteRenderer>();
		float alpha = 0;
		
		Color transColor = new Color(transRender.color.r,transRender.color.g,transRender.color.b,alpha);
		transition.SetActive(true);
		while(alpha<1)
		{
			alpha += 2.5f*Time.deltaTime;
			transColor = new Color(transRender.color.r,transRender.color.g,transRender.color.b,alpha);
			transRender.color = transColor;
			yield return new WaitForSeconds(0.01f);
		}
		alpha = 1f;
		transColor = new Color(transRender.color.r,transRender.color.g,transRender.color.b,alpha);
		
		levels[play_level+1].transform.localPosition = new Vector3(distScroll,0,0);
		levels[play_level+1].SetActive(false);
		
		levels[play_level].transform.localPosition = Vector3.zero;
		levels[play_level].SetActive(true);
		
		while(alpha>0)
		{
			alpha -= 2.5f*Time.deltaTime;
			transColor = new Color(transRender.color.r,transRender.color.g,transRender.color.b,alpha);
			transRender.color = transColor;
			yield return new WaitForSeconds(0.01f);
		}
		transition.SetActive(false);
		
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.restartGameplay();
		isTransition = false;
	}
	
	/// <summary>
	/// Mirror of ScrollNextLevel: both levels move right, and Mathf.Min stops the incoming one at
	/// 0.
	/// </summary>
	IEnumerator ScrollPrevLevel()
	{
		isTransition = true;
		
		float StartPos_X = -distScroll;
		float StartPos_X2 = 0;
		float timer = 0f;
		
		while(timer<secondScroll)
		{
			timer += 0.01f;
			float evalDist = (speedScrollCurve.Evaluate(timer/secondScroll)/secondScroll) * (distScroll/50);
			StartPos_X += evalDist;
			StartPos_X2 += evalDist;
			
			StartPos_X = Mathf.Min(0,StartPos_X);
			
			levels[play_level].transform.localPosition = new Vector3(StartPos_X,0,0);
			levels[play_level+1].transform.localPosition = new Vector3(StartPos_X2,0,0);
			yield return new WaitForSeconds(0.01f);
		} 
		
		levels[play_level+1].transform.localPosition = new Vector3(distScroll,0,0);
		levels[play_level+1].SetActive(false);
		
		levels[play_level].transform.localPosition = Vector3.zero;
		levels[play_level].SetActive(true);
		
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.restartGameplay();
		
		isTransition = false;
	}
	
	/// <summary>
	/// Jumps straight to a level with no animation. Earlier levels are parked left and later ones
	/// right, all of them inactive, and the chosen level's gameplay is restarted. index must lie
	/// within levels.
	/// </summary>
	public void LoadLevel(int index)
	{
		play_level = index;
		for(int i=0; i<play_level; i++)
		{
			levels[i].transform.localPosition = new Vector3(-distScroll,0,0);
			levels[i].SetActive(false);
		}
		levels[play_level].transform.localPosition = Vector3.zero;
		levels[play_level].SetActive(true);
		for(int i=play_level+1; i<levels.Length; i++)
		{
			levels[i].transform.localPosition = new Vector3(distScroll,0,0);
			levels[i].SetActive(false);
		}
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.restartGameplay();
	}
	
	/// <summary>
	/// Clears the saved level, action and highest level, plus each level's Ho_ and Puzzle_ keys,
	/// then puts level 0 in place and plays its first action.
	/// </summary>
	public void startNewGame()
	{
		PlayerPrefs.DeleteKey("Level");
		PlayerPrefs.DeleteKey("Action");
		PlayerPrefs.DeleteKey("Level_Max");
		for(int i=0; i<levels.Length; i++)
		{
			PlayerPrefs.DeleteKey("Ho_"+i);
			PlayerPrefs.DeleteKey("Puzzle_"+i);
		}
		play_level = 0;
		
		// Level 0 is centred here and activated after the loop has parked the others.
		levels[0].transform.localPosition = Vector3.zero;
		for(int i=1; i<levels.Length; i++)
		{
			levels[i].transform.localPosition = new Vector3(distScroll,0,0);
			levels[i].SetActive(false);
		}
		levels[play_level].SetActive(true);
		
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.playNextAction(true);
	}
	
	public void continueGame()
	{
		
		// Missing keys read as 0 through the PlayerPrefs.GetInt default, so a missing save resumes
		// level 0 at action 0.
		play_level = PlayerPrefs.GetInt("Level");
		
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		
		levels[play_level].SetActive(true);
		// Every level, the current one included, is moved to distScroll before the current one
		// returns to 0; other levels' active state is left as it was.
		for(int i=0; i<levels.Length; i++)
		{
			levels[i].transform.localPosition = new Vector3(distScroll,0,0);
		}
		levels[play_level].transform.localPosition = Vector3.zero;
		
		GamePlaySc.loadAction(PlayerPrefs.GetInt("Action"));
	}
	
	/// <summary>
	/// Sets the current level without repositioning anything, then plays its next action.
	/// </summary>
	public void startGamePlayLevel(int levelnum)
	{
		play_level = levelnum;
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.playNextAction(false);
	}
	
	// Bouton next 
	public void nextAction()
	{
		// From here on, each method fetches the current level's GamePlay again and forwards one
		// HUD action to it.
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.playNextAction(false);
	}
	
	public void prevAction()
	{
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.playPreviousAction();
	}
	
	public void hintHo()
	{
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.hintHo();
	}
	
	public void replayHo()
	{
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.replayHo();
	}
	
	public void closePopupStartHo()
	{
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.closePopupStartHo();
	}
	
	public void closePopupEndHo()
	{
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.closePopupEndHo();
	}
	
	public void hintGame()
	{
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.hintGame();
	}
	
	public void replayGame()
	{
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.replayGame();
	}

	public void closePopupStartGame()
	{
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.closePopupStartGame();
	}

	public void closePopupEndGame()
	{
		GamePlaySc = (GamePlay)levels[play_level].GetComponent("GamePlay");
		GamePlaySc.closePopupEndGame();
	}
}
