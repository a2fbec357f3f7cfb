/*
 * A stationary turret. While the player is inside its trigger and it is not dead, Update starts
 * the shoot animation once per cooldown. OnAnimationDone then fires a projectile from the
 * TowerProjectilePool pool toward the player's side. It also resets the animator and starts
 * Cooldown, which re-arms _readyToAttack after cooldownTime.
 */
using System.Collections;
using UnityEngine;

public class TowerAI : EnemyAI
{
	public AudioClip shootSound;

	protected GameObjectsPool _projectilesPool;
	protected AudioSource audioSource;
	private Transform _target;
	/// <summary>
	/// Leaving the zone stops new attacks but keeps _target, so a shot already started aims at the
	/// last known position.
	/// </summary>
	private bool _playerInAttackZone;
	private bool _readyToAttack = true;

	protected override void OnAwake()
	{
		_projectilesPool	= GameObject.Find("TowerProjectilePool").GetComponent<GameObjectsPool>();
		audioSource			= GetComponent<AudioSource>();
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Player")
		{
			_playerInAttackZone = true;
			_target = other.transform;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.tag == "Player")
		{
			_playerInAttackZone = false;
		}
	}

	private void Update()
	{
		if (!_playerInAttackZone || aiState == Enemy.State.Death)
		{
			return;
		}

		if (_readyToAttack)
		{
			_readyToAttack = false;
			_animator.SetInteger("State", 1);
		}
	}

	private IEnumerator Cooldown()
	{
		yield return new WaitForSeconds(cooldownTime);
		_readyToAttack = true;
	}

	public void OnAnimationDone()
	{
		if (state == Enemy.State.Death)
		{
			return;
		}
		audioSource.PlayOneShot(shootSound);
		float f;
		if (_target.position.x > transform.position.x)
		{
			f = 1.0f;
		}
		else
		{
			f = -1.0f;
		}
		_animator.SetInteger("State", 0);

		// The projectile spawns 1.5 units toward the player: a tower at x=10 with the player on
		// the left spawns it at x=8.5.
		BaseProjectile2D fb = _projectilesPool.GetObject(
			transform.position.x + (1.5f * f),
			transform.position.y)
			.GetComponent<BaseProjectile2D>();
		fb.SetDirection(f, 0.0f);
		fb.damage = Random.Range(damageMin, damageMax);

		StartCoroutine(Cooldown());
	}

	public override void TakeDamage(float amount)
	{
		base.TakeDamage(amount);
	}

	protected override void OnDie()
	{
		_animator.SetInteger("State", 1000);
	}
}
