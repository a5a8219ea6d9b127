/*
 * Applies a localization unit to an OurAppPlanet panel. It swaps four sprites, copies the three
 * store IDs, and fills the alert and label strings parsed from the unit's key-value text asset.
 * When ourAppPlanet is unassigned, Awake finds one and resolves the sprite renderers by fixed
 * child paths under its transform. When it is assigned, the renderers must already be set.
 */
using Assets.ZenraNo;
using UnityEngine;

public class OurAppsLocalization : LocalizationBase<OurAppsLocalizationUnit>
{
    public OurAppPlanet ourAppPlanet;

	public SpriteRenderer mainText;
	public SpriteRenderer labelFree;
	public SpriteRenderer btnInstallPress;
	public SpriteRenderer btnInstallUnpress;

	private void Awake()
	{
		if(!ourAppPlanet)
		{
			this.FindAndSetInNotNull(ref ourAppPlanet);
			if(ourAppPlanet)
			{
				Transform content = ourAppPlanet.transform;
				mainText = content.FindChild("Content/Panel/Content/text").GetComponent<SpriteRenderer>();
				labelFree = content.FindChild("Content/Panel/Content/Label Free/btn_free").GetComponent<SpriteRenderer>();
				btnInstallPress = content.FindChild("Content/Panel/Content/Button Install/btn_install_pressed").GetComponent<SpriteRenderer>();
				btnInstallUnpress = content.FindChild("Content/Panel/Content/Button Install/btn_install").GetComponent<SpriteRenderer>();
			}
		}
	}

	/// <summary>
	/// Reads the keys message, title, ok, cancel, to_parents and press_me. The label strings are
	/// only stored here; OurAppPlanet copies them to its text meshes in its own Awake.
	/// </summary>
	public override void Execute(OurAppsLocalizationUnit unit)
	{
		mainText.sprite = unit.mainText;
		labelFree.sprite = unit.labelFree;
		btnInstallPress.sprite = unit.btnInstallPressed;
		btnInstallUnpress.sprite = unit.btnInstallUnpressed;
		ourAppPlanet.androidBundleID = unit.androidBundleId;
		ourAppPlanet.iosBundleID = unit.iosBundleId;
        ourAppPlanet.samsungBundleID = unit.samsungBundleId;

		KeyValueReader reader = new KeyValueReader();
		reader.Parse(unit.langText.text);

		ourAppPlanet.alertMessage = NL(reader["message"]);
		ourAppPlanet.alertTitle = NL(reader["title"]);
		ourAppPlanet.alertOk = NL(reader["ok"]);
		ourAppPlanet.alertCancel = NL(reader["cancel"]);

		ourAppPlanet.strToParents = NL(reader["to_parents"]);
		ourAppPlanet.strPressMe = NL(reader["press_me"]);
	}

	/// <summary>
	/// Turns the two-character sequence backslash-n from the text asset into a real newline.
	/// </summary>
	private string NL(string str)
	{
		return str.Replace("\\n", "\n");
	}
}

public class OurAppsLocalizationUnit : MonoBehaviour
{
	public TextAsset langText;
	public Sprite mainText;
	public Sprite labelFree;
	public Sprite btnInstallPressed;
	public Sprite btnInstallUnpressed;
	public string androidBundleId;
	public string iosBundleId;
    public string samsungBundleId;
}
