/*
 * Drives the account and child-selection flow as a stack of UI windows. ShowWindow pushes and
 * activates a window while hiding the one below it, and Back pops the top window and reactivates
 * the previous one. Show picks the first window from the account state and from whether the
 * companion app is installed. TryLogin stores the credentials, requests the children and runs a
 * coroutine that keeps the wait window up until the request finishes. A version counter shared by
 * that coroutine and Cancel lets a cancelled request's result be dropped, and SetActiveLoginWindow
 * must run before TryLogin because the coroutine writes messages to that window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.ZenraNo.UI;
using System.Linq;
using Assets.ZenraNo;
using Assets.Common.IKP.Scripts;


public class MainIKP : MonoBehaviour
{
	public GameObject W_ChildSelect;
	public GameObject W_Login;
	public GameObject W_LoginOrDownload;
	public GameObject W_NoChildAcc;
	public GameObject W_NoChildAccOrOtherDev;
	public GameObject W_NotRegister;
	public GameObject W_NotRegisterAppMarket;
	public GameObject W_Wait;

	public GameObject back;
	public Lang lang;
	public PlankManager plankManager;
	/// <summary>
	/// Bumped by each child request and by Cancel; a running GetChildrenCoroutine compares it with
	/// its own copy to learn whether it is still current.
	/// </summary>
	private int taskVersion = 0;

	private List<GameObject> windows = new List<GameObject>();
	/// <summary>
	/// Open windows in order; only the top one stays active, and the stack size sets its panel
	/// depth.
	/// </summary>
	private Stack<GameObject> stack = new Stack<GameObject>();
	
	private LoginWindow activeLoginWindow;

	public bool DebugIsIOS;
	public bool DebugIsAndroid;
	public bool DebugHaveIKPApp;
	public bool DebugHaveIKPAccount;

	public string ikpAppAndroid = "com.ralrolix.planet";
	public string ikpAppIOS = "com.ralrolix.planet";

	void Start()
	{
		TouchScreenKeyboard.hideInput = true;
		
		windows.Add(W_ChildSelect);
		windows.Add(W_Login);
		windows.Add(W_LoginOrDownload);
		windows.Add(W_NoChildAcc);
		windows.Add(W_NoChildAccOrOtherDev);
		windows.Add(W_NotRegister);
		windows.Add(W_NotRegisterAppMarket);
		windows.Add(W_Wait);
		
		windows.ForEach(
			window => {
				window.SetActive(false); 
			});
		
		back.SetActive(false);
	}

	public void Show()
	{
		// A valid account goes straight to child selection. Otherwise, if the companion app is not
		// found, the login-or-download window opens; this includes every platform other than
		// Android and iOS, where haveInstalledIKP returns false. Otherwise the login window opens.
		if (HaveIKPaccount())
		{
			ShowChildSelect(IKP.Instance.GetChildred());
		}
		else if (!haveInstalledIKP())
		{
			ShowLoginOrDownload();
		}
		else
		{
			ShowLogin();
		}
	}

	public void Hide()
	{
		// Once the last window pops, Back removes the Escape handler and hides the back object.
		while (stack.Count > 0)
		{
			Back();
		}
	}

	public void ShowLogin()
	{
		ShowWindow(W_Login);
	}

	public void ShowChildSelect(ChildInfo[] childInfos)
	{
		if (childInfos.Length > 0)
		{
			ShowWindow(W_ChildSelect);
			
			plankManager.SetChildren(childInfos);

			// Reselects the stored active kid if it is in the list; otherwise the first plank is
			// selected and that child becomes active. Example: with ids 5 and 9 and active id 9,
			// index 1 is selected.
			int kidId = IKP.Instance.GetActiveKidId();
			var currentChild = childInfos.FirstOrDefault(child => child.id == kidId);
			if (currentChild != null)
			{
				plankManager.SelectElement(Array.IndexOf(childInfos, currentChild));
			}
			else
			{
				plankManager.SelectElement(0);
				IKP.Instance.SetActiveKidId(childInfos[0].id);
			}
		}
		else
		{
			// An account with no children is logged out before the no-child window is shown.
			IKP.Instance.Logout();
			ShowNoChildAccount();
		}
	}
	
	public string GetLogin()
	{
		return IKP.Instance.Login;
	}
	
	public string GetPassword()
	{
		return IKP.Instance.Password;
	}

	public void ShowLoginOrDownload()
	{
		ShowWindow(W_LoginOrDownload);
	}

	public void ShowNoChildAccount()
	{
		ShowWindow(W_NoChildAcc);
	}

	public void ShowNoChildAccountOrDevice()
	{
		ShowWindow(W_NoChildAccOrOtherDev);
	}

	public void ShowNotRegister()
	{
		ShowWindow(W_NotRegister);
	}

	public void ShowNotRegisterWithAppMarket()
	{
		ShowWindow(W_NotRegisterAppMarket);
	}

	public void ShowWaitWindow()
	{
		ShowWindow(W_Wait);
	}

	private void ShowWindow(GameObject target)
	{
		GameObject prevWindow = (stack.Count > 0) ? stack.Peek() : null;
		// The push happens before the depth step so that stack.Count already counts this window.
		stack.Push(target);
	
		target.SetActive(true);
		

		if (prevWindow != null)
		{
			prevWindow.SetActive(false);
		}

		UIPanel panel = target.GetComponent<UIPanel>();
		if (panel)
		{
			// Example: as the second open window the panel gets depth 2, and a nested panel at
			// local z -3 gets 2 - (-3) = 5. GetComponentsInChildren also returns the target's own
			// panel, so the target's depth is offset by its own z as well.
			panel.depth = stack.Count;
			var childPanel = target.GetComponentsInChildren<UIPanel>();

			foreach (var pan in childPanel) {
				pan.depth = panel.depth -  Mathf.RoundToInt(pan.transform.localPosition.z);
				
			}
		}
		
		// The first window opened registers the Escape handler and shows the back object; Back
		// undoes both when the stack empties.
		if (stack.Count == 1)
		{
			BEvents.AddHandler(this, UpdateHandle, true);
			back.SetActive(true);
		}
	}

	public void Back()
	{
		if (stack.Count > 0)
		{
			GameObject target = stack.Pop();
			GameObject prevWindow = (stack.Count > 0) ? stack.Peek() : null;
			target.SetActive(false);
			
			
			if (prevWindow)
			{
				prevWindow.SetActive(true);
			}
		}
		
		// This check runs even when the stack was already empty, so calling Back with no windows
		// still removes the handler.
		if (stack.Count == 0)
		{
			// last window
			BEvents.RemoveHandler(this, UpdateHandle);
			back.SetActive(false);
		}
	}
	
	private bool UpdateHandle()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// On the wait window Escape cancels as its Cancel button does; the request's coroutine pops it.
			if (W_Wait.activeSelf) Cancel(); else Back();
		}
		
		return true;
	}

	public void Logout()
	{
		// Closing every window before logging out means Show starts again from a single fresh
		// window.
		Hide();

		IKP.Instance.Logout();

		Show();
	}

	public void Close()
	{
		Back();
	}

	public void LoginAttempt(string email, string password)
	{
		// Login accepts only an address containing @; anything else returns without changing
		// windows.
		var loginSucceeded = Login(email, password);
		
		if (!loginSucceeded)
		{
			return;
		}
		
		if (haveInstalledIKP())
		{
			if (HaveIKPaccount())
			{
				ShowChildSelect(IKP.Instance.GetChildred());
			}
			else
			{
				ShowNoChildAccount();
			}
		}
		else
		{
			// Without the companion app, Android offers the app market and iOS chooses a window by
			// account state; on other platforms no window opens.
			if (IsAndroid())
			{
				ShowNotRegisterWithAppMarket();
			}
			
			if (isIOS())
			{

				if (HaveIKPaccount())
				{
					ShowNoChildAccountOrDevice();
				}
				else
				{
					ShowNotRegister();
				}
			} 
		}
	}

	public void Later()
	{
		Back();
	}

	public void DownloadApp()
	{
		Debug.Log("download");
		if (IsAndroid())
		{
			Application.OpenURL(string.Format("market://details?id={0}", ikpAppAndroid));
		}
		
		if (isIOS())
		{
			Application.OpenURL(string.Format("http://itunes.apple.com/app/{0}", ikpAppIOS));
		}
	}
	
	public void CreateAccount()
	{
		if(IsAndroid())
		{
			IKPAndroidHelper.LaunchApp(ikpAppAndroid, null);
		}
		if (isIOS())
		{
			IKPIPhoneHelper.LaunchApp(ikpAppIOS, null);
		}

		Debug.Log("Create account");
	}

	public void TryLogin(string login, string password)
	{
		var ikpCore = IKP.Instance;
		ikpCore.SetLoginPassword(login, password);
		IKPTask<ChildInfo[]> ikpTask = ikpCore.RequestChildren();

		StartCoroutine(GetChildrenCoroutine(ikpTask));
	}

	private IEnumerator GetChildrenCoroutine(IKPTask<ChildInfo[]> ikpTask)
	{
        // Captures this request's version. Cancel or a later request bumps the counter, which ends
        // the wait loop and makes the result below be ignored.
        taskVersion++;
        var currentTaskVersion = taskVersion;
		activeLoginWindow.SetMessage(string.Empty);
		ShowWaitWindow();

		while (!ikpTask.isDone)
		{
			if (currentTaskVersion != taskVersion) break;
			yield return null;
		}

		// Pops the wait window whether the request finished or was cancelled.
		Back();

		if (currentTaskVersion == taskVersion)
		{
            if (!string.IsNullOrEmpty(ikpTask.error))
            {
				// Error text becomes a localisation key by replacing spaces with underscores; for
				// example, "bad password" is looked up as bad_password.
				activeLoginWindow.SetMessage(lang.Get(ikpTask.error.Replace(" ", "_")));
            }
            else
            {
				activeLoginWindow.SetMessage(string.Empty);
                ShowChildSelect(ikpTask.result);
            }
		}
	}

	public void ChildSelected(ChildInfo selectedChild)
	{
		Debug.Log("Child selected: " + selectedChild);
		
		if (selectedChild == null) return;
	}

	private bool Login(string email, string password)
	{
		if (email.Contains("@"))
		  return true;

		return false;
	}
	
	private bool HaveIKPaccount()
	{
		return IKP.Instance.UserIsValid();
	}
	
	private bool haveInstalledIKP()
	{
		// Only Android and iOS can report the app as installed; on any other platform this returns
		// false.
		if (IsAndroid())
		{
			return IKPAndroidHelper.AppIsInstalled(ikpAppAndroid);
		} 
		
		if (isIOS())
		{
			return IKPIPhoneHelper.AppIsInstalled(ikpAppIOS);
		}
		
		return false;
	}
	
	private bool isIOS()
	{	
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}
	
	private bool IsAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	/// <summary>
	/// Only bumps the counter; the coroutine notices this on its next frame, pops the wait window
	/// and discards the result.
	/// </summary>
	public void Cancel()
	{
		// Отмена запроса детей
		taskVersion++;
	}

	public void SetActiveLoginWindow(LoginWindow loginWindow)
	{
		activeLoginWindow = loginWindow;
		activeLoginWindow.SetMessage(string.Empty);
	}

	/// <summary>
	/// Stores the chosen child as active, keeping the current one when the choice is null, and then
	/// closes all windows.
	/// </summary>
	public void Select(ChildInfo selectedChild)
	{
		if (selectedChild != null)
		{
			IKP.Instance.SetActiveKidId(selectedChild.id);
		}

		Hide();
	}
}
