/*
 * Turns drag input into up, down, left and right swipe messages, sent to target by method name.
 * Each drag is summed in app coordinates until an axis passes dragTreshold.
 */
using UnityEngine;
using Assets.ZenraNo;
using Assets.ZenraNo.UI;

[ExecuteInEditMode()]
public class Swipe :MonoBehaviour
{

	public FlexibleCamera flexibleCamera;
	public GameObject target;
    /// <summary>
    /// Drag threshold in screen scale units
    /// </summary>
	public float dragTreshold = 50f;
	Vector2 dragDelta;

	public string OnDragUp;
	public string OnDragDown;
	public string OnDragLeft;
	public string OnDragRight;

    bool captured;

	void Awake()
	{
		this.FindAndSetInNotNull(ref flexibleCamera);
	}
	
    public void OnPress(bool pressed)
    {
        // A press or a release clears the sum, so each gesture starts from zero.
        dragDelta = Vector2.zero;
        captured = pressed;
    }

	void OnDisable()
	{
		captured = false;
	}

	public void OnDrag(Vector2 delta)
	{
        if (!captured) return;

		dragDelta += flexibleCamera.ToAppCoord(delta);
		if (Mathf.Abs(dragDelta.x) > dragTreshold)
		{
			if (dragDelta.x < 0)
				Drag(OnDragLeft);
			else
				Drag(OnDragRight);
			// Only the axis that tripped is reset: with threshold 50, two x deltas of 30 fire one
			// right swipe while y keeps building.
			dragDelta.x = 0;
		}
		if (Mathf.Abs(dragDelta.y) > dragTreshold)
		{
			if (dragDelta.y < 0)
				Drag(OnDragDown);
			else
				Drag(OnDragUp);
			dragDelta.y = 0;
		}
	}


	void Drag(string methodName)
	{
		// With no target or an empty method name, the swipe does nothing.
		if (target && !string.IsNullOrEmpty(methodName))
			target.SendMessage(methodName);
	}

}
