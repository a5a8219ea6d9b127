/*
 * Scales this object so a fixed design size fits inside the camera's size, recomputing only when
 * that size changes.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI {
public class DefinedCameraSize : MonoBehaviour {
	public FlexibleCamera flexibleCamera;
	public int width = 1024;
	public int height = 768;
	
	void Awake() {
		this.FindAndSetInNotNull(ref flexibleCamera);
		if (flexibleCamera)
			flexibleCamera.OnChangeSize += UpdateSize;
	}

	void OnDestroy() {
		if (flexibleCamera)
			flexibleCamera.OnChangeSize -= UpdateSize;
	}
	
	void UpdateSize() {
		var scaleX = (float)flexibleCamera.width / width;
		var scaleY = (float)flexibleCamera.height / height;
		// The smaller ratio keeps both axes inside: a 2048x768 camera over 1024x768 gives 2 and 1,
		// so the scale is 1.
		var scale = Mathf.Min(scaleX, scaleY);
		
		gameObject.transform.localScale = scale * Vector3.one;
	}
}

}
