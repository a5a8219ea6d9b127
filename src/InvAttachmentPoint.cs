using UnityEngine;

/// <summary>
/// Place this script on any gameObject to turn it into an attachment point.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	// Parameters here must match the Attachment class and InvEquipment script
	public InvBaseItem.Slot slot;

	// Private variables
	GameObject mPrefab;	// Prefab used to instantiate the child
	GameObject mChild;	// Instantiated child object

	/// <summary>
	/// Instantiate the specified object's copy and attach it to this point.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Attaching the same prefab again returns the existing child without creating a new one.
		// Passing null only removes the current child.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null) Destroy(mChild);
			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform ct = mChild.transform;
				ct.parent = t;
				// Reset after parenting so the child sits exactly on the point with unit scale,
				// whatever transform the prefab had.
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}

		return mChild;
	}
}
