/*
 * Scales the transform uniformly so a baseWidth by baseHeight design covers the camera area,
 * recomputing only when the screen size changes.
 */
namespace Assets.ZenraNo.UI
{
	using UnityEngine;

	public class StretchByCamera : MonoBehaviour
	{
		public FlexibleCamera flexibleCamera;
		public int baseWidth;
		public int baseHeight;

		private int lastWidth;
		private int lastHeight;

		void Start()
		{
			FixedUpdate();
		}

		void FixedUpdate()
		{
			if (lastWidth != Screen.width || lastHeight != Screen.height)
			{
				lastWidth = Screen.width;
				lastHeight = Screen.height;
				UpdateSize();
			}
		}

		void UpdateSize()
		{
			float scale;
			float cameraAspectRatio = (float)flexibleCamera.width / flexibleCamera.height;
			float baseAspectRatio = (float)baseWidth / baseHeight;
			// A wider camera fits by width, otherwise by height: base 1024x768 with camera
			// 2048x768 gives 2048/1024 = 2.
			if (cameraAspectRatio > baseAspectRatio) //camera are more wide than base
			{
				scale = (float)flexibleCamera.width / baseWidth;
			}
			else
			{
				scale = (float)flexibleCamera.height / baseHeight;
			}
			transform.localScale = new Vector3(scale, scale, scale);
		}
	}


}
