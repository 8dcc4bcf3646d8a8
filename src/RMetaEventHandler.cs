/// <summary>
/// A listener of EventCore's events.
/// </summary>
public delegate void RMetaEventHandler(RMetaEvent e);
