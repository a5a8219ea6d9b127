/*
 * On Awake, registers this GameObject with the analytics agent through a shared static flag.
 */
using UnityEngine;

public class FlurryAnalyticsListener : MonoBehaviour
{
	private static bool _instanceFound = false;
	
	void Awake()
	{
		FlurryAnalyticsAgent.RetainGameObject(ref _instanceFound, gameObject);
		FlurryAnalytics.Instance();
	}
}
