/*
 * Drives a small enemy through the shared EnemyAI state callbacks, adding a ranged acid attack and
 * a periodic stun. Melee bites in the attack state deal damage at most once per cooldownTime; a
 * bite landing after the stun pause has run out also stuns and pushes the player, and blocks every
 * callback until the stun animation calls EndStunAttack. When its chase is stuck, the bug spits
 * acid from a pool instead, provided nothing on the floor layer blocks the line to the player.
 */
using System;

using UnityEngine;

public class Bug : EnemyAI
{
    [Header("Sounds")]
    public AudioClip AttackSound;
    public AudioClip DeathSound;

    public float PauseBetweenStun = 8.0f;
    public float StunDuration = 3.0f;
    public float PushForce = 0.8f;

    private bool _attackAnimation;

    protected override void OnAwake()
    {
        base.OnAwake();
        AIInit();
        _animator.SetInteger("State", 0);
        _audioSource = GetComponent<AudioSource>();
        acidPool = GameObject.Find("AcidPool").GetComponent<GameObjectsPool>();
    }

    private float timeBeforeStun;
    /// <summary>
    /// While set, every state callback returns early so the stun animation is not overridden.
    /// </summary>
    private bool stunAttack;
    private float coldown = 0;
    private AudioSource _audioSource;
    private GameObjectsPool acidPool;

    private void Update()
    {
        if (coldown > 0)
            coldown -= Time.unscaledDeltaTime;
        
        if (timeBeforeStun > 0)
            timeBeforeStun -= Time.deltaTime;
        
        UpdateAIState();
    }

    #region State events
    protected override void OnIdle()
    {
        if (stunAttack)
            return;

        if (_audioSource.isPlaying)
            _audioSource.Stop();

        if (!_attackAnimation) {
            _animator.SetInteger("State", 0);
            _animator.speed = 1;
        }
    }

    protected override void OnPatrol()
    {
        if (stunAttack)
            return;

        if (!_audioSource.isPlaying)
            _audioSource.Play();

        if (!_attackAnimation) {
            _animator.SetInteger("State", 1);
            _animator.speed = 1;
        }
        PatrolStep();
    }

    protected override void OnAttack()
    {
        if (stunAttack)
            return;

        if (_audioSource.isPlaying)
            _audioSource.Stop();

        if (coldown <= 0) {
            if (!_character.IsInvul() && !_character.isDead)
            {
                // In ChaseStuck this method is reached from OnFollow, and the bug spits acid
                // instead of biting.
                if (aiState == State.ChaseStuck) {
                    Vector2 center = new Vector2(transform.position.x + direction, _renderer.bounds.center.y);
                    // The line starts one unit ahead of the pivot; if floor geometry blocks it,
                    // nothing fires and the cooldown stays clear for a retry.
                    if (!Physics2D.Linecast(center, _character.center, FloorLayer)) {
                        _audioSource.PlayOneShot(AttackSound);
                        _animator.speed = 1;

                        float damage = UnityEngine.Random.Range(damageMin, damageMax);
                        Vector2 dir = _character.center - _renderer.bounds.center;
                        dir.Normalize();

                        // Acid spawns 1.02 units ahead of the pivot and 0.35 below the sprite's
                        // center, aimed at the player's center.
                        Fireball_2 fireball = acidPool.GetObject(transform.position.x + direction * 1.02f, _renderer.bounds.center.y - 0.35f).GetComponent<Fireball_2>();
                        fireball.isEnemy = true;
                        fireball.damage = damage;
                        fireball.SetDirection(dir);

                        coldown = cooldownTime;
                    }
                }
                else {
                    _audioSource.PlayOneShot(AttackSound);
                    _animator.SetInteger("State", 2);
                    _animator.speed = 1;

                    _character.TakeDamage(UnityEngine.Random.Range(damageMin, damageMax), true, true, false);
                    coldown = cooldownTime;
                    // timeBeforeStun starts at zero, so the first bite also stuns; EndStunAttack
                    // restarts the pause.
                    if (timeBeforeStun <= 0) {
                        stunAttack = true;
                        _animator.SetInteger("State", 4);
                        _character.Stun(StunDuration);
                        _character.AddImpulse(direction, PushForce);
                    }
                }
            }
        }
    }
    
    protected override void OnFollow()
    {
        if (stunAttack)
            return;

        if (aiState == State.Chase) {
            if (!_audioSource.isPlaying)
                _audioSource.Play();

            _animator.SetInteger("State", 1);
            _animator.speed = 2;
        }
        else {
            if (_audioSource.isPlaying)
                _audioSource.Stop();

            _animator.SetInteger("State", 0);
            _animator.speed = 1;
            // A stuck follow tries the ranged attack every frame; the cooldown limits how often it
            // fires.
            OnAttack();
        }
        ChasePlayerStep();
    }

    protected override void OnDie()
    {
        if (_audioSource.isPlaying)
            _audioSource.Stop();

        _audioSource.PlayOneShot(DeathSound);
        _animator.SetInteger("State", 3);
        _animator.speed = 1;
    }
    #endregion

    #region Animation events
    private void EndStunAttack()
    {
        // Closes the stun attack; the pause before the next stun only starts counting from here.
        timeBeforeStun = PauseBetweenStun;
        stunAttack = false;
    }

    private void EndAttackAnimation()
    {
        if (aiState != Enemy.State.Attack)
            _attackAnimation = false;
    }
    #endregion
}
