/*
 * Keeps a store-link panel hidden until a press is held for pressTime seconds, then shows it.
 * Escape hides the panel again, and Install opens a store URL built from the platform and the
 * bundle IDs. Show registers HandleUpdate with BEvents and Hide removes it, and both report
 * through OnEvent. On iPhone, TryShowInstall shows a native alert and does not call Install.
 */
using System;
using System.Collections;
using Assets.ZenraNo;
using Assets.ZenraNo.UI;
using UnityEngine;
using Object = UnityEngine.Object;

public class OurAppPlanet : MonoBehaviour
{
	public enum EventType
	{
		Show,
		OpenMarket,
		Back,
	}

	public delegate void VoidEvent(EventType eventType);

	public event VoidEvent OnEvent;

	public GameObject content;
	public string androidBundleID;
	public string iosBundleID;
	public string samsungBundleID;
	public bool forSamsung;
	public string customLink;

	private string url;

	//texts
	public TextMesh tmToParents;
	public TextMesh tmPressMe;
	public TextMeshSet tmCounter;

	public string alertTitle = "Внимание";
	public string alertMessage = "Вы собираетесь перейти на страницу приложения Sunny Tots Планета в Appstore. Для перехода Вам должно быть более 13 лет. Вам больше 13 лет?";
	public string alertOk = "Да";
	public string alertCancel = "Нет";

	public string strToParents = "Родителям";
	public string strPressMe = "Нажмите и\nудерживайте";
	public int pressTime = 3;


	private void Awake()
	{
		// Hide runs first, so the content starts inactive and a Back event is raised to any
		// subscriber before anything has been shown.
		Hide();

		url = GetUrl();
		if (string.IsNullOrEmpty(url))
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
			tmToParents.text = strToParents;
			tmPressMe.text = strPressMe;

			tmCounter.gameObject.SetActive(false);
		}
	}

	private string GetUrl()
	{
		if (!string.IsNullOrEmpty(customLink))
		{
			return customLink;
		}

		RuntimePlatform platform = Application.platform;
		if (Application.isEditor)
		{
			platform = RuntimePlatform.Android;
		}
		string urlPattern;
		string id;
		switch (platform)
		{
			case RuntimePlatform.Android:
				if (forSamsung)
				{
					urlPattern = "samsungapps://ProductDetail/{0}";
					id = samsungBundleID;
				}
				else
				{
					urlPattern = "market://details?id={0}";
					id = androidBundleID;
				}
				break;
			case RuntimePlatform.IPhonePlayer:
				urlPattern = @"http://itunes.apple.com/app/{0}";
				id = iosBundleID;
				break;
			default:
				urlPattern = null;
				id = null;
				break;
		}

		if (!string.IsNullOrEmpty(urlPattern) && !string.IsNullOrEmpty(id))
		{
			return string.Format(urlPattern, id);
		}
		return null;
	}

	private void TrySendEvent(EventType eventType)
	{
		if (OnEvent != null)
		{
			OnEvent(eventType);
		}
	}

	public void Show()
	{
		TrySendEvent(EventType.Show);

		content.SetActive(true);

		BEvents.AddHandler(this, HandleUpdate, true);
	}

	public void Hide()
	{
		TrySendEvent(EventType.Back);

		content.SetActive(false);
		BEvents.RemoveHandler(this, HandleUpdate);
	}

	private bool HandleUpdate()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(content.activeSelf)
			{
				Hide();
			}
		}
		return true;
	}

	public void OnPress(bool pressed)
	{
		if (pressed)
		{
			StartCoroutine(PressCoroutine());
		}
		else
		{
			tmCounter.gameObject.SetActive(false);
			// Releasing the press stops every coroutine on this component, which cancels the
			// countdown before it can reach Show.
			StopAllCoroutines();
		}
	}

	private IEnumerator PressCoroutine()
	{
		tmCounter.gameObject.SetActive(true);
		float timeleft = pressTime;

		// The countdown uses realtimeSinceStartup, so time scale does not affect it. The counter
		// shows the ceiling of the time left: 2.3 s left displays 3.
		float endTime = pressTime + Time.realtimeSinceStartup;
		while (true)
		{
			timeleft = endTime - Time.realtimeSinceStartup;
			if (timeleft <= 0)
			{
				break;
			}

			tmCounter.text = Mathf.CeilToInt(timeleft).ToString();
			yield return null;
		}
		tmCounter.gameObject.SetActive(false);
		Show();
	}

	public void TryShowInstall()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Assets.AlertView.SendExternMessage.ShowAlert(alertTitle, alertMessage, alertOk, alertCancel);
		}
		else
		{
			Install();
		}
	}
	public void Install()
	{
		FlurryAnalytics.Instance().LogEvent("activation");
		Application.OpenURL(url);
		TrySendEvent(EventType.OpenMarket);

    }
}
