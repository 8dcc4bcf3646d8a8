/// <summary>
/// What the cross-promotion stamp is asked to do when AppState.EventTypes.cpStampAction is broadcast.
/// </summary>
public enum CPStampAction
{
    Show
}
