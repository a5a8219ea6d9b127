using System;
using UnityEngine;

namespace Assets.ZenraNo.UI {
/// <summary>
/// The view size in app units: a fixed app height is shown at any screen size, and the width
/// follows the screen's aspect.
/// </summary>
public class FlexibleCamera : MonoBehaviour {
	public int appHeight = 768;
	public int width;
	public int height;

	public event Action OnChangeSize;

	int lastScreenWidth;
	int lastScreenHeight;

	void Awake() {
		UpdateSize();
	}

	/// <summary>
	/// Announces the size again once every Awake has run, for listeners that woke after the camera.
	/// </summary>
	void Start() {
		UpdateSize();
	}

	void Update() {
		if (lastScreenWidth != Screen.width || lastScreenHeight != Screen.height)
			UpdateSize();
	}

	/// <summary>
	/// Turns a delta in screen pixels into app units.
	/// </summary>
	public Vector2 ToAppCoord(Vector2 screenDelta) {
		return screenDelta * ((float)height / Screen.height);
	}

	void UpdateSize() {
		lastScreenWidth = Screen.width;
		lastScreenHeight = Screen.height;
		height = appHeight;
		width = Mathf.RoundToInt((float)appHeight * Screen.width / Screen.height);

		var cam = GetComponent<Camera>();
		if (cam)
			cam.orthographicSize = height / 2f;

		if (OnChangeSize != null)
			OnChangeSize();
	}
}

}
