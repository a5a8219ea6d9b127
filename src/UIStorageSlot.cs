using UnityEngine;

/// <summary>
/// Basic storage slot. Unequip by dragging it outside the panel area.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot = 0;

	// Returns the item this slot is observing
	protected override InvGameItem observedItem
	{
		get
		{
			// The slot reads as empty until storage is assigned.
			return (storage != null) ? storage.GetItem(slot) : null;
		}
	}

	// Convenience function that returns the storage item and sets a new one
	protected override InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
