using UnityEngine;

/// <summary>
/// The wizard's fireball. Fire is called every frame the fire button is held; it shoots only when
/// the last attack animation has ended and the character has the mana for the shot.
/// </summary>
public class BaseWeapon : MonoBehaviour
{
    public float ManaCost = 10f;
    // Where the shot appears, from the centre of the character's sprite, x towards the facing side.
    public Vector2 SpawnOffset = new Vector2(1f, 0f);
    // A shot fired while the level-up animation plays starts no attack animation, so no end event
    // comes; after this many seconds the weapon may fire again anyway.
    public float AttackTimeout = 2f;

    private Character character;
    private CharacterAnimation _animation;
    private RaycastCharacterController2D controller;
    private GameObjectsPool fireballPool;

    private bool attacking;
    private float attackStartTime;

    void Awake()
    {
        character = GetComponent<Character>();
        controller = GetComponent<RaycastCharacterController2D>();
        _animation = transform.FindChild("Sprite").GetComponent<CharacterAnimation>();
        // The wizard's own pool of Fireball_2 shots, apart from the enemies' "FireballPool".
        fireballPool = GameObject.Find("PlayerFireballPool").GetComponent<GameObjectsPool>();
    }

    void OnEnable()
    {
        _animation.OnShootAnimationDone += OnShootAnimationDone;
    }

    void OnDisable()
    {
        _animation.OnShootAnimationDone -= OnShootAnimationDone;
    }

    void OnShootAnimationDone()
    {
        attacking = false;
    }

    public void Fire()
    {
        // No shot while dead or while the game is paused (the keyboard still reaches Fire then).
        if (character.isDead || Time.timeScale == 0)
        {
            return;
        }

        if (attacking && Time.time - attackStartTime < AttackTimeout)
        {
            return;
        }

        // DecreaseMana divides the cost by ManaConsupationDivider when it is set, so the check
        // does the same.
        float cost = ManaCost;
        float divider = character.GetState(CharacterAttribute.ManaConsupationDivider);
        if (divider != 0)
        {
            cost /= divider;
        }

        if (character.Mana < cost)
        {
            return;
        }

        character.DecreaseMana(ManaCost);
        attacking = true;
        attackStartTime = Time.time;
        _animation.StartAttack();

        // CriticalChance is a percent; a critical hit multiplies the damage by CriticalPower.
        float damage = character.GetState(CharacterAttribute.Attack);
        if (Random.Range(0, 100) < character.GetState(CharacterAttribute.CriticalChance))
        {
            damage *= character.GetState(CharacterAttribute.CriticalPower);
        }

        // The shot goes to the side the sprite faces (CharacterAnimation flips it by
        // CurrentDirection).
        float direction = controller.CurrentDirection < 0 ? -1f : 1f;
        Vector3 center = character.center;
        Fireball_2 fireball = fireballPool.GetObject(center.x + SpawnOffset.x * direction, center.y + SpawnOffset.y).GetComponent<Fireball_2>();
        fireball.isEnemy = false;
        fireball.damage = damage;
        fireball.SetDirection(direction, 0f);

        SoundManager.Instance.Fire();
    }
}
