/*
 * Takes the URL of the last UrlApp entry whose platform list contains the running platform,
 * deactivates its GameObject when no entry matches or that URL is empty, and opens the URL when
 * OpenUrl is called.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Integrate.OurApps.Scripts
{
	public class OurApps : MonoBehaviour
	{
		#region Nested type: UrlApp

		[Serializable]
		public class UrlApp
		{
			public string url;
			public List<RuntimePlatform> platforms = new List<RuntimePlatform>();
		}

		#endregion

		private string url;
		public List<UrlApp> platforms = new List<UrlApp>();

		private void Awake()
		{
			RuntimePlatform platform = Application.platform;
			foreach (UrlApp urlApp in platforms)
			{
				if (urlApp.platforms.Contains(platform))
				{
					url = urlApp.url;
				}
			}

			if (string.IsNullOrEmpty(url))
			{
				gameObject.SetActive(false);
			}
		}

		public void OpenUrl()
		{
			Application.OpenURL(url);
		}
	}
}
