/*
 * Pack button in the mini gallery that keeps one selection at a time through the static
 * _selectionButton. Selecting a button restores the previous button's renderer and the scale of
 * its first child. It then hides this button's renderer and enlarges its first child by
 * scaleSelectionBtn. Selection comes from a touch, which also broadcasts "MiniOnClickPack" with
 * the pack index, or from a "MiniOnSelectPack" message with a matching index.
 */
using UnityEngine;
using FullInspector;

public class MiniPackSelect : ButtonWidget {
		
	[InspectorCategory("Action")]
	public int		packIndex ;
	
	static GameObject	_selectionButton ;
	
	AppState	_appState ;
	
	
	[InspectorCategory("Action")]
	[InspectorHeader("Параметры MiniPack Select")]
	[InspectorMargin(16)]
	// мы увеличиваем кнопку дабы она была легче для нажатия
	public Vector3 scaleSelectionBtn	= new Vector3(1.2f, 1.2f, 1.0f) ;
	
	
	protected override void DoAwake() {
		
		_appState	= GlobalSingletonBehaviour<AppState>.Instance ;

		Messenger.AddListener<int>("MiniOnSelectPack", OnSelectPack) ;
		
	}
	
	/// <summary>
	/// A touch is dropped when this button is already selected (renderer hidden), a UI view is
	/// shown, or a pack is moving.
	/// </summary>
	protected override bool DoBreakTouch() {

		// возвращаем true если нам нужно прервать нажатие
		return ! GetComponent<Renderer>().enabled ||
				_appState.IsShowUIView ||
				MiniGalleryController.isMovingPack ;
		
	}
	
	
	protected override void DoTouch() {
		
		if(_appState.IsShowUIView)
			return ;
		
		DoSelectPack() ;
		
		if(Messenger.eventTable.ContainsKey("MiniOnClickPack"))
			Messenger.Broadcast<int, int>("MiniOnClickPack", packIndex, 0) ;

	}


	void OnDestroy() {
	
		if(Messenger.eventTable.ContainsKey("MiniOnSelectPack"))
			Messenger.RemoveListener<int>("MiniOnSelectPack", OnSelectPack) ;
	}	
	
	
	void OnSelectPack(int index) {
		
		if(index == packIndex && ! MiniGalleryController.isMovingPack) {
			DoSelectPack() ;
		}
	}
	
	
	void DoSelectPack() {
		
		// A hidden renderer marks the current selection, so selecting it again does nothing.
		if(! GetComponent<Renderer>().enabled)
			return ;
		
		if(_selectionButton) {
			
			var rect	= _selectionButton.transform.GetChild(0) ;
			rect.localScale	= Vector3.one ;
			
			_selectionButton.GetComponent<Renderer>().enabled = true ;
		}
		
		_selectionButton	= base.gameObject ;
		GetComponent<Renderer>().enabled = false ;
		
		var rectButton	= transform.GetChild(0) ;
		rectButton.localScale	= scaleSelectionBtn ;
	}

}
