/*
 * Android bridge that calls a Java helper object to launch another app or check whether it is
 * installed. The current Unity activity and the helper are each looked up once, on first use, and
 * kept in static fields for later calls.
 */
using UnityEngine;

namespace Assets.Common.IKP.Scripts
{
	public class IKPAndroidHelper
	{
		private static AndroidJavaObject _appUtil;

		private static AndroidJavaObject appUtil {
			get {
				if (_appUtil == null) {
					_appUtil = new AndroidJavaObject ("su.bitrate.ikp.IKPHelper", context);
				}

				return _appUtil;
			}
		}

		private static AndroidJavaObject _context;

		private static AndroidJavaObject context {
			get {
				if (_context == null) {
					var activityInst = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
					_context = activityInst.GetStatic<AndroidJavaObject> ("currentActivity");
				}

				return _context;
			}
		}

		public static bool LaunchApp (string appId, string[] args)
		{
			return appUtil.Call<bool> ("launchApp", appId, args);
		}

		public static bool AppIsInstalled (string appId)
		{
			return appUtil.Call<bool> ("appIsInstalled", appId);
		}
	}
}
