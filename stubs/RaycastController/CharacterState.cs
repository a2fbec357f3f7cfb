// Stand-in for a raycast platformer-controller kit (outside code): the controller's state, written
// from its callers in src/ (Character, CharacterAnimation, CharacterMobileInput, Platform2D). Only
// the members src/ uses.

/// <summary>
/// What the controller is doing: IDLE while it can act, STUNNED while a stun lasts, DEATH once the
/// character has died (set by ForceSetCharacterState).
/// </summary>
public enum CharacterState
{
    IDLE,
    STUNNED,
    DEATH
}
