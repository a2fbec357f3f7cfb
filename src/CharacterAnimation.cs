/*
 * Picks an animator state each frame from the controller's grounding and velocity and from the
 * character's stun and death flags. It writes that state to the Animator's "State" integer and
 * flips the x scale to face the controller's direction. Attack and level-up are held states:
 * StartAttack and LvlUp set their flags, and OnEndAttack and OnEndLvlUp clear them. While a flag
 * is set, state selection is skipped unless the character is dead. BURNED, once OnBurn sets it,
 * stops selection entirely. Only a change into WALK starts the looping walk clip.
 */
using UnityEngine;

public class CharacterAnimation : MonoBehaviour
{
    public delegate void VoidEventType();

    public RaycastCharacterController2D controller;
    public Character character;
    public Animator animator;
    protected int currentDirection;
    private AudioSource audioSource;
    private CharState currentState;

    public event VoidEventType OnShootAnimationDone = delegate {};
    private bool lvlUpAnimation;
    private bool shootAnimation;

    void Start()
    {
        animator.feetPivotActive = 1f;
        audioSource = GetComponent<AudioSource>();
    }

    private void ChooseAnimation()
    {
        // && binds tighter than ||, so the attack and level-up holds give way to death, while
        // BURNED always returns here. Only the methods that assign currentState directly can leave
        // BURNED.
        if ((lvlUpAnimation || shootAnimation) && !character.isDead || currentState == CharState.BURNED)
        {
            return;
        }

        CharState newState = CharState.IDLE;
        if (controller.IsGrounded())
        {
            if (controller.Velocity.x != 0)
            {
                newState = CharState.WALK;
            }
        }
        else
        {
            // The ±0.22 band keeps small vertical speeds from flickering between jump and fall. An
            // airborne body inside the band stays IDLE.
            if (controller.Velocity.y > 0.22f)
            {
                newState = CharState.JUMP;
            }
            if (controller.Velocity.y < -0.22f)
            {
                newState = CharState.FALL;
            }
        }
      
        if (shootAnimation)
        {
            newState = CharState.ATTACK;
        }

        // Later checks overwrite earlier ones: stun beats movement, and death beats everything.
        if (character.forceStun || controller.State == CharacterState.STUNNED)
        {
            newState = CharState.STUNNED;
        }

        if (character.isDead)
        {
            newState = CharState.DEAD;
        }

        // Sound changes only on a state transition. Entering WALK restarts the looping walk clip.
        if (newState != currentState)
        {
            switch (newState)
            {
                case CharState.WALK:
                    audioSource.loop = true;
                    audioSource.clip = SoundManager.Instance.walk;
                    audioSource.Play();
                    break;
            }
            currentState = newState;
        }
        else
        {
            // In any steady state other than walking, looping is turned off, so the clip now
            // playing finishes once and stops.
            if (newState != CharState.WALK)
            {
                audioSource.loop = false;
            }
        }
    }

    void Update()
    {
        ChooseAnimation();
        // The enum is cast to int, so CharState's numeric values must match the conditions in the
        // Animator controller.
        animator.SetInteger("State", (int)currentState);

        CheckDirection();
    }

    protected void CheckDirection()
    {
        if (currentState == CharState.DEAD)
        {
            return;
        }

        // A zero direction leaves the scale alone, so the character keeps its last facing.
        currentDirection = controller.CurrentDirection;

        if (controller.CurrentDirection > 0)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        else if (controller.CurrentDirection < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    public void StartAttack()
    {
        // Attacks started during a level-up are ignored.
        if (lvlUpAnimation)
            return;

        shootAnimation = true; 
        currentState = CharState.ATTACK;
        // Multiplies the current speed; OnEndAttack (or a level-up cutting the attack short)
        // resets it to 1.
        animator.speed = animator.speed * character.GetState(CharacterAttribute.AttackSpeed);
    }

    private void OnEndAttack()
    {
        shootAnimation = false;
        OnShootAnimationDone();
        // Undoes the speed multiplier that StartAttack applied.
        animator.speed = 1f;
    }

    public void LvlUp()
    {
        lvlUpAnimation = true;
        // An attack cut short by the level-up ends here, as its end event won't come.
        if (shootAnimation)
            OnEndAttack();
        // Set directly because ChooseAnimation returns early while lvlUpAnimation is true.
        currentState = CharState.LVLUP;
    }

    private void OnEndLvlUp()
    {
        lvlUpAnimation = false;
        currentState = CharState.IDLE;
    }

    public void OnBurn()
    {
        currentState = CharState.BURNED;
    }

    void StopAnimation()
    {
        // Freezes the Animator on its current frame. Nothing here restores the speed except
        // OnEndAttack.
        animator.speed = 0;
    }
}
