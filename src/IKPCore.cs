/*
 * Account layer over IKPSender for the kids portal: it keeps login, password, active kid ID, a
 * validity flag and the cached children list in PlayerPrefs, fetches the children with Basic
 * authorization, and queues achievement posts for guaranteed delivery. Awake loads settings after
 * the base class restores the post queue. Setting credentials logs out, which clears validity and
 * the active kid; a successful children fetch sets validity and saves. ChangeAccount fires on
 * every validity assignment and whenever the active kid changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Common.IKP.Scripts;

[HideInInspector]
public class IKPCore : IKPSender
{
	private const string IKP_LOGIN = "ikp.login";
	private const string IKP_PASSWORD = "ikp.password";
	private const string IKP_KID_ID = "ikp.kid.id";
	private const string IKP_LOGIN_IS_VALID = "ikp.login.valid";
	private const string IKP_CHILDREN = "ikp.children";

	#region URLs
	public string baseUrl = "https://kids-portal.example";
	private const string GET_KIDS = "/kids.json";
	private const string POST_ACHIEVEMENTS = "/achievements.json";
	#endregion

	private int gameId = -1;
	/// <summary>
	/// Awake replaces this with the stored value, or -1 when none is stored.
	/// </summary>
	private int kidId = 1;
	private string login;
	private string password;
	private ChildInfo[] _childrenInfo;
	public event Action ChangeAccount;
	private bool _userIsValid;

	protected override void Awake ()
	{
		base.Awake ();
		LoadSettings ();
	}

	/// <summary>
	/// The setter raises ChangeAccount even when the value does not change.
	/// </summary>
	protected bool userIsValid {
		get {
			return _userIsValid;
		}
		set {
			_userIsValid = value;
			FireChangeAccount ();
		}
	}

	private void FireChangeAccount ()
	{
		if (ChangeAccount != null) {
			ChangeAccount ();
		}
	}

	public void SetLoginPassword (string login, string password)
	{
		this.login = login;
		this.password = password;
		// Logout also saves, which persists the new credentials.
		Logout();
	}

	public void Logout()
	{
		userIsValid = false;
		// -1 means no active kid, which ValidateParameters rejects.
		SetActiveKidId(-1);

		SaveSettings ();
	}

	public bool UserIsValid ()
	{
		return userIsValid;
	}

	public string Login {
		get {
			return login;
		}
	}

	public string Password {
		get {
			return password;
		}
	}

	public IKPTask<ChildInfo[]> RequestChildren ()
	{
		// The GET is sent now; the task completes when the response arrives, with its result set
		// by OnGetChildren.
		return WaitRequest<ChildInfo[]> (Get (baseUrl + GET_KIDS, GenerateHeader (null)), OnGetChildren);
	}

	public ChildInfo[] GetChildred ()
	{
		return _childrenInfo;
	}

	/// <summary>
	/// E.g. "a/b" and "/a/b" both become baseUrl + "/a/b"; a trailing slash on baseUrl is kept as
	/// is.
	/// </summary>
	public string GetFullUrl (string relativeUrl)
	{
		if (relativeUrl.StartsWith ("/")) {
			return baseUrl + relativeUrl;
		}

		return baseUrl + "/" + relativeUrl;
	}

	private void LoadSettings ()
	{
		login = PlayerPrefs.GetString (IKP_LOGIN, null);
		password = PlayerPrefs.GetString (IKP_PASSWORD, null);
		kidId = PlayerPrefs.GetInt (IKP_KID_ID, -1);
		// Assigned through the property, so ChangeAccount fires here as well.
		userIsValid = PlayerPrefs.GetInt (IKP_LOGIN_IS_VALID, 0) == 1;
		_childrenInfo = DecodeToChildrenInfo (PlayerPrefs.GetString (IKP_CHILDREN, string.Empty));
	}

	private void SaveSettings ()
	{
		PlayerPrefs.SetString (IKP_LOGIN, login);
		PlayerPrefs.SetString (IKP_PASSWORD, password);
		PlayerPrefs.SetInt (IKP_KID_ID, kidId);
		PlayerPrefs.SetInt (IKP_LOGIN_IS_VALID, userIsValid ? 1 : 0);
		PlayerPrefs.SetString (IKP_CHILDREN, EncodeToString (_childrenInfo));
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Records are separated by the literal two characters backslash and colon, fields by backslash
	/// and n (not a newline); empty records are removed and records that fail to decode are
	/// dropped, so an empty string gives an empty array.
	/// </summary>
	private ChildInfo[] DecodeToChildrenInfo (string str)
	{
		var childStrs = str.Split (new string []{ "\\:" }, StringSplitOptions.RemoveEmptyEntries);
		List<ChildInfo> list = new List<ChildInfo> ();
		foreach (var childStr in childStrs) {
			ChildInfo child = DecodeToChildInfo (childStr);
			if (child != null) {
				list.Add (child);
			}
		}
		return list.ToArray ();
	}

	/// <summary>
	/// Expects the seven fields in EncodeToString's order, with the birth date as ticks; a missing
	/// or non-numeric field logs the raw record and returns null.
	/// </summary>
	private ChildInfo DecodeToChildInfo (string str)
	{
		string[] strings = str.Split (new string []{ "\\n" }, StringSplitOptions.None);
		try {
			return new ChildInfo() {
				id = int.Parse (strings [0]),
				userId = int.Parse (strings [1]), 
				firstName = strings [2],
				lastName = strings [3], 
				sex = (Sex)(int.Parse (strings [4])),
				bornDate = new DateTime (long.Parse (strings [5])), 
				avatarUrl = strings [6], 
			};
		} catch (Exception e) {
			Debug.LogError (str);
			Debug.LogException (e);
		}
		return null;
	}

	private string EncodeToString (ChildInfo[] childrenInfo)
	{
		return string.Join ("\\:", childrenInfo.Select ((child) => {
			return EncodeToString (child);
		}).ToArray ());
	}

	/// <summary>
	/// A null name or avatar URL is written as nothing and reads back as an empty string.
	/// </summary>
	private string EncodeToString (ChildInfo child)
	{
		StringBuilder sb = new StringBuilder ();
		string separator = "\\n";
		sb.Append (child.id).Append (separator);
		sb.Append (child.userId).Append (separator);
		sb.Append (child.firstName).Append (separator);
		sb.Append (child.lastName).Append (separator);
		sb.Append ((int)child.sex).Append (separator);
		sb.Append (child.bornDate.Ticks).Append (separator);
		sb.Append (child.avatarUrl);
		return sb.ToString ();
	}

	public void SetActiveKidId (int id)
	{
		// Saves even when the ID is unchanged, but raises ChangeAccount only on a real change.
		var prevKidId = kidId;
		kidId = id;
		SaveSettings ();
		if (prevKidId != kidId) {
			FireChangeAccount ();
		}
	}

	public int GetActiveKidId ()
	{
		return kidId;
	}

	public void SetGameId (int id)
	{
		this.gameId = id;
	}

	#region Achievement
	/// <summary>
	/// Does nothing until game ID, active kid, login and password are all set. The fields go out as
	/// headers together with Authorization, and the UTC timestamp is taken now, so a post resent
	/// later keeps its original time.
	/// </summary>
	public void PostAchievements (string eventName, int points)
	{
		if(!ValidateParameters())
		{
			return;
		}

		Dictionary<string, string> data = new Dictionary<string, string> ();
		data.Add ("achievement[event_name]", eventName);
		data.Add ("achievement[points]", points.ToString());
		data.Add ("achievement[game_id]", gameId.ToString());
		data.Add ("achievement[kid_id]", kidId.ToString ());

		string date = string.Format ("{0:yyyy-MM-dd HH:mm:ss}", DateTime.UtcNow);
		data.Add ("achievement[creation_date]", date);

		PostGuaranteed (baseUrl + POST_ACHIEVEMENTS, GenerateHeader (data));
	}

	private bool ValidateParameters ()
	{
		if (gameId == -1) {
			return false;
		}

		if (kidId == -1) {
			return false;
		}

		if (string.IsNullOrEmpty (login)) {
			return false;
		}

		if (string.IsNullOrEmpty (password)) {
			return false;
		}

		return true;
	}
	#endregion


	/// <summary>
	/// Handled only when there is no transport error and the body has bytes; otherwise the task
	/// ends without a result. A JSON object with a string "error" becomes the task error; any other
	/// reply is parsed as the kids list, cached, marked valid and saved.
	/// </summary>
	private void OnGetChildren (HTTP.Request request, IKPMutableTask<ChildInfo[]> task)
	{
		if (request.exception == null && request.response.Bytes != null) {
			string json = request.response.Text;
			string error = ParseError (json);
			if (string.IsNullOrEmpty (error)) {
				_childrenInfo = ParseKidsInfo (json);
				task.SetResult (_childrenInfo);
				userIsValid = true;
				SaveSettings ();
			} else {
				task.SetError (error);
			}

		}
	}

	/// <summary>
	/// Returns null for non-JSON, for arrays and for objects without a string "error", so an array
	/// reply counts as success.
	/// </summary>
	private string ParseError (string jsonText)
	{
		var json = MiniJSON.jsonDecode (jsonText);
		if (json == null) {
			return null;
		}

		Hashtable dictionary = json as Hashtable;

		if (dictionary == null) {
			return null;
		}

		return dictionary ["error"] as string;
	}

	#region Parsers GetKids
	/// <summary>
	/// Expects a JSON array of objects; null or non-object elements are logged and skipped, and bad
	/// JSON gives an empty array, never null.
	/// </summary>
	private static ChildInfo[] ParseKidsInfo (string jsonText)
	{
		var json = MiniJSON.jsonDecode (jsonText);
		if (json == null) {
			Debug.LogError (string.Format ("bad json:\n{0}", jsonText));
			return new ChildInfo[] { };
		}

		ArrayList array = json as ArrayList;

		if (array == null) {
			Debug.LogError (string.Format ("expected ArrayList, but get: {0}", json.GetType ()));
			return new ChildInfo[] { };
		}

		List<ChildInfo> kidsInfo = new List<ChildInfo> ();
		for (int i = 0; i < array.Count; i++) {
			var element = array [i];
			if (element == null) {
				Debug.LogError (string.Format ("undecoded {0} element", i));
				continue;
			}

			Hashtable dictionary = element as Hashtable;

			if (dictionary == null) {
				Debug.LogError (string.Format ("expected Hashtable, but get: {0}", element.GetType ()));
				continue;
			}

			var kidInfo = ParseKidInfo (dictionary);
			if (kidInfo != null) {
				kidsInfo.Add (kidInfo);
			}
		}
		return kidsInfo.ToArray ();
	}

	/// <summary>
	/// Missing fields fall back to -1, null, Sex.None or DateTime.MinValue.
	/// </summary>
	private static ChildInfo ParseKidInfo (Hashtable hashtable)
	{
		return new ChildInfo (){ 
			id = ReadInt (hashtable, "id", -1),
			firstName = ReadString (hashtable, "first_name", null),
			lastName = ReadString (hashtable, "last_name", null),
			sex = ReadSex (hashtable, "sex", Sex.None),
			bornDate = ReadDate (hashtable, "born_date", DateTime.MinValue),
			userId = ReadInt (hashtable, "user_id", -1),
			avatarUrl = ReadString (hashtable, "avatar_url", null),
		};
	}

	private static DateTime ReadDate (Hashtable hashtable, string key, DateTime def)
	{
		string value = ReadString (hashtable, key, null);
		DateTime result;
		if (value != null && DateTime.TryParse (value, out result)) {
			return result;
		}
		return def;
	}

	/// <summary>
	/// Accepts only a single m or f in either case; anything else gives the default.
	/// </summary>
	private static Sex ReadSex (Hashtable hashtable, string key, Sex def)
	{
		string value = ReadString (hashtable, key, null);
		if (value != null && value.Length == 1) {
			switch (value.ToLower ()) {
			case "m":
				return Sex.Male;
			case "f":
				return Sex.Female;
			}
		}
		return def;
	}

	/// <summary>
	/// Non-string values such as numbers are turned into text with ToString.
	/// </summary>
	private static string ReadString (Hashtable hashtable, string key, string def)
	{
		object value = hashtable [key];
		if (value != null) {
			if(value is string)
			{
				return (string)value;
			}else{
				return value.ToString();
			}
		}
		return def;
	}

	/// <summary>
	/// Falls back to parsing the value's text, so "42" gives 42 while "4.5" gives the default.
	/// </summary>
	private static int ReadInt (Hashtable hashtable, string key, int def)
	{
		object value = hashtable [key];
		if (value is int) {
			return (int)value;
		}

		string str = ReadString (hashtable, key, null);
		int result;
		if (str != null && int.TryParse (str, out result)) {
			return result;
		}
		return def;
	}
	#endregion




	/// <summary>
	/// Copies the given fields and always adds Basic authorization from ASCII "login:password",
	/// where a null part becomes empty; e.g. login "a" and password "b" encode "a:b" as "YTpi".
	/// </summary>
	private Hashtable GenerateHeader (Dictionary<string, string> headers)
	{
		Hashtable result = new Hashtable ();
		if (headers != null) {
			foreach (var header in headers) {
				result.Add (header.Key, header.Value);
			}
		}

		string authorization = Convert.ToBase64String (Encoding.ASCII.GetBytes (login + ":" + password));
		result.Add ("Authorization", "Basic " + authorization);
		return result;
	}
}
