/*
 * A pickup that plays the phoenix sound and adds one PHOENIX item to the inventory.
 */
using UnityEngine;

public class Fenix : PickableItem
{
	protected override bool OnPickup()
	{
		SoundManager.Instance.PickupPhoenix();
		characterInventory.AddItem(Inventory.E_ITEM.PHOENIX, 1);
		return true;
	}
}
