/*
 * Shows or hides a target GameObject when this button widget is touched, and keeps the shared
 * AppState view flags and messenger listeners in step with it. DoTouch first sets or clears the
 * modeUIView bit in AppState.UIViewMode and broadcasts beforeCreateUIView or closeUIView. It then
 * runs OnAction, either directly or after the parental gate passes. OnAction switches the object
 * at once or, with fading, behind a fade-out and fade-in, keeping widgetSettings.canExecute false
 * until the fade ends.
 */
using FullInspector;
using Mage.Effects;
using UnityEngine;

[DisallowMultipleComponent]
public class ActiveUIView : ButtonWidget
{
    [InspectorCategory("Action")]
    [InspectorHeader("Параметры Active UIView")]
    [InspectorOrder(1)]
    [InspectorMargin(16)]
    public MageAppUIViewMode modeUIView;

    [InspectorCategory("Action")]
    [InspectorOrder(1.1)]
    public GameObject UIView;

    [InspectorCategory("Action")]
    [InspectorComment(CommentType.None, "Эффект перехода")]
    public bool fading;
    
    /// <summary>
    /// Cached in DoAwake; DoBreakTouch and DoTouch read its lockWidgets flag, so DoAwake must run
    /// before any touch.
    /// </summary>
    private AppState _appState;

    // ------------------------------------------

    [InspectorCategory("Action")]
    [InspectorOrder(1.2)]
    [InspectorComment(CommentType.Info, "Если makeActive == true то UIView делается активным")]
    public bool makeActive = true;

    [InspectorCategory("Action")]
    [InspectorShowIf("fading")]
    public float fadingOutTime = 0.5f;

    [InspectorCategory("Action")]
    [InspectorShowIf("fading")]
    public float fadingInTime = 0.5f;

    // ------------------------------------------

    protected override void DoAwake()
    {
        base.DoAwake();
        _appState = AppState.instance;
    }

    protected override bool DoBreakTouch()
    {
        // A touch breaks while a fade in OnAction has canExecute cleared, or while widgets are
        // locked app-wide.
        return !widgetSettings.canExecute || _appState.lockWidgets;
    }
    
    // ---------- Action section ----------------
    protected void DoAction()
    {
        if (UIView != null)
        {
            // makeActive picks the direction, so the same component type serves both open and
            // close buttons.
            UIView.SetActive(makeActive);
        }
    }

    protected void OnAction()
    {
        if (fading == false)
        {
            DoAction(); return;
        }
        
        // Blocks a second touch during the fade, because DoBreakTouch and DoTouch both check
        // canExecute.
        widgetSettings.canExecute = false;
        MgScreenFaderController.Run(MageAppFadingMode.OutContinued, fadingOutTime);
        
        // The switch waits 0.2 s past the fade-out so it happens once the screen is covered; with
        // the defaults that is 0.7 s after the touch.
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingOutTime + 0.2f, () =>
        {
            DoAction();
            MgScreenFaderController.Run(MageAppFadingMode.In, fadingInTime);
            // The button re-enables 1 + fadingInTime seconds after the switch; with the defaults
            // that is 1.5 s later, 2.2 s after the touch.
            StartCoroutine(MgCoroutineHelper.WaitThenCallback(1, () =>
            {
                StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingInTime, () =>
                {
                    widgetSettings.canExecute = true;
                }));
            }));
        }));    
    }
    // -------------------------
    
    protected override void DoTouch()
    {
        if (UIView == null) { return; }

        if (!widgetSettings.canExecute || _appState.lockWidgets) { return; }

        if (makeActive)
        {
            // The flag changes before the gate runs, so a rejected gate has to undo it in the
            // second callback.
            _appState.UIViewMode |= modeUIView;
            if (Messenger.eventTable.ContainsKey(AppState.EventTypes.beforeCreateUIView))
            {
                Messenger.Broadcast(AppState.EventTypes.beforeCreateUIView, modeUIView);
            }
        }
        else
        {
            _appState.UIViewMode &= ~modeUIView;
            if (Messenger.eventTable.ContainsKey(AppState.EventTypes.closeUIView))
            {
                Messenger.Broadcast(AppState.EventTypes.closeUIView, modeUIView);
            }    
        }
        
        if (widgetSettings.parentalGate)
        {
            _appState.parentalGateSvc.CreateUIView(p => {
                OnAction();
            },
            r => {

                // Only an opening is undone, and only while a cancelCreateUIView listener exists;
                // otherwise the bit stays set.
                if (makeActive && Messenger.eventTable.ContainsKey(AppState.EventTypes.cancelCreateUIView))
                {
                    _appState.UIViewMode &= ~modeUIView;
                    Messenger.Broadcast(AppState.EventTypes.cancelCreateUIView, modeUIView);
                }
                
            });
        }
        else
        {   
            OnAction();
        }
    }
}
