/*
 * Pickup plays the key sound, sets HasLevelKey and always succeeds.
 */
using UnityEngine;

public class LevelKey : PickableItem {
	protected override bool OnPickup() {
		SoundManager.Instance.PickupLevelKey();
		characterInventory.HasLevelKey = true;
		return true;
	}
}
