/*
 * On pickup, restores Amount through AddManaPercent, but only while mana is below MaxMana;
 * otherwise the bottle stays in place.
 */
using UnityEngine;

public class InstMPBottle : PickableItem {
	public float Amount = 20;
	
	protected override bool OnPickup() {
		if(character.Mana < character.GetState(CharacterAttribute.MaxMana)) {
			character.AddManaPercent(Amount);
			return true;
		}
		return false;
	}
	
}
