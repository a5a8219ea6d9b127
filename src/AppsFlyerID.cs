/*
 * At Awake, registers the configured key and reports an app launch.
 */
using UnityEngine;

public class AppsFlyerID : MonoBehaviour {
	public string appsFlyerID;
	public string iphoneAppID;
		
	void Awake () {
		AppsFlyer.setAppsFlyerKey (appsFlyerID);
		AppsFlyer.trackAppLaunch ();
	}
}
