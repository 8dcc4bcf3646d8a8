using System;
using UnityEngine;

/// <summary>
/// Base of the framework's buttons. A touch (a click on the object's collider, or Touch()) is
/// refused when DoBreakTouch says so; otherwise it clicks when isTouchEffect is set and runs
/// DoTouch. Subclasses hook DoAwake, DoStart, DoDestroy, DoTouch and DoBreakTouch.
/// </summary>
public class ButtonWidget : MonoBehaviour
{
    /// <summary>
    /// canExecute: touches may run; parentalGate: the button asks the parental gate first;
    /// isTouchEffect: a touch clicks.
    /// </summary>
    [Serializable]
    public class WidgetSettings
    {
        public bool canExecute = true;
        public bool parentalGate;
        public bool isTouchEffect = true;
    }

    /// <summary>
    /// How many touches are running DoTouch now.
    /// </summary>
    public static int countTouchInProcess;

    public WidgetSettings widgetSettings = new WidgetSettings();

    void Awake()
    {
        DoAwake();
    }

    void Start()
    {
        DoStart();
    }

    void OnDestroy()
    {
        DoDestroy();
    }

    void OnMouseUpAsButton()
    {
        Touch();
    }

    protected virtual void DoAwake()
    {
    }

    protected virtual void DoStart()
    {
    }

    protected virtual void DoDestroy()
    {
    }

    protected virtual void DoTouch()
    {
    }

    /// <summary>
    /// True refuses the touch: the button may not execute now, or all widgets are locked.
    /// </summary>
    protected virtual bool DoBreakTouch()
    {
        return !widgetSettings.canExecute || AppState.instance.lockWidgets;
    }

    public void Touch()
    {
        if (DoBreakTouch())
        {
            return;
        }
        if (widgetSettings.isTouchEffect)
        {
            MgAudioHelper.Click(1f, null);
        }
        countTouchInProcess++;
        try
        {
            DoTouch();
        }
        finally
        {
            countTouchInProcess--;
        }
    }
}
