/*
 * iOS bridge to natively linked functions for launching an app by URL and checking whether it is
 * installed; LaunchApp passes only the URL on.
 */
using System.Runtime.InteropServices;

namespace Assets.Common.IKP.Scripts
{
	public class IKPIPhoneHelper
	{
		[DllImport ("__Internal")]
		private static extern void launchApp (string url);

		[DllImport ("__Internal")]
		private static extern bool appIsInstalled (string url);

		public static void LaunchApp (string url, string[] args)
		{
			launchApp (url);
		}

		public static bool AppIsInstalled (string url)
		{
			return appIsInstalled (url);
		}
	}
}
