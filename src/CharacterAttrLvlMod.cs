/*
 * A CharacterBaseAttributes whose constructor overwrites nine attributes after the base defaults
 * have run. ManaConsupationDivider keeps its base value.
 */
using UnityEngine;

public class CharacterAttrLvlMod : CharacterBaseAttributes {

	public CharacterAttrLvlMod()
	{
		this[CharacterAttribute.MaxHealth] = 0.2f;
		this[CharacterAttribute.MaxMana] =  0.2f;
		this[CharacterAttribute.ManaRegen] = 0.0f;
		this[CharacterAttribute.Speed] = 0f;
		this[CharacterAttribute.Attack] =  0.1f;
		this[CharacterAttribute.AttackSpeed] = 0f;
		this[CharacterAttribute.Defence] = 0.1f;
		this[CharacterAttribute.CriticalChance] = 0f;
		this[CharacterAttribute.CriticalPower] = 0f;
	}
}
