/*
 * Runs a stationary boss that teleports between configured points and attacks on independent
 * timers, with most transitions finished by animation event methods. Teleport hides the hitbox and
 * starts the vanish animation; DisappearAnimationDone moves the parent object to the chosen point
 * and starts the appear animation; AppearAnimationDone re-enables the hitbox and rolls the next
 * teleport delay. While a teleport is under way Update only advances timers, and no teleport
 * starts during an attack animation. Death loads the next level after seven seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Boss3_AI : Enemy
{
    [Serializable]
    public class TeleportPoints {
        public Transform location;
        
        /// <summary>
        /// Seconds before this point can be chosen again; zero or below means it is available.
        /// </summary>
        public float reuseDelay;
    }

    public TeleportPoints[] teleportPoints;
    
    [Header("[ Audio ]")]
    public AudioClip A3Sound;
    public AudioClip Collapse;
    public AudioClip AppearSound;
    public AudioClip Before3rdAttack;

    private int targetPoint;
    private float teleportDelay;
    /// <summary>
    /// Set from Teleport until AppearAnimationDone, or cleared at once when no point is free.
    /// </summary>
    private bool teleportationInProgress;

    private EdgeCollider2D _collider;
    private SmoothedProgressBar _healthBar;
    private GameObjectsPool _rocksPool;
    private Earthquake _earthquake;
    private AudioSource _audioSource;

    [Header("[ Teleportation ]")]
    public float TeleportMinTime = 15.0f;
    public float TeleportMaxTime = 25.0f;
    public float TPReuseDelayMin = 30.0f;
    public float TPReuseDelayMax = 45.0f;

    [Header("[ Attack 0 ]")]
    public float TouchDamage = 45.0f;

    [Header("[ Attack 1 ]")]
    public float Attack1MinDelay = 5.0f;
    public float Attack1MaxDelay = 8.0f;
    private float attack1Delay;

    [Header("[ Attack 2 ]")]
    public float Attack2MinDelay = 5.0f;
    public float Attack2MaxDelay = 8.0f;

    [Header("[ Attack 3 ]")]
    public float Attack3MinDelay = 10.0f;
    public float Attack3MaxDelay = 14.0f;
    public float StunDuration = 3.0f;
    public float A3Damage = 80.0f;
    private float attack3Delay;

    /// <summary>
    /// Shared by both timed attacks, so only one attack animation runs at a time; cleared by the
    /// matching animation-done method.
    /// </summary>
    private bool isAttacking;
    private bool isVisible = false;

    private void Start()
    {
        UI ui = FindObjectOfType<UI>();
        ui.BossHP.SetActive(true);
        _healthBar = ui.BossHPBar;
        _healthBar.SetMaxValue(health, health, true);
        _animator = GetComponent<Animator>();
        _collider = _transform.FindChild("HitBox").gameObject.GetComponent<EdgeCollider2D>();
        _earthquake = FindObjectOfType<Earthquake>();
        _rocksPool = GameObject.Find("RocksPool").GetComponent<GameObjectsPool>();
        _audioSource = GetComponent<AudioSource>();

        // The fight opens with a teleport, so the boss first vanishes and then appears at a chosen
        // point.
        Teleport();
        attack1Delay = UnityEngine.Random.Range(Attack1MinDelay, Attack1MaxDelay);
        attack3Delay = UnityEngine.Random.Range(Attack3MinDelay, Attack3MaxDelay);
    }

    private void Update()
    {
        if (state == State.Death)
            return;
        
        // Each point counts down its own reuse delay, set when the boss teleports to it.
        for (int i = 0; i < teleportPoints.Length; i++) {
            if (teleportPoints[i].reuseDelay > 0)
                teleportPoints[i].reuseDelay -= Time.deltaTime;
        }

        // The delay keeps falling below zero while a teleport or attack is under way, so the boss
        // teleports as soon as both have ended.
        if (teleportDelay <= 0 && !teleportationInProgress && !isAttacking)
            Teleport();
        else
            teleportDelay -= Time.deltaTime;

        if (teleportationInProgress)
            return;
        
        TurnToPlayer();

        // Attack 0
        if (Vector2.Distance(_renderer.bounds.center, _character.center) < 3) {
            // Applied on every frame the player stays in range, not once per contact.
            _character.TakeDamage(TouchDamage, true, true, false);
        }

        // Attack 1
        if (attack1Delay <= 0) {
            // A timer that expires during another attack is re-rolled anyway, so that attack is
            // skipped, not queued; when both timers expire in one frame, attack 1 wins and attack
            // 3 starts over.
            if (!isAttacking) {
                isAttacking = true;
                _animator.SetInteger("State", 5);
            }
            attack1Delay = UnityEngine.Random.Range(Attack1MinDelay, Attack1MaxDelay);
        }
        else
            attack1Delay -= Time.deltaTime;
        
        // Attack 3
        if (attack3Delay <= 0) {
            if (!isAttacking) {
                isAttacking = true;
                _animator.SetInteger("State", 4);
            }
            attack3Delay = UnityEngine.Random.Range(Attack3MinDelay, Attack3MaxDelay);
        }
        else
            attack3Delay -= Time.deltaTime;
    }

    private void Teleport()
    {
        teleportationInProgress = true;
        _collider.enabled = false;

        // The int overload of Random.Range excludes the upper bound, so any point can be the
        // first pick; a point still cooling down is stepped past.
        targetPoint = UnityEngine.Random.Range(0, teleportPoints.Length);
        // Only points at or after the pick are tried: with four points, a pick of 2 and points 2
        // and 3 cooling down, targetPoint ends at 4 and no teleport happens, even if point 0 or 1
        // is free.
        while (targetPoint < teleportPoints.Length && teleportPoints[targetPoint].reuseDelay > 0)
            targetPoint++;
        
        // When every later point is cooling down, no animation starts and the boss stays, to try
        // again on the next frame.
        if (targetPoint < teleportPoints.Length) {
            // Reserves the point now, before the boss arrives, so it cannot be picked again until
            // its delay runs out.
            teleportPoints[targetPoint].reuseDelay = UnityEngine.Random.Range(TPReuseDelayMin, TPReuseDelayMax);
            _animator.SetInteger("State", 2);
            _audioSource.PlayOneShot(Collapse);
        }
        else {
            _collider.enabled = true;
            teleportationInProgress = false;
        }
    }

    #region AI events
    private void OnBecameVisible()
    {
        isVisible = true;
    }

    private void OnBecameInvisible()
    {
        isVisible = false;
    }
    #endregion

    #region Animation events
    private void AppearAnimationDone()
    {
        _animator.SetInteger("State", 0);
        _collider.enabled = true;
        teleportDelay = UnityEngine.Random.Range(TeleportMinTime, TeleportMaxTime);

        teleportationInProgress = false;
    }

    private void DisappearAnimationDone()
    {
        // Moves the parent, so the whole boss object and its children land on the point.
        _transform.parent.transform.position = teleportPoints[targetPoint].location.position;
        
        _audioSource.PlayOneShot(AppearSound);
        _animator.SetInteger("State", 1);
    }
    
    private void LaunchRock()
    {
        float damage = UnityEngine.Random.Range(damageMin, damageMax);

        // The rock starts 1.5 units ahead of the pivot in the facing direction, at the sprite's
        // center height, and flies horizontally.
        Fireball_2 fireball = _rocksPool.GetObject(transform.position.x + 1.5f * direction, _renderer.bounds.center.y).GetComponent<Fireball_2>();
        fireball.isEnemy = true;
        fireball.damage = damage;
        fireball.SetDirection(new Vector2(direction, 0));
    }
    
    private void DeathAnimationDone()
    {
        _animator.speed = 0;
    }
    
    private void Attack1AnimationDone()
    {
        _animator.SetInteger("State", 0);
        isAttacking = false;
    }
    
    private void PlayAttack3Sound()
    {
        _audioSource.PlayOneShot(Before3rdAttack);
    }

    private void Attack3AnimationDone()
    {
        _audioSource.PlayOneShot(A3Sound);
        _animator.SetInteger("State", 0);
        _earthquake.Shake(0.8f, 1f, false);
        // Only a grounded player is hurt and stunned, so being in the air when the animation ends
        // avoids the slam.
        if (_character.isOnGround) {
            _character.TakeDamage(A3Damage, true, true, false);
            _character.Stun(StunDuration);
        }
        isAttacking = false;
    }
    #endregion

    protected override void OnDie()
    {
        // The level change is scheduled first and runs seven seconds later, whatever the death
        // animation is doing.
        StartCoroutine(LoadNextLevel());

        base.OnDie();

        Inventory inventory = FindObjectOfType<Inventory>();
        inventory.RemoveBossKeys(GameMaster.Instance.Stage);
        inventory.UnlockDoor(Application.loadedLevel + 1);
        inventory.LockDoor(Application.loadedLevel);

        _animator.SetInteger("State", 3);
    }

    private IEnumerator LoadNextLevel()
    {
        yield return new WaitForSeconds(7.0f);
        GameMaster.Instance.LoadLevel(Application.loadedLevel + 1, true);
    }

    public override void TakeDamage(float amount)
    {
        base.TakeDamage(amount);
        _healthBar.SetValue(health);
    }
}
