/*
 * Login form that fills its fields from MainIKP's stored credentials each time it is enabled. It
 * registers itself as the window that receives MainIKP's status messages, and it hands the typed
 * login and password to MainIKP.TryLogin.
 */
using UnityEngine;

public class LoginWindow : MonoBehaviour
{
	public MainIKP mainIkp;
	public UIInput inLogin;
	public UIInput inPassowrd;
	public UILabel lblMessage;

	void Awake ()
	{
		SetMessage(string.Empty);
	}

	void OnEnable ()
	{
		inLogin.value = mainIkp.GetLogin();
		inPassowrd.value = mainIkp.GetPassword();

		mainIkp.SetActiveLoginWindow(this);
	}
	
	public void Login ()
	{
		mainIkp.TryLogin(inLogin.value, inPassowrd.value);
	}
	
	public void SetMessage (string message)
	{
		lblMessage.text = message;
	}
}
