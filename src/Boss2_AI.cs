/*
 * Drives a boss that walks and bites through the shared EnemyAI state callbacks, and every
 * TimeBeforeRoll seconds switches to a roll attack run as a coroutine. While the roll flag is set,
 * Update skips the AI entirely, so the coroutine alone moves the boss until it meets a wall or the
 * player. During the roll the boss drops alternating exploding and poison bugs and takes no
 * damage; after a five-second recovery the countdown restarts and the AI resumes. Death opens the
 * next level's door and loads that level after seven seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Boss2_AI : EnemyAI
{
    private enum RollAttackPhase {
        Start,
        Attack
    }

    [Header("Sounds")]
    public AudioClip WallImpact;
    public AudioClip PlayerImpact;
    public AudioClip WalkSound;
    public AudioClip AttackSound;

    private RollAttackPhase rollAttackPhase;

    private SmoothedProgressBar _healthBar;
    private EarthquakeZone _earthquakeZone;
    private GameObjectsPool _explodingBugs;
    private GameObjectsPool _poisonBugs;
    private AudioSource _audioSource;

    [Header("[ Roll Attack ]")]
    public float TimeBeforeRoll = 8.0f;
    public float RollSpeed = 8.0f;
    public float RollDamage = 45.0f;
    public string ExplodingBugsPool;
    public string PoisonBugsPool;
    public bool SpawnMobs = true;
    public float MobSpawnDist = 1.0f;
    public int MaxMobs = 15;
    /// <summary>
    /// Set for the whole roll, recovery pause included; Update and every state callback stay idle
    /// while it is true.
    /// </summary>
    private bool rollAttack = false;
    private float timeBeforeRoll;
    private bool spawnExplodingBun = true;
    private bool hitPlayer = false;
    /// <summary>
    /// True only while the boss is actually rolling, after the wind-up, so contact damage in
    /// OnTriggerEnter2D is limited to that window.
    /// </summary>
    private bool rollAttackPhase2 = false;
    private bool isInvul = false;

    private void Start()
    {
        AIInit();
        UI ui = FindObjectOfType<UI>();
        ui.BossHP.SetActive(true);
        _healthBar = ui.BossHPBar;
        _healthBar.SetMaxValue(health, health, true);
        _earthquakeZone = FindObjectOfType<EarthquakeZone>();
        _explodingBugs = GameObject.Find(ExplodingBugsPool).GetComponent<GameObjectsPool>();
        _poisonBugs = GameObject.Find(PoisonBugsPool).GetComponent<GameObjectsPool>();
        _audioSource = GetComponent<AudioSource>();
        timeBeforeRoll = TimeBeforeRoll;
    }

    private void Update()
    {
        if (rollAttack || state == State.Death)
            return;
        
        // RollAttack sets rollAttack before its first yield, so the coroutine starts only once
        // even though the countdown stays at or below zero.
        if (timeBeforeRoll <= 0) {
            _audioSource.Stop();
            StartCoroutine(RollAttack());
        }
        else {
            timeBeforeRoll -= Time.deltaTime;
            UpdateAIState();
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (rollAttack && rollAttackPhase2 && collider.CompareTag("Player")) {
            _character.TakeDamage(RollDamage, true, true, false);
            _character.AddImpulse(direction, 1.0f);
            _character.Stun(3.0f);
            // The roll loop checks this flag after its next step and stops, the same way it does
            // on a wall hit.
            hitPlayer = true;
        }
    }

    private IEnumerator RollAttack()
    {
        hitPlayer = false;
        rollAttack = true;
        isInvul = true;
        rollAttackPhase2 = false;
        float rollDist = 0.0f;
        // Half-width taken before the roll animation starts, kept to correct the position once the
        // roll ends.
        float bigHalfWidth = _renderer.bounds.center.x - _renderer.bounds.min.x;

        _animator.SetInteger("State", 2);
        _animator.speed = 0.1f;
        // Wind-up: the animator speed eases from 0.1 toward 2.0, closing part of the gap each
        // frame; at 60 fps the first step gives about 0.1 + 1.9 × 0.033 ≈ 0.16. The loop ends once
        // the speed passes 1.98, since the lerp alone only approaches 2.
        while (_animator.speed <= 1.98f) {
            // Coroutines keep running while the component is disabled, so this branch waits
            // without advancing the roll.
            if (!enabled) {
                yield return new WaitForEndOfFrame();
                continue;
            }

            _animator.speed = Mathf.Lerp(_animator.speed, 2.0f, 2.0f * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        _animator.speed = 2.0f;

        rollAttackPhase2 = true;
        while (true) {
            if (!enabled) {
                yield return new WaitForEndOfFrame();
                continue;
            }

            float tx = RollSpeed * Time.deltaTime;
            float halfWidth = _renderer.bounds.center.x - _renderer.bounds.min.x;
            // The ray reaches one frame of travel past the front edge, so a wall within that
            // distance is found before the move.
            RaycastHit2D hit = Physics2D.Raycast(_renderer.bounds.center, new Vector2(direction, 0),
                                                 tx + halfWidth, FloorLayer);
            
            // Shortens the step so the front edge stops at the wall: with halfWidth 1, RollSpeed 8
            // and a 0.02 s frame, tx is 0.16, and a wall 1.1 away cuts it to 0.1.
            if (hit)
                tx = hit.distance - halfWidth;

            _transform.Translate(new Vector2(direction * tx, 0));
            rollDist += tx;
            // One bug per MobSpawnDist travelled; the type flips only after a bug was actually
            // placed, and the distance resets even when the pool returns nothing.
            if (SpawnMobs && rollDist >= MobSpawnDist) {
                GameObject mob;
                if (spawnExplodingBun)
                    mob = _explodingBugs.GetObject();
                else
                    mob = _poisonBugs.GetObject();
                
                if (mob != null) {
                    SmallBug bug = mob.GetComponent<SmallBug>();
                    if (bug != null) {
                        bug.SetPosition(_transform.position);

                        spawnExplodingBun = !spawnExplodingBun;
                    }
                }

                rollDist = 0;
            }

            if (hit || hitPlayer) {
                if (hit)
                    _audioSource.PlayOneShot(WallImpact);

                if (hitPlayer)
                    _audioSource.PlayOneShot(PlayerImpact);

                _earthquakeZone.Start(1.0f);

                // Moves back against the roll direction by the difference between the half-width
                // taken before the roll and the current one.
                _transform.Translate(new Vector2(-(direction * (bigHalfWidth - halfWidth)), 0));
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        rollAttackPhase2 = false;
        isInvul = false;

        _animator.SetInteger("State", 3);
        // Recovery pause; isInvul is already off, so the boss can be hurt here.
        yield return new WaitForSeconds(5.0f);
        // A boss killed during the pause keeps its death animation.
        if (state == State.Death)
            yield break;
        _animator.SetInteger("State", 0);
        timeBeforeRoll = TimeBeforeRoll;
        rollAttack = false;
    }

    #region State events
    protected override void OnIdle()
    {
        if (_audioSource.isPlaying)
            _audioSource.Stop();

        _animator.SetInteger("State", 0);
        _animator.speed = 1;
    }
    
    protected override void OnPatrol()
    {
        // The walking loop is the AudioSource's own clip; the idle, attack and death callbacks
        // stop it.
        if (!_audioSource.isPlaying)
            _audioSource.Play();

        _animator.SetInteger("State", 1);
        _animator.speed = 1;
        PatrolStep();
    }
    
    protected override void OnAttack()
    {
        if (_audioSource.isPlaying)
            _audioSource.Stop();

        // The attack sound is skipped when the player is invulnerable or dead, but TakeDamage
        // below is still called.
        if (!_character.IsInvul() && !_character.isDead)
            _audioSource.PlayOneShot(AttackSound);

        _animator.SetInteger("State", 1);
        _animator.speed = 1;

        _character.TakeDamage(UnityEngine.Random.Range(damageMin, damageMax), true, true, false);
    }
    
    protected override void OnFollow()
    {
        if (!_audioSource.isPlaying)
            _audioSource.Play();

        // Chasing plays the walk animation at double speed; any other follow state shows the idle
        // pose.
        if (aiState == State.Chase) {
            _animator.SetInteger("State", 1);
            _animator.speed = 2;
        }
        else {
            _animator.SetInteger("State", 0);
            _animator.speed = 1;
        }
        ChasePlayerStep();
    }

    protected override void OnDie()
    {
        if (_audioSource.isPlaying)
            _audioSource.Stop();

        StartCoroutine(LoadNextLevel());
        Inventory inventory = FindObjectOfType<Inventory>();
        // Application.loadedLevel is the current scene's build index, so this opens the door to
        // the next scene in build order and closes the current one.
        inventory.RemoveBossKeys(GameMaster.Instance.Stage);
        inventory.UnlockDoor(Application.loadedLevel + 1);
        inventory.LockDoor(Application.loadedLevel);

        _animator.SetInteger("State", 4);
        _animator.speed = 1;
    }

    private IEnumerator LoadNextLevel()
    {
        yield return new WaitForSeconds(7.0f);
        GameMaster.Instance.LoadLevel(Application.loadedLevel + 1, true);
    }
    #endregion

    public override void TakeDamage(float amount)
    {
        // During the roll the hit still goes through with zero damage, so the health bar refresh
        // below runs either way.
        if (isInvul)
            amount = 0;

        base.TakeDamage(amount);
        _healthBar.SetValue(health);
    }

    #region Animation events
    public void OnDeathAnimationDone()
    {
        // Holds the animator on the final death frame.
        _animator.speed = 0;
    }
    #endregion
}
