/*
 * Keeps a list of handlers for each event type. Adding the same handler twice to one type leaves a
 * single entry. A dispatch builds a fresh RMetaEvent for each handler from the type, the data and
 * that handler itself.
 */
using System.Collections.Generic;

/// <summary>
/// Event hub of the UI: listeners by event type, each called with an RMetaEvent.
/// </summary>
public static class EventCore
{
    private static readonly Dictionary<string, List<RMetaEventHandler>> listeners = new Dictionary<string, List<RMetaEventHandler>>();

    public static void addRMetaEventListener(string type, RMetaEventHandler handler)
    {
        List<RMetaEventHandler> list;
        if (!listeners.TryGetValue(type, out list))
        {
            list = new List<RMetaEventHandler>();
            listeners[type] = list;
        }
        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    public static void removeRMetaEventListener(string type, RMetaEventHandler handler)
    {
        List<RMetaEventHandler> list;
        if (listeners.TryGetValue(type, out list))
        {
            list.Remove(handler);
        }
    }

    public static void dispathRMetaEventByParms(string type, object data)
    {
        List<RMetaEventHandler> list;
        if (!listeners.TryGetValue(type, out list))
        {
            return;
        }
        // Iterates over a copy, so a handler may add or remove listeners while a dispatch runs
        // without breaking the loop; such changes take effect from the next dispatch.
        foreach (RMetaEventHandler handler in list.ToArray())
        {
            handler(new RMetaEvent(type, data, null, handler));
        }
    }
}
