/*
 * Base for buttons that open a URL. Subclasses supply the URL through GetUri. Touches are refused
 * while widgets are locked or execution is off, and an empty URL does nothing.
 */
using UnityEngine;
using System;
using FullInspector;

public class BaseOpenUrlButton : ButtonWidget 
{
	[InspectorCategory("Action")]
	[InspectorTooltip("Если false то позволяет блокировать обработку Touch через AppState.Instance.lockWidgets")]
	[InspectorMargin(16)]
	public bool ignoreLockWidget;

    public virtual string GetUri()
    {
        return String.Empty;
    }

	protected override bool DoBreakTouch() 
	{
		// The condition groups as (not ignored and locked) or not executable, so a false
		// canExecute blocks the touch even when ignoreLockWidget is set.
		if	(ignoreLockWidget == false && GlobalSingletonBehaviour<AppState>.instance.lockWidgets
            || !widgetSettings.canExecute)
		{
			return true;
		}

        return false;
    }

    protected override void DoTouch()
    {
        var uri = GetUri();
        if (string.IsNullOrEmpty(uri)) return;

        if (widgetSettings.parentalGate)
        {
            GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView(p =>
            {
                Application.OpenURL(uri);
            });
        }
        else
        {
            Application.OpenURL(uri);
        }
    }
}
