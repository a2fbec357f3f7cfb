/*
 * Door variant whose key check reads the inventory's HasLevelKey flag and whose key removal clears
 * it.
 */
using UnityEngine;

public class LevelExit : Door {
	protected override bool CheckKey() {
		return characterInventory.HasLevelKey;
	}
	
	protected override void RemoveKey() {
		characterInventory.HasLevelKey = false;
	}
}
