/*
 * A turret enemy spawned by Boss4_AI; whenever the player is within AttackRange and nothing blocks
 * the line, it fires a fireball aimed straight at the player, at most once per cooldownTime.
 */
using System;

using UnityEngine;

public class Boss4Mirror_AI : Enemy
{
    public AudioClip AttackSound;
    private Boss4_AI boss;

    private float coldown = 0;
    private AudioSource _audioSource;

    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (state == State.Death)
            return;

        if (coldown > 0)
            coldown -= Time.deltaTime;
        
        float dist = Vector2.Distance(_renderer.bounds.center, _character.center);
        if (dist < AttackRange)
            OnAttack();
    }

    protected override void OnDie()
    {
        base.OnDie();
        _animator.SetInteger("State", 1000);
    }

    public void SetCallback(Boss4_AI ai)
    {
        boss = ai;
    }

    /// <summary>
    /// Notifies the boss before destroying the parent object, so the boss can count down its
    /// remaining mirrors.
    /// </summary>
    public void DestroyMirror()
    {
        boss.OnKillMirror();
        DestroyObject(_transform.parent.gameObject);
    }
    
    private void OnAttack()
    {
        if (coldown <= 0 && !IsHasObstacleBetween()) {
            GameObjectsPool pool = GameObject.Find("FireballPool").GetComponent<GameObjectsPool>();

            float damage = UnityEngine.Random.Range(damageMin, damageMax);
            // Unit vector from the sprite's center toward the player.
            Vector2 dir = _character.center - _renderer.bounds.center;
            dir.Normalize();

            _audioSource.PlayOneShot(AttackSound);

            Fireball_2 fireball = pool.GetObject(transform.position.x, _renderer.bounds.center.y).GetComponent<Fireball_2>();
            fireball.isEnemy = true;
            fireball.damage = damage;
            fireball.SetDirection(dir);

            // The cooldown is set only when a shot is fired; a blocked line leaves it at zero, so
            // the mirror retries on the next frame.
            coldown = cooldownTime;
        }
    }
}
