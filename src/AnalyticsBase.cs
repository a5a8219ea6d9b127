/*
 * Abstract component that analytics back-ends subclass to receive the calls Analytics forwards.
 */
using UnityEngine;

public abstract class AnalyticsBase : MonoBehaviour
{
    public abstract void LogEvent(string eventId);
    public abstract void LogTimedEvent(string eventId);
    public abstract void EndTimedEvent(string eventId);
    public abstract void EndTimedEvent(string eventId, string[] keyVals);
    public abstract void LogEvent(string eventId, string[] keyVals);
}
