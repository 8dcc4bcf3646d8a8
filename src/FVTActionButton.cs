using UnityEngine;

/// <summary>
/// A button of the full-version switch prompt (UI/SwitchAppUIView): a touch sends its action as
/// fvtAction to FVTSwitchAppController.
/// </summary>
[DisallowMultipleComponent]
public class FVTActionButton : ButtonWidget
{
    public FVTAction action;

    protected override void DoTouch()
    {
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.fvtAction))
        {
            Messenger.Broadcast(AppState.EventTypes.fvtAction, action);
        }
    }
}
