/// <summary>
/// Names of the character attributes; each value is its index in the CharacterAttributes table.
/// </summary>
public enum CharacterAttribute
{
    MaxHealth,
    MaxMana,
    ManaRegen,
    Speed,
    Attack,
    AttackSpeed,
    Defence,
    CriticalChance,
    CriticalPower,
    ManaConsupationDivider
}
