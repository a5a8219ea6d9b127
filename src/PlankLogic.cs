/*
 * One child entry in the list that PlankManager manages. SetChild fills in the name, age,
 * sex-coloured label and circle sprite, then requests the avatar through the manager, whose
 * callback sets the texture. Clicks are reported back to the manager with this plank and its
 * child, and SetSelected swaps the background sprite.
 */
using UnityEngine;
using Assets.Common.IKP.Scripts;
using System;

public class PlankLogic : MonoBehaviour {
	public PlankManager plankManager;

	private ChildInfo child;

	public UILabel lblAge;
	public UILabel lblName;
	public UISprite spriteCircle;
	public UITexture texAvatar;
	public UISprite spriteBack;
	public string circleMale;
	public string circleFemale;
	public string circleUndef;
	public Color colorMale;
	public Color colorFemale;
	public Color colorUndef;
	public string selectedSprite;
	public string unselectedSprite;

	public ChildInfo Child
	{
		get
		{
			return child;
		}
	}

	void OnClick() 
	{
		plankManager.ClickOnPlank(this, child);
	}

	public void SetChild(ChildInfo child)
	{
		this.child = child;
		lblName.text = string.Format("{0} {1}", child.firstName, child.lastName);
		lblName.color = GetNameColor (child.sex);

		string age;
		// DateTime.MinValue marks an unknown birth date and leaves the age blank.
		if (child.bornDate == DateTime.MinValue) {
			age = string.Empty;
		}
		else {
			var timeSpan = DateTime.Now - child.bornDate;
			var t0 = new DateTime (1, 1, 1);

			// Adding the elapsed span to the start of year 1 and subtracting 1 from the resulting
			// year gives whole years lived; for example, a span of 400 days lands in year 2,
			// giving age 1.
			var ageYears = (t0 + timeSpan).Year - 1;

			age = ageYears.ToString ();
		}

		lblAge.text = age;
		spriteCircle.spriteName = GetSexSpriteName (child.sex);
		spriteCircle.MakePixelPerfect ();
		
		SetAvatar (child.avatarUrl);
	}
	
	private Color GetNameColor(Sex sex)
	{
		// Any sex other than Male or Female uses the undefined colour; GetSexSpriteName follows
		// the same rule for the circle sprite.
		switch (sex)
		{
		case Sex.Male:
			return colorMale;
		case Sex.Female:
			return colorFemale;
		default:
			return colorUndef;
		}
	}

	private string GetSexSpriteName(Sex sex)
	{
		switch (sex)
		{
			case Sex.Male:
			return circleMale;
			case Sex.Female:
				return circleFemale;
			default:
				return circleUndef;
		}
	}

	public void SetSelected(bool selected)
	{
		spriteBack.spriteName = selected ? selectedSprite : unselectedSprite;
		spriteBack.MakePixelPerfect();
	}

	private void SetAvatar(string url)
	{
		plankManager.GetAvatar(url, ApplyAvatar);
	}
	
	private void ApplyAvatar(Texture2D tex)
	{
		// A null or destroyed texture is ignored, so the current avatar stays in place.
		if(tex)
		{
			texAvatar.mainTexture = tex;
		}
	}
}
