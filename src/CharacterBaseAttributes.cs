/*
 * Default values for all ten attribute slots, written through the clamping indexer at
 * construction. CharacterAttrLvlMod builds on these and replaces most of them.
 */
using UnityEngine;

public class CharacterBaseAttributes : CharacterAttributes {

    public CharacterBaseAttributes()
    {
        this[CharacterAttribute.MaxHealth] =  100;
        this[CharacterAttribute.MaxMana] =  100;
        this[CharacterAttribute.ManaRegen] = 0.025f;
        this[CharacterAttribute.Speed] = 7;
        this[CharacterAttribute.Attack] =  10;
        this[CharacterAttribute.AttackSpeed] =  1;
        this[CharacterAttribute.Defence] =  5;
        this[CharacterAttribute.CriticalChance] = 10;
        this[CharacterAttribute.CriticalPower] = 2;
        this[CharacterAttribute.ManaConsupationDivider] = 0;
    }
}
