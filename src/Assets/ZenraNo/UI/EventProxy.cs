/*
 * Passes press, tap, drag and flexible-drag messages on to a target object, each kind only when
 * its flag is set; with no target, nothing is sent.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI {
public class EventProxy : MonoBehaviour {
	public GameObject target;

	public bool press;
	public bool tap;
	public bool drag;
	public bool flexibleDrag;

	public void OnPress(bool pressed) {
		if (press) Send("OnPress", pressed);
	}
	
	public void OnTap() {
		if (tap) Send("OnTap");
	}
	
	public void OnDrag(Vector2 delta) {
		if (drag) Send("OnDrag", delta);
	}
	
	public void OnFlexibleDrag(Vector2 delta) {
		if (flexibleDrag) Send("OnFlexibleDrag", delta);
	}
	
	void Send(string methodName, object value) {
		if (target)
			target.SendMessage(methodName, value);
	}
	
	/// <summary>
	/// Tap carries no argument, so it uses this overload.
	/// </summary>
	void Send(string methodName) {
		if (target)
			target.SendMessage(methodName);
	}
}

}
