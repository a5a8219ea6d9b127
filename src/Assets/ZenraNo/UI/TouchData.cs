/*
 * Abstract read-only view of one touch: its id, position and captured object.
 */
namespace Assets.ZenraNo.UI
{
	using UnityEngine;

	public abstract class TouchData
	{
		public abstract int id { get; }
		public abstract Vector2 position { get; }
		public abstract GameObject capturedObject { get; }
	}
}
