using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple example script showing how to equip a random item from the items list.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	/// <summary>
	/// Inventory component that will receive the equipped item.
	/// </summary>

	public InvEquipment equipment;

	/// <summary>
	/// Equip a random item when clicked.
	/// </summary>

	void OnClick ()
	{
		if (equipment == null) return;
		// Items come only from the first database, and an empty list equips nothing.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int count = 12;

		// Create the item
		int baseItemIndex = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[baseItemIndex];
		InvGameItem item = new InvGameItem(baseItemIndex, baseItem);
		// Integer Random.Range excludes 12, so quality falls between 0 and 11.
		item.quality = (InvGameItem.Quality)Random.Range(0, count);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		equipment.Equip(item);
	}
}
