/*
 * Runs a small enemy that blows itself up near the player. Reaching the attack state sets
 * detonate, which halts the AI, and starts Detonate, a fuse that blinks the sprite faster and
 * faster before exploding; a hit explodes it at once through OnTakeDamage instead. Both paths set
 * exploded, so there is one blast per life until Reset, and both deal damage that falls off with
 * distance, or poison. OnExplodeDone clears the flags with Reset and sends the object back to its
 * pool or deactivates it.
 */
using UnityEngine;

public class SmallBug : EnemyAI
{
    public bool PoisonDamage;
    public AudioClip explodeSound;
    private bool _attackAnimation;
    [Header("Detonator")]
    public float DetonateTimer = 2;
    public float DamageRadius = 6;
    /// <summary>
    /// Set by OnAttack or by a hit; it stops UpdateAIState and makes every AI handler return until
    /// Reset.
    /// </summary>
    private bool detonate;
    /// <summary>
    /// Set when the blast happens; it guards both blast paths and ends a running fuse early.
    /// </summary>
    private bool exploded;
    private Color baseColor;
    private PooledObject _pooledObject;
    private AudioSource _audioSource;

    protected override void OnAwake()
    {
        base.OnAwake();

        AIInit();
        _animator.SetInteger("State", 0);

        _pooledObject = GetComponent<PooledObject>();
        _audioSource = GetComponent<AudioSource>();
        baseColor = _renderer.color;
    }

    public void Reset()
    {
        detonate = false;
        exploded = false;
        _animator.SetInteger("State", 0);
        AIInit();
        _renderer.color = baseColor;
    }

    private void Update()
    {
        if (detonate) return;
        UpdateAIState();
    }

    protected override void OnIdle()
    {
        if (detonate) return;

        if (_audioSource.isPlaying) _audioSource.Stop();

        if (!_attackAnimation)
        {
            _animator.SetInteger("State", 0);
            _animator.speed = 1;
        }
    }

    protected override void OnPatrol()
    {
        if (detonate) return;

        // The AudioSource's own clip plays while moving in patrol and follow, and is stopped in
        // idle, attack, death and on a hit.
        if (!_audioSource.isPlaying) _audioSource.Play();

        if (!_attackAnimation)
        {
            _animator.SetInteger("State", 1);
            _animator.speed = 1;
        }

        PatrolStep();
    }

    System.Collections.IEnumerator Detonate()
    {
        // The color is read again here, so Reset restores whatever tint the object had when the
        // fuse started.
        baseColor = _renderer.color;
        Color blinkColor = new Color(0.9f, 0.95f, 0.15f, 1);

        bool phase = true;
        float blinkDelay = 0.25f;
        // A hit that blows the bug up ends the fuse.
        while (blinkDelay > 0 && !exploded)
        {
            if (phase)
                _renderer.color = blinkColor;
            else
                _renderer.color = baseColor;

            phase = !phase;

            yield return new WaitForSeconds(blinkDelay);
            // The interval shrinks by 5*deltaTime/DetonateTimer per blink: with DetonateTimer 2
            // and a 0.02 s frame that is 0.05, so the waits run 0.25, 0.2, 0.15 and so on until
            // the interval is no longer positive.
            blinkDelay -= 5*((1 / DetonateTimer)*Time.deltaTime);
        }
        if (exploded)
            yield break;
        exploded = true;
        _audioSource.PlayOneShot(explodeSound);
        if (PoisonDamage)
            _animator.SetInteger("State", 11);
        else
            _animator.SetInteger("State", 10);
       

        _renderer.color = new Color(1, 1, 1, 1);

        // Distance between transform positions as Vector3, so a difference in z counts too.
        float distance = Vector3.Distance(_character.transform.position, _transform.position);
        if (distance <= DamageRadius)
        {
            float damage = Random.Range(damageMin, damageMax);
            if (PoisonDamage)
                _character.Poison(damage);
            else
                _character.TakeDamage(damage - (damage / DamageRadius * distance));
        }
    }
	
	protected override void OnAttack()
    {
        if (detonate) return;

        if (_audioSource.isPlaying) _audioSource.Stop();

        _animator.SetInteger("State", 0);
        _animator.speed = 1;
        detonate = true;
        StartCoroutine(Detonate());
    }

    protected override void OnFollow()
    {
        if (detonate) return;    

        if (!_audioSource.isPlaying) _audioSource.Play();

        if (aiState == State.Chase)
        {
            _animator.SetInteger("State", 1);
            _animator.speed = 2;
        }
        else
        {
            _animator.SetInteger("State", 0);
            _animator.speed = 1;
        }

        ChasePlayerStep();
    }

    protected override void OnDie()
    {
        if (_audioSource.isPlaying) _audioSource.Stop();
        _animator.SetInteger("State", 3);
        _animator.speed = 1;

    }

    void EndAttackAnimation()
    {
        if (aiState != State.Attack)
        {
            _attackAnimation = false;
        }
    }

    void OnExplodeDone()
    {
        Reset();

        EV_OnDestroyCallback();

        // With a pool the object goes back to it; otherwise DestroyObject deactivates it.
        if (_pooledObject.Pool != null)
        {
            _pooledObject.Destroy();
        }
        else
        {
            DestroyObject();
        }
    }

    public void SetPosition(Vector3 position)
    {
        _transform.position = position;
        AIInit();
    }

    /// <summary>
    /// Any hit detonates at once with no fuse, unless the bug has already exploded. Returning
    /// false stops the base TakeDamage, so health, loot and experience never apply.
    /// </summary>
    protected override bool OnTakeDamage(float amount)
    {
        if (exploded) return false;
        exploded = true;

        if (_audioSource.isPlaying) _audioSource.Stop();
        _animator.SetInteger("State", 0);
        _animator.speed = 1;
        detonate = true;
        if (PoisonDamage)
            _animator.SetInteger("State", 11);
        else
            _animator.SetInteger("State", 10);

        _renderer.color = new Color(1, 1, 1, 1);

        float distance = Vector3.Distance(_character.transform.position, _transform.position);
        if (distance <= DamageRadius)
        {
            float damage = Random.Range(damageMin, damageMax);
            if (PoisonDamage)
                _character.Poison(damage);
            else
                _character.TakeDamage(damage - (damage / DamageRadius * distance));
        }
        return false;
    }
}
