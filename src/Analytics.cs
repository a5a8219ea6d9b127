/*
 * Forwards analytics calls to the AnalyticsBase component set in the static field. Calls are
 * dropped while the field is unset.
 */
using UnityEngine;

public static class Analytics
{
#pragma warning disable
    public static AnalyticsBase analytics;

    public static void LogEvent(string eventId)
    {
        // Unity's object-to-bool test is false for null and for destroyed components.
        if (analytics)
            analytics.LogEvent(eventId);
    }

    public static void LogEvent(string eventId, string[] keyVals)
    {
        if (analytics)
            analytics.LogEvent(eventId, keyVals);
    }

    public static void LogTimedEvent(string eventId)
    {
        if (analytics)
            analytics.LogTimedEvent(eventId);
    }

    public static void EndTimedEvent(string eventId)
    {
        if (analytics)
            analytics.EndTimedEvent(eventId);
    }

    public static void EndTimedEvent(string eventId, string[] keyVals)
    {
        if (analytics)
            analytics.EndTimedEvent(eventId, keyVals);
    }
}
