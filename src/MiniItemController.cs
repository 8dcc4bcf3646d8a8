/*
 * Each gallery item holds two ScenarioPlayer children: one whose object name contains "_ACT" and
 * one without it. Awake shrinks the item to gallery size, hides both scenarios, places the first
 * child without a ScenarioPlayer at the preview offset, and makes sure a "sandBox" child exists.
 * Start subscribes to the "MiniOnActiveItem" and "MiniOnStartGame" messages at the end of the
 * first frame. Both handlers act only when this item is the sender, and both put one active copy
 * of the "_ACT" scenario into sandBox. Starting the game also fades out and hands the item to
 * MiniGameRunner.Run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MiniItemController : MonoBehaviour {
	//smallItem和3Dbox的偏移，用于图标往上偏移一点
	public Vector3 offsetPreview ;  
	
	public GameObject	source ;
	
	public int	packIndex ;
	
	public float scaleToGallery	= 0.33f ;
	
	public float scaleZToGallery	= 0.1f ;		
	 
	
	ScenarioPlayer	_activeScenario ;
	
	GameObject		_sandBox ;
	
	void Awake() {
		
		var scenarios	= new List<ScenarioPlayer>(
			base.gameObject.GetComponentsInChildren<ScenarioPlayer>(true)) ;
		
		// in show game hide clone scenario - пустой сценарий на неактинвном объекте
		var clone	= scenarios.Find(x=>!x.gameObject.name.Contains("_ACT")) ;
		// in act game hide small scene
		_activeScenario	= scenarios.Find(x=>x.gameObject.name.Contains("_ACT")) ;
		
		
		// X and Y are set to scaleToGallery outright while Z is multiplied, so with the defaults
		// and an original Z of 1 the scale becomes (0.33, 0.33, 0.1).
		base.transform.localScale = new Vector3(
			scaleToGallery,
			scaleToGallery,
			scaleZToGallery * base.transform.localScale.z
		) ;
		
		if(clone)
			clone.gameObject.SetActive(false) ;
		
		if(_activeScenario)
			_activeScenario.gameObject.SetActive(false) ;

		GameObject axelerated_mesh = null;
		
		// Stops at the first child without a ScenarioPlayer; if every child has one, the loop ends
		// on the last child.
		for(int i=0; i < base.gameObject.transform.childCount; ++i)
		{
			axelerated_mesh = base.gameObject.transform.GetChild(i).gameObject;
			
			var isActiveMesh = axelerated_mesh.GetComponent<ScenarioPlayer>();
			if(isActiveMesh == null) break;
		}

		axelerated_mesh.transform.localPosition	= Vector3.zero + offsetPreview;
		
		_sandBox = base.gameObject.FindChild("sandBox") ;
		
		if(_sandBox == null){
		_sandBox = new GameObject("sandBox") ;
		
		_sandBox.transform.parent = base.gameObject.transform ;
		}
	}
	
	
	void Start() {
		
		StartCoroutine(MgCoroutineHelper.WaitEndOfFrameThenCallback(()=>{
			
			Messenger.AddListener<GameObject>("MiniOnActiveItem", OnActiveItem) ;
			Messenger.AddListener<GameObject>("MiniOnStartGame", OnStartGame);
			
		}));
	}
	
	
	void OnDestroy() {
		
		if(Messenger.eventTable.ContainsKey("MiniOnActiveItem"))
			Messenger.RemoveListener<GameObject>("MiniOnActiveItem", OnActiveItem) ;
		if(Messenger.eventTable.ContainsKey("MiniOnStartGame"))
			Messenger.RemoveListener<GameObject>("MiniOnStartGame", OnStartGame);
		

	}

	public void OnActiveItem(GameObject sender) {
		
		if( sender != base.gameObject ||
			_activeScenario == null)
			return ;
		
		
		// Clones only into an empty sandBox, so repeated messages never stack copies of the
		// scenario.
		if(_sandBox.transform.childCount < 1) {
			
			var clone	= Instantiate(_activeScenario.gameObject) as GameObject ;
			
			if(clone) {	
				
				clone.transform.parent	= _sandBox.transform ;
				clone.SetActive(true) ;
			}
		}
		
	}

	public void OnStartGame(GameObject sender) {
		
		if( sender != base.gameObject )
			return ;
		
		// MiniGameRunner clears isRunningItem only at the end of its path without camera2, so a
		// second start during the transition is ignored.
		if(MiniGalleryController.isRunningItem)
			return ;
		//最开始进入第一步的时候，首个界面。
		GameObject gui	= GameObject.Find("GUI") ;
		
		if(gui == null)
			return ;
		
		if(_activeScenario == null)
			return ;
		
		if(_sandBox.transform.childCount < 1) {
			
			var clone	= Instantiate(_activeScenario.gameObject) as GameObject ;
			
			if(clone) {	
				
				clone.transform.parent	= _sandBox.transform ;
				clone.SetActive(true) ;
			}
		}
		
		// preScene is looked up under source, which is the object handed to the runner.
		var scenarios	= new List<ScenarioPlayer>(
			source.GetComponentsInChildren<ScenarioPlayer>(true)) ;
		
		var preScene	= scenarios.Find(x=>!x.gameObject.name.Contains("_ACT")) ;
		
		if(preScene == null)
			return ;

		
		var objPreScene	= preScene.gameObject ;
		var objSource	= source ;
		MiniGalleryController.isRunningItem = true ;
		
		// The source's controller is disabled and destroyed so it stops reacting to gallery
		// messages; its OnDestroy removes its listeners.
		var controller	= source.GetComponent<MiniItemController>() ;
		controller.enabled	= false ;

		DestroyObject(controller);

		// 1.stage
		float fadingOutTime = 2 ;
		// The fade-out lasts 2 s. MiniGameRunner schedules its gallery cleanup 0.1 s after that
		// and then runs a 0.15 s fade-in.
		MgScreenFaderController.Run(Mage.Effects.MageAppFadingMode.OutContinued, fadingOutTime) ;
		
		MiniGameRunner runner	= GameObject.FindGameObjectWithTag("GameController").GetComponent<MiniGameRunner>() ;
		
		// 2. stage

		runner.Run (objSource, objPreScene, fadingOutTime, 0.15f) ;

	}
}
