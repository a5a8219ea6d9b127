/*
 * Rescales a sprite's transform to fit the camera area from flexibleCamera, using the chosen mode,
 * and redoes it only when the screen size changes. Start caches the SpriteRenderer and forces a
 * first pass, since lastWidth and lastHeight start at zero.
 */
namespace Assets.ZenraNo.UI
{
	using UnityEngine;

	[RequireComponent(typeof(SpriteRenderer))]
	public class Stretch : MonoBehaviour
	{
		/// <summary>
		/// None leaves the scale untouched; X and Y scale uniformly to fill one axis.
		/// </summary>
		public enum ByCoord
		{
			None,
			X,
			Y,
			Auto,
			Stretch,
		}

		public ByCoord byCoord;
		public FlexibleCamera flexibleCamera;
		SpriteRenderer spriteRenderer;
		private int lastWidth;
		private int lastHeight;

		void Start()
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
			FixedUpdate();
		}


		void UpdateScale()
		{
			Sprite sprite = spriteRenderer.sprite;
			if (sprite && byCoord != ByCoord.None)
			{
				Vector3 size = sprite.bounds.size;
				float spriteWidth = size.x;
				float spriteHeight = size.y;
				Vector2 scale;
				switch (byCoord)
				{
					case ByCoord.X:
						float scaleX = flexibleCamera.width / spriteWidth;
						scale = new Vector2(scaleX, scaleX);
						break;
					case ByCoord.Y:
						float scaleY = flexibleCamera.height / spriteHeight;
						scale = new Vector2(scaleY, scaleY);
						break;
					case ByCoord.Auto:
						float autoX = flexibleCamera.width / spriteWidth;
						float autoY = flexibleCamera.height / spriteHeight;
						// The larger factor makes the sprite cover both axes: a 20x10 camera over
						// a 10x10 sprite gives max(2, 1) = 2, so it overflows vertically.
						float maxScale = Mathf.Max(autoX, autoY);
						scale = new Vector2(maxScale, maxScale);
						break;
					case ByCoord.Stretch:
						float absX = flexibleCamera.width / spriteWidth;
						float absY = flexibleCamera.height / spriteHeight;
						// Each axis scales on its own, so the sprite's aspect ratio is not kept.
						scale = new Vector2(absX, absY);
						break;
					default:
						scale = Vector2.one;
						break;
				}

				transform.localScale = scale;

			}
		}

		void FixedUpdate()
		{
			if (lastWidth != Screen.width || lastHeight != Screen.height)
			{
				lastWidth = Screen.width;
				lastHeight = Screen.height;
				UpdateScale();
			}
		}

	}


}
