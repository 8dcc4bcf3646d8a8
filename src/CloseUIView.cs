/*
 * Destroys a UI view object when this button is touched, or when Escape is released if isHookEsc
 * is set, and announces the close through messenger events. Without fading, the order is
 * beforePrefabCloseEvent, closeUIView, destruction and then afterCloseUIView, all in one call.
 * With fading, the first two run at once. Widgets are then locked, and the destruction and
 * afterCloseUIView follow fadingOutTime + 0.2 s later. Touches rejected by the base class
 * broadcast breakCloseUIView, and destroying this component can unload unused assets.
 */
using System;
using FullInspector;
using Mage.Effects;
using UnityEngine;

[DisallowMultipleComponent]
public class CloseUIView : ButtonWidget
{
    [InspectorCategory("Action")]
    [InspectorHeader("Настройки закрытия UIView")]
    [InspectorMargin(16)]
    public GameObject UIView;

    [InspectorCategory("Action")]
    public MageAppUIViewMode UIViewMode;

    [InspectorCategory("Action")]
    public bool callUnloadAssets;
    
    [InspectorCategory("Action")]
    [InspectorComment(CommentType.None, "Обрабатывать Esc")]
    public bool isHookEsc;
    
    [InspectorCategory("Action")]
    [InspectorComment(CommentType.None, "Эффект перехода")]
    public bool fading;

    /// <summary>
    /// Called with this component just before closeUIView is broadcast, in both the immediate and
    /// the fading path.
    /// </summary>
    public Action<MonoBehaviour> beforePrefabCloseEvent;
    
    [InspectorCategory("Action")]
    [InspectorShowIf("fading")]
    public float fadingOutTime = 0.5f;

    [InspectorCategory("Action")]
    [InspectorShowIf("fading")]
    public float fadingInTime = 0.5f;

    protected override void DoAwake()
    {
        if (UIView == null)
        {
            // With no target assigned, the button closes the object directly above it in the
            // hierarchy.
            UIView = transform.parent.gameObject;
        }
    }
    
    // ----------- Action section ---------------
    protected void OnAction()
    {
        if (UIView != null)
        {
            Destroy(UIView);
            // Clearing the reference makes DoTouch's null check ignore any later touch or Escape.
            UIView = null;        
        }
    }

    protected override bool DoBreakTouch()
    {
        var result = base.DoBreakTouch();

        // Listeners hear about rejected touches only, so they can react to a close that did not
        // happen.
        if (result && Messenger.eventTable.ContainsKey(AppState.EventTypes.breakCloseUIView))
        {
            Messenger.Broadcast(AppState.EventTypes.breakCloseUIView, UIViewMode);
        }
        
        return result;   
    }     
    
    protected override void DoTouch()
    {
        if (UIView == null) { return; }

        if (fading == false)
        {
            if (beforePrefabCloseEvent != null)
            {
                beforePrefabCloseEvent(this);
            }
            
            if (Messenger.eventTable.ContainsKey(AppState.EventTypes.closeUIView))
            {
                Messenger.Broadcast(AppState.EventTypes.closeUIView, UIViewMode);
            }
            
            OnAction();

            if (Messenger.eventTable.ContainsKey(AppState.EventTypes.afterCloseUIView))
            {
                Messenger.Broadcast(AppState.EventTypes.afterCloseUIView, UIViewMode);
            }
            return;
        }
        // Fade out
        if (beforePrefabCloseEvent != null)
        {
            beforePrefabCloseEvent(this);
        }
        
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.closeUIView))
        {
            Messenger.Broadcast(AppState.EventTypes.closeUIView, UIViewMode);
        }

        widgetSettings.canExecute = false;
        
        // The previous lock value is saved so the callback restores it instead of forcing widgets
        // unlocked.
        var lockState = AppState.instance.lockWidgets;
        // Captured so afterCloseUIView reports the mode that was in effect at touch time.
        var mode = UIViewMode;
        AppState.instance.lockWidgets = true;
        
        MgScreenFaderController.Run(MageAppFadingMode.OutContinued, fadingOutTime);
        
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingOutTime + 0.2f, () => 
        {
            // The lock is restored before OnAction destroys the view, which may contain this
            // component.
            widgetSettings.canExecute = true;
            AppState.instance.lockWidgets = lockState;
            OnAction();

            if (Messenger.eventTable.ContainsKey(AppState.EventTypes.afterCloseUIView))
            {
                Messenger.Broadcast(AppState.EventTypes.afterCloseUIView, mode);
            }
        }));
    }

    protected override void DoDestroy()
    {
        if (callUnloadAssets)
        {
            // Runs when DoDestroy is called, for example when the view containing this button is
            // destroyed.
            Resources.UnloadUnusedAssets();
        }
    }
    // ------------------------------------------
    
    private void Update()
    {
        if (isHookEsc == false) { return; }
        
        // Escape is ignored while the parental gate is shown, and ResetInputAxes clears the input
        // state before the press is treated like a touch.
        if (Input.GetKeyUp(KeyCode.Escape) && !AppState.instance.IsShowParentalGate )
        {
            Input.ResetInputAxes();
            Touch();
        }
    }
}
