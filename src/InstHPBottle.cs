/*
 * On pickup, restores Amount through AddHealthPercent, but only while health is below MaxHealth;
 * otherwise the bottle stays in place.
 */
using UnityEngine;

public class InstHPBottle : PickableItem {
	public float Amount = 20;

	protected override bool OnPickup() {
		if(character.Health < character.GetState(CharacterAttribute.MaxHealth)) {
			character.AddHealthPercent(Amount);
			return true;
		}
		return false;
	}
}
