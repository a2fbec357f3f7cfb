/*
 * On pickup, plays a sound and adds one lottery ticket to the character's inventory.
 */
using UnityEngine;

public class Ticket : PickableItem {
    protected override bool OnPickup() {
        SoundManager.Instance.Ticket();
        characterInventory.AddItem(Inventory.E_ITEM.LOTTERY_TICKET, 1);
        return true;
    }
}
