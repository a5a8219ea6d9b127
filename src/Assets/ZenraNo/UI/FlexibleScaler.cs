/*
 * Fits a desired width and height inside the main camera's visible world area, recomputing on each
 * size change and whenever the orthographic size differs from the cached value.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI {
public class FlexibleScaler : MonoBehaviour {
	public Camera mainCamera;
	public FlexibleCamera desiredCamera;
	float _orthographicSize;

	public void OnEnable() {
		desiredCamera.OnChangeSize += Handle;
		Handle();
	}
	
	public void OnDisable() {
		desiredCamera.OnChangeSize -= Handle;
	}
	
	void Handle() {
		// This is cached before the zero check, so a skipped pass is not retried until the
		// orthographic size changes.
		_orthographicSize = mainCamera.orthographicSize;
		
		var desiredWidth = desiredCamera.width;
		var desiredHeight = desiredCamera.height;
	
		if (desiredWidth == 0 || desiredHeight == 0) return;
	
		// 가장 최소한의 크기까지 줄어든다
		// 월드 사이즈는 창의 세로 기준 너비와 2배의 orthograph size 로 구할 수 있음
		var worldHeight = _orthographicSize * 2;
		var worldWidth = Screen.width * (worldHeight / Screen.height);
		var scaleX = worldWidth / desiredWidth;
		var scaleY = worldHeight / desiredHeight;
		// For example, size 5 on a 1600x900 screen gives a 17.78x10 world; against 1024x768, the
		// height ratio of 0.013 wins.
		var scale = Mathf.Min(scaleX, scaleY);
		
		transform.localScale = Vector3.one * scale;
	}
	
	void FixedUpdate() {
		var ortho = mainCamera.orthographicSize;
		if (ortho != _orthographicSize)
			Handle();
	}
}

}
