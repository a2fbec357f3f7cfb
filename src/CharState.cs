/// <summary>
/// Values of the character Animator's int "State" parameter, set by CharacterAnimation.
/// </summary>
public enum CharState
{
    IDLE,
    WALK,
    JUMP,
    FALL,
    ATTACK,
    STUNNED,
    DEAD,
    LVLUP,
    BURNED
}
