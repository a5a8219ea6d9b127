// Stand-in for the iOS native alert plug-in: no device here, so the alert is printed.
using UnityEngine;

namespace Assets.AlertView
{
	public static class SendExternMessage
	{
		public static void ShowAlert(string title, string message, string ok, string cancel)
		{
			Debug.Log("Alert: " + title + " | " + message + " | " + ok + " / " + cancel);
		}
	}
}
