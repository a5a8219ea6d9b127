using UnityEngine;

/// <summary>
/// This script can be used to restrict a camera to the specified rectangle, provided within normalized coordinates.
/// For example it can be used to force a camera to only draw within the top-right quadrant of the screen, leaving
/// the rest for some other camera that's drawing in another area.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 v0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 v1 = sourceCamera.WorldToScreenPoint(bottomRight.position);
			
			// Screen y grows upward, so the lower-right point gives the rect origin. With a
			// 1000x800 screen, v0 (100,700) and v1 (500,300) give rect (0.1, 0.375, 0.4, 0.5).
			Rect rect = new Rect(v0.x / Screen.width, v1.y / Screen.height, (v1.x - v0.x) / Screen.width, (v0.y - v1.y) / Screen.height);
			// The orthographic size follows the rect height, so with fullSize 1 a half-height
			// viewport gets size 0.5.
			float size = fullSize * rect.height;

			// Values are written only when they change, not every frame.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
