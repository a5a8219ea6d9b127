// Stand-ins for NGUI's inventory example classes (items, databases, equipment, storage and item
// slots), written from what the example scripts call.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Head, Hands, Feet, Trinket }

	public int id;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public GameObject attachment;
}

public class InvGameItem
{
	public enum Quality { Broken, Damaged, Worn, Common, Sturdy, Fine, Superior, Rare, Enchanted, Epic, Legendary, Mythic }

	public Quality quality = Quality.Common;
	public int itemLevel = 1;
	readonly InvBaseItem mBaseItem;

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		mBaseItem = baseItem;
	}

	public InvBaseItem baseItem { get { return mBaseItem; } }
}

public class InvDatabase : MonoBehaviour
{
	public static readonly List<InvDatabase> list = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable()
	{
		list.RemoveAll(database => !database);
		list.Add(this);
	}
	void OnDisable() { list.Remove(this); }

	public static InvBaseItem FindByID(int id)
	{
		foreach (var database in list)
			foreach (var item in database.items)
				if (item.id == id) return item;
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	readonly Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	public InvGameItem Equip(InvGameItem item)
	{
		return item != null && item.baseItem != null ? Replace(item.baseItem.slot, item) : item;
	}

	/// <summary>Puts the item into the slot and returns the one it held; an item of another slot is handed back.</summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (item != null && (item.baseItem == null || item.baseItem.slot != slot)) return item;
		InvGameItem previous = GetItem(slot);
		mItems[slot] = item;
		foreach (var point in GetComponentsInChildren<InvAttachmentPoint>())
			if (point.slot == slot) point.Attach(item != null ? item.baseItem.attachment : null);
		return previous;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		InvGameItem item;
		return mItems.TryGetValue(slot, out item) ? item : null;
	}
}

public class UIItemStorage : MonoBehaviour
{
	readonly Dictionary<int, InvGameItem> mItems = new Dictionary<int, InvGameItem>();

	public InvGameItem GetItem(int slot)
	{
		InvGameItem item;
		return mItems.TryGetValue(slot, out item) ? item : null;
	}

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		InvGameItem previous = GetItem(slot);
		mItems[slot] = item;
		return previous;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	/// <summary>The item the cursor holds between two clicks.</summary>
	static InvGameItem mDraggedItem;

	public UISprite icon;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	/// <summary>Each frame the icon shows the observed item, or nothing when the slot is empty.</summary>
	void Update()
	{
		InvGameItem item = observedItem;
		icon.spriteName = item != null ? item.baseItem.name : null;
	}

	void OnClick()
	{
		mDraggedItem = Replace(mDraggedItem);
	}
}

public static class NGUITools
{
	/// <summary>Both ends included.</summary>
	public static int RandomRange(int min, int max)
	{
		return min >= max ? min : Random.Range(min, max + 1);
	}
}
