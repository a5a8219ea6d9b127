using UnityEngine;

/// <summary>
/// Basic equipment slot. Unequip by dragging it outside the panel area.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	// Returns the item this slot is observing
	protected override InvGameItem observedItem
	{
		get
		{
			// The slot reads as empty until equipment is assigned.
			return (equipment != null) ? equipment.GetItem(slot) : null;
		}
	}

	// Convenience function that returns the equipped item and sets a new one
	protected override InvGameItem Replace (InvGameItem item) { return (equipment != null) ? equipment.Replace(slot, item) : item; }
}
