/*
 * A pathfinding bat that idles until the player enters its trigger with nothing on FloorLayer
 * between them. It then chases the player's position, and its overrides handle returning to its
 * start point, attacking and dying. Each override sets the Animator State: 0 when idle, 1 while
 * chasing, returning or attacking, and 2 on death. Each also manages the looping AudioSource, with
 * random chirps during the chase.
 */
using UnityEngine;

public class TheBatAI : EnemyPathfindingAI
{
	[Header("Sounds")]
	public AudioClip	AttackSound;
	public AudioClip	DeathSound;
	public AudioClip[]	Chrips;
	public float		MinCripDelay = 1f;
	public float		MaxCripDelay = 4f;
	private Vector3		_startPosition;
	private float		delayChrip;

	protected CircleCollider2D	_collider;
	private Transform			_target;
	private AudioSource			_audioSource;

	protected override void OnAwake()
	{
		base.OnAwake();

		_startPosition	= new Vector3(transform.position.x, transform.position.y, transform.position.z);
		_collider		= GetComponent<CircleCollider2D>();
		_audioSource	= GetComponent<AudioSource>();

		state			= Enemy.State.Idle;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag != "Player" || state != State.Idle)
		{
			return;
		}
		// Any FloorLayer hit on the line between the bat and the player cancels the aggro for this
		// entry. Since the check runs only on entry, the player must leave and re-enter for
		// another try.
		RaycastHit2D hit = Physics2D.Linecast(_collider.bounds.center, other.bounds.center, FloorLayer);
		if (hit)
		{
			return;
		}

		_target = other.transform;

		SetDestination(_target.position);
		state = State.Chase;
	}

	protected override void OnIdle()
	{
		_animator.SetInteger("State", 0);

		if (_audioSource.isPlaying)
		{
			_audioSource.Stop();
		}
	}

	protected override void OnChase()
	{
		_animator.SetInteger("State", 1);

		if (!_audioSource.isPlaying)
		{
			_audioSource.Play();
		}

		if (Chrips.Length > 0)
		{
			// delayChrip starts at 0, so the first chirp plays on the first chase frame. Later
			// chirps wait a random MinCripDelay–MaxCripDelay seconds.
			if (delayChrip <= 0)
			{
				delayChrip = Random.Range(MinCripDelay, MaxCripDelay);
				_audioSource.PlayOneShot(Chrips[Random.Range(0, Chrips.Length)]);
			}
			else
			{
				delayChrip -= Time.deltaTime;
			}
		}

		SetDestination(_target.position);
		StartPathfinding();
	}

	protected override void OnReturn()
	{
		_animator.SetInteger("State", 1);

		if (!_audioSource.isPlaying)
		{
			_audioSource.Play();
		}

		StartPathfinding();
		SetDestination(_startPosition);
	}

	protected override void OnAttack()
	{
		_animator.SetInteger("State", 1);

		if (!_audioSource.isPlaying)
		{
			_audioSource.Play();
		}

		if (!_character.IsInvul() && !_character.isDead)
		{
			_audioSource.PlayOneShot(AttackSound);
		}
		_character.TakeDamage(Random.Range(damageMin, damageMax), true, true, false);
		SetDestination(_target.position);
	}

	protected override void OnDie()
	{
		_audioSource.Stop();
		_audioSource.PlayOneShot(DeathSound);
		_animator.SetInteger("State", 2);
		velocity = new Vector2(0f, -4f);
	}
}
