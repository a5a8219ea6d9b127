/*
 * Scales its object uniformly so a width-by-height design area fits inside the FlexibleCamera's
 * current size, recomputing whenever the camera reports a size change and then raising
 * OnChangeScale. Awake subscribes and applies the first scale, and OnDestroy unsubscribes.
 */
using System;
using Assets.ZenraNo;
using Assets.ZenraNo.UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Common.OurApps.Planet.Scripts
{
	public class DefinedCameraSize : MonoBehaviour
	{
		public FlexibleCamera flexibleCamera;
		public int width = 1024;
		public int height = 768;

		public event Action OnChangeScale;

		private void Awake()
		{
			this.FindAndSetInNotNull(ref flexibleCamera);
			if (flexibleCamera)
			{
				flexibleCamera.OnChangeSize += UpdateSize;
				UpdateSize();
			}
		}

		private void OnDestroy()
		{
			if (flexibleCamera)
			{
				flexibleCamera.OnChangeSize -= UpdateSize;
			}
		}

		public void UpdateSize()
		{
			if (!flexibleCamera)
			{
				return;
			}

			float ws = (float) flexibleCamera.width/width;
			float hs = (float) flexibleCamera.height/height;
			// Taking the smaller ratio keeps the whole design area visible: for a 2048x768 camera
			// the ratios are 2 and 1, so the scale is 1.
			float scale = Mathf.Min(ws, hs);

			transform.localScale = scale*Vector3.one;

			if (OnChangeScale != null)
			{
				OnChangeScale();
			}
		}
	}
}
