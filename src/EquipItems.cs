using UnityEngine;

/// <summary>
/// Equips a list of items by their ID.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// Array of item IDs that will be equipped.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Equips every listed ID once at startup and then removes this component. IDs that can't be
	/// resolved are skipped with a warning.
	/// </summary>
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();

			if (eq == null)
			{
				eq = gameObject.AddComponent<InvEquipment>();
			}

			int count = 12;

			// Equip all the specified items
			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int	id = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(id);

				if (baseItem != null)
				{
					InvGameItem newItem = new InvGameItem(id, baseItem);
					// Integer Random.Range excludes its upper bound, so quality falls between 0
					// and 11.
					newItem.quality = (InvGameItem.Quality)Random.Range(0, count);
					newItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					eq.Equip(newItem);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}

		// We don't need this component anymore
		Destroy(this);
	}
}
