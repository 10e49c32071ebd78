using UnityEngine;

/// <summary>
/// Analytics events are only printed: no analytics service is connected.
/// </summary>
public class GAWrapper
{
    public enum EventCategory
    {
        FTUE,
        Slots,
        Invite,
        Safes,
        Cash,
        Cards,
        Versus,
        Coop,
        Match
    }

    public void LogEvent(EventCategory category, string action, string label = null, int value = 0)
    {
        Debug.Log(string.Format("GA event: {0} / {1} / {2} / {3}", category, action, label, value));
    }
}
