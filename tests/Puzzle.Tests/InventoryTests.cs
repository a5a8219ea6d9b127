/*
 * Drives the inventory scene through the host's command runner and checks the scene's own objects
 * after each step. One test follows the startup equipment through a random swap and a move to
 * storage and back. The other checks the skin button's sprites and a viewport camera that follows
 * two corner objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Puzzle.Tests
{
	/// <summary>The inventory examples in the host's inventory scene.</summary>
	public class InventoryTests : HostTest
	{
		[Fact]
		public void ListedItemsAreEquippedAndItemsMoveBetweenSlots()
		{
			Load("inventory");
			Run("wait 0.1");
			var equipment = Get<InvEquipment>("Character");
			var sword = equipment.GetItem(InvBaseItem.Slot.Weapon);
			Assert.Equal(1, sword.baseItem.id);
			Assert.InRange(sword.itemLevel, 1, 10);
			Assert.InRange(equipment.GetItem(InvBaseItem.Slot.Shield).itemLevel, 5, 15);
			Assert.True(Active("Character/RightHand/Sword(Clone)"));
			Assert.True(Active("Character/LeftHand/Shield(Clone)"));
			// After the startup wait, the test expects no EquipItems component left on Character.
			Assert.Null(Find("Character").GetComponent<EquipItems>());

			var slots = new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head };
			var before = slots.Select(equipment.GetItem).ToArray();
			Run("tap RandomItem");
			// Each slot's item is compared with the item held before the tap at the same index of
			// slots, and exactly one of the three must differ.
			Assert.Single(slots, slot => equipment.GetItem(slot) != before[System.Array.IndexOf(slots, slot)]);

			var weapon = equipment.GetItem(InvBaseItem.Slot.Weapon);
			Run("tap WeaponSlot");
			Assert.Null(equipment.GetItem(InvBaseItem.Slot.Weapon));
			Assert.Equal(0, Find("Character/RightHand").transform.childCount);
			Assert.Null(Get<UISprite>("WeaponSlot/Icon").spriteName);
			Run("tap Storage/Slot1");
			Assert.Same(weapon, Get<UIItemStorage>("Storage").GetItem(1));
			Assert.Equal(weapon.baseItem.name, Get<UISprite>("Storage/Slot1/Icon").spriteName);
			// The first tap picks the weapon back up from storage slot 1, and the second puts it
			// into the weapon slot.
			Run("tap Storage/Slot1", "tap WeaponSlot");
			Assert.Same(weapon, equipment.GetItem(InvBaseItem.Slot.Weapon));
			Assert.Equal(1, Find("Character/RightHand").transform.childCount);
		}

		[Fact]
		public void SkinFollowsPressAndHoverAndTheViewportFollowsItsCorners()
		{
			Load("inventory");
			Run("press SkinButton");
			Assert.Equal("button_pressed", Get<UISprite>("SkinButton").spriteName);
			// While pressed, hovering off shows the plain sprite and hovering back restores the
			// pressed one. After release, a hover shows the plain sprite.
			Run("hover SkinButton false");
			Assert.Equal("button", Get<UISprite>("SkinButton").spriteName);
			Run("hover SkinButton true");
			Assert.Equal("button_pressed", Get<UISprite>("SkinButton").spriteName);
			Run("release SkinButton", "hover SkinButton true");
			Assert.Equal("button", Get<UISprite>("SkinButton").spriteName);

			var camera = Get<Camera>("ViewportCamera");
			Assert.Equal(new Rect(0.25f, 0.25f, 0.5f, 0.5f), camera.rect);
			Assert.Equal(0.5f, camera.orthographicSize);
			// After one step, moving BottomRight to (512, -384) drops the viewport's bottom to 0
			// and widens it to 0.75.
			Find("BottomRight").transform.localPosition = new Vector3(512, -384);
			Run("wait 0.1");
			Assert.Equal(new Rect(0.25f, 0, 0.75f, 0.75f), camera.rect);
		}
	}
}
