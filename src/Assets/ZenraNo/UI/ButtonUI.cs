/*
 * Shows either the normal or the pressed object to match the button's press state.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI {
public class ButtonUI : MonoBehaviour {
	public GameObject normal;
	public GameObject pressed;
	public bool dragDenied;
	
	/// <summary>
	/// Every enable starts in the unpressed look.
	/// </summary>
	void OnEnable() {
		OnPress(false);
	}
	
	public void OnPress(bool press) {
		if (normal) normal.SetActive(!press);
		if (pressed) pressed.SetActive(press);
	}
	
	public void OnDrag(Vector2 delta) {
		if (dragDenied) OnPress(false);
	}
}

}
