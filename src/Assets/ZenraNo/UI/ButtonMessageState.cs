/*
 * Calls the named method on the target object with each press state it receives.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI {
public class ButtonMessageState : MonoBehaviour {
	public GameObject target;
	public string methodName;
	
	public void OnPress(bool pressed) {
		if (target!=null) target.SendMessage(methodName, pressed);
	}
}

}
