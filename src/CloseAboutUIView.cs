/*
 * Closes a UI view object when this button widget is touched, either at once or after a screen
 * fade-out. Around the destroy it notifies listeners through the delegate and through Messenger
 * broadcasts that carry UIViewMode. Each broadcast is sent only if some listener is registered for
 * that event type. The faded path locks widgets globally for the wait and restores the saved lock
 * state in the callback before destroying the view.
 */
using System;
using UnityEngine;
using FullInspector;
using Mage.Effects;

[DisallowMultipleComponent]
public class CloseAboutUIView : ButtonWidget{
	
	/// <summary>
	/// Закрываемый префаб
	/// </summary>
	[InspectorCategory("Action")]
	[InspectorHeader("Настройки закрытия UIView")]
	[InspectorMargin(16)]
	public GameObject UIView;

	/// <summary>
	/// Константа, определяющая, как будет закрываться UIView из существующих режимов.
	/// </summary>
	[InspectorCategory("Action")]
	public MageAppUIViewMode UIViewMode;

	/// <summary>
	/// Нужно ли вызывать выгрузку ассетов
	/// </summary>
	[InspectorCategory("Action")]
	public bool callUnloadAssets;


	/// <summary>
	/// Перехватывать ли клавишу ESC.
	/// </summary>
	[InspectorCategory("Action")]
	[InspectorComment(CommentType.None, "Обрабатывать Esc")]
	public bool isHookEsc = false;


	/// <summary>
	/// Плавное появление
	/// </summary>
	[InspectorCategory("Action")]
	[InspectorComment(CommentType.None, "Эффект перехода")]
	public bool fading = false;
	/// <summary>
	/// Время затухания
	/// </summary>
	[InspectorCategory("Action")]
	[InspectorShowIf("fading")]
	public float fadingOutTime = 0.5f;
	/// <summary>
	/// Время проявления
	/// </summary>
	[InspectorCategory("Action")]
	[InspectorShowIf("fading")]
	public float fadingInTime = 0.5f;




	#region Events

	/// <summary>
	/// Событие, вызываемое до закрытия UI View.
	/// </summary>
	public System.Action<UnityEngine.MonoBehaviour> beforePrefabCloseEvent;
	#endregion


	#region DoAwake
	protected override void DoAwake ()
	{
		// With no view set in the Inspector, the parent object is closed, so the button must sit
		// directly under a parent when this is left unset.
		if (UIView==null) {
			UIView = this.transform.parent.gameObject;
		}
	}
	#endregion

	protected void OnAction () {
		// Nulling after Destroy makes DoTouch return early on any later touch, so the view is
		// destroyed and the close events are sent at most once.
		if(UIView!=null){
			Destroy(UIView);
			UIView = null;
		}
	}


	protected override bool DoBreakTouch() {
		bool result = base.DoBreakTouch();
		// Tells listeners that a close was interrupted, but only when the base class reports the
		// touch as broken.
		if(result && Messenger.eventTable.ContainsKey(AppState.EventTypes.breakCloseUIView))
			Messenger.Broadcast(AppState.EventTypes.breakCloseUIView, UIViewMode);
		return result;
	}

	protected override void DoTouch ()
	{
		Debug.Log("走到了CloseAboutUIView DoTouch()  111111");

		// Nothing is broadcast once the view is gone, so a touch after closing is silent.
		if (UIView==null) {
			return;
		}

		Debug.Log("走到了CloseAboutUIView DoTouch() 2222222");
		
		if (!fading) {

			Debug.Log("走到了CloseAboutUIView DoTouch()33333333333 ");

			if (beforePrefabCloseEvent!=null) {
				beforePrefabCloseEvent(this);
			}

			if(Messenger.eventTable.ContainsKey(AppState.EventTypes.closeUIView)){
				Messenger.Broadcast(AppState.EventTypes.closeUIView, UIViewMode);
			}

            		OnAction();

            if (Messenger.eventTable.ContainsKey(AppState.EventTypes.afterCloseUIView))
            {
                Messenger.Broadcast(AppState.EventTypes.afterCloseUIView, UIViewMode);
            }
            return;
		}


		Debug.Log("走到了CloseAboutUIView DoTouch()  4444444444444");

		if (beforePrefabCloseEvent!=null) {
			beforePrefabCloseEvent(this);
		}

		if (Messenger.eventTable.ContainsKey(AppState.EventTypes.closeUIView)){
			Messenger.Broadcast(AppState.EventTypes.closeUIView, UIViewMode);
		}


		// Disables this widget and locks all widgets for the fade so no other touch runs during
		// it. The previous global lock value and the mode are copied first because the callback
		// runs later.
		widgetSettings.canExecute = false;
        bool lockState = GlobalSingletonBehaviour<AppState>.Instance.lockWidgets;
        MageAppUIViewMode mode = UIViewMode;
        GlobalSingletonBehaviour<AppState>.Instance.lockWidgets = true;

        MgScreenFaderController.Run(MageAppFadingMode.OutContinued, fadingOutTime);
        // The extra 0.2 s lets the fade-out finish before the view is destroyed. For example, with
        // fadingOutTime 0.5 the destroy and afterCloseUIView happen about 0.7 s after the touch.
        StartCoroutine(
            MgCoroutineHelper.WaitThenCallback(fadingOutTime + 0.2f,
                                                      () => {
                                                          widgetSettings.canExecute = true;
                                                          GlobalSingletonBehaviour<AppState>.Instance.lockWidgets = lockState;
                                                          OnAction();
                                                          if (Messenger.eventTable.ContainsKey(AppState.EventTypes.afterCloseUIView))
                                                          {
                                                              // Uses the mode captured at touch time, so a change
                                                              // to UIViewMode during the wait does not alter this
                                                              // broadcast.
                                                              Messenger.Broadcast(AppState.EventTypes.afterCloseUIView, mode);
                                                          }
                                                      }
            )
         );
	}
}
