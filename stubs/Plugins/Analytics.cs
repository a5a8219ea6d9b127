// Stand-ins for the Flurry and AppsFlyer analytics plug-ins: no analytics service here, so each
// prints what it is asked to send.
using UnityEngine;

public class FlurryAnalytics
{
	static FlurryAnalytics instance;

	public static FlurryAnalytics Instance()
	{
		if (instance == null)
		{
			instance = new FlurryAnalytics();
		}
		return instance;
	}

	public void LogEvent(string eventId) { Debug.Log("Flurry LogEvent: " + eventId); }

	public void LogEvent(string eventId, string[] parameters, bool timed)
	{
		Debug.Log("Flurry LogEvent: " + eventId + " [" + string.Join(", ", parameters) + "]" + (timed ? " timed" : string.Empty));
	}

	public void LogTimedEvent(string eventId) { Debug.Log("Flurry LogTimedEvent: " + eventId); }
	public void EndTimedEvent(string eventId) { Debug.Log("Flurry EndTimedEvent: " + eventId); }
}

public static class FlurryAnalyticsAgent
{
	/// <summary>Keeps the first object across scene loads and destroys any later one.</summary>
	public static void RetainGameObject(ref bool found, GameObject gameObject)
	{
		if (found)
		{
			Object.Destroy(gameObject);
			return;
		}
		found = true;
		Object.DontDestroyOnLoad(gameObject);
	}
}

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key) { Debug.Log("AppsFlyer key: " + key); }
	public static void trackAppLaunch() { Debug.Log("AppsFlyer trackAppLaunch"); }
}
