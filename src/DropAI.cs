/*
 * Runs a dormant enemy that wakes when the player touches its trigger, drops straight down to the
 * floor and then hands over to EnemyAI state updates. The phase field drives the sequence:
 * WaitPlayer, then StartDrop on the trigger, Fall in OnPhase1_end, OnFloor when the downward
 * raycast hits, AIControl in OnPhase3_end and Death in OnDie. The Animator integer "State" picks
 * each clip. In AIControl it throws pooled spears when the chase is stuck and the line to the
 * player is clear, and otherwise punches, with a stunning punch at most once per StunDelay
 * seconds.
 */
using UnityEngine;

public class DropAI : EnemyAI
{
	enum Phase { WaitPlayer, StartDrop, Fall, OnFloor, AIControl, Death }

	[Header("Audio")]
	public AudioClip attackSound;
	public AudioClip deathSound;
	public AudioClip appearSound;
	
	

	Phase phase;
	BoxCollider2D _collider;
	float timeBeforeStun;
	public float StunDelay = 12;
	public float StunDuration = 4;

	/// <summary>
	/// Attack cooldown counted down with unscaled time, so it keeps running when Time.timeScale is
	/// slowed or zero, unlike timeBeforeStun.
	/// </summary>
	float coldown;
	AudioSource audioSource;
	bool _attackAnimation;
	/// <summary>
	/// True from a stunning punch until EndStunAnimation; while set, the idle, patrol, follow and
	/// attack handlers return at once.
	/// </summary>
	bool stunAttack;
	GameObjectsPool throwablePool;

	public float FallSpeed = 3;

	float skin = 0.01f;

	protected override void OnAwake()
	{
		base.OnAwake();

		_collider = GetComponent<BoxCollider2D>();
		audioSource = GetComponent<AudioSource>();

		_animator.SetInteger("State", 0); // sleep

		throwablePool = GameObject.Find("ThrowablePool").GetComponent<GameObjectsPool>();
	}

	void OnPhase1_end()
	{
		phase = Phase.Fall;
		_animator.SetInteger("State", 2);
		// The collider takes the sprite's world bounds, made 0.05 taller, and its center is
		// converted to an offset from the transform.
		_collider.size = new Vector2(_renderer.bounds.size.x, _renderer.bounds.size.y + 0.05f);
		_collider.center = new Vector2(_renderer.bounds.center.x - transform.position.x, _renderer.bounds.center.y - transform.position.y);
	}

	void OnPhase3_end()
	{
		_animator.SetInteger("State", 4);

		AIInit();

		phase = Phase.AIControl;
		transform.FindChild("HitBox").gameObject.SetActive(true);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (phase == Phase.WaitPlayer)
		{
			if (other.tag != "Player") return;
			phase = Phase.StartDrop;
			_animator.SetInteger("State", 1);
			TurnToPlayer();
		}
	}

	void Update()
	{
		if (phase == Phase.AIControl)
		{
			UpdateAIState();
			_collider.size = _renderer.bounds.size;
			_collider.center = new Vector2(_renderer.bounds.center.x - transform.position.x, _renderer.bounds.center.y - transform.position.y);
			if (coldown > 0) coldown -= Time.unscaledDeltaTime;
			if (timeBeforeStun > 0) timeBeforeStun -= Time.deltaTime;
		}
		else if (phase == Phase.Fall)
		{
			float step = FallSpeed * Time.deltaTime;
			float halfHeight = _renderer.bounds.center.y - _renderer.bounds.min.y;
			// The ray starts at the sprite's center, so it must cover halfHeight plus this frame's
			// step plus skin. With FallSpeed 3 and a 0.02 s frame, step is 0.06 and the ray 0.57
			// when halfHeight is 0.5; a hit at 0.53 cuts step to 0.02, leaving the bottom skin
			// above the floor.
			RaycastHit2D hit = Physics2D.Raycast(_renderer.bounds.center, new Vector2(0, -1), step + halfHeight + skin, FloorLayer);
			if (hit)
			{
				step = hit.distance - halfHeight - skin;
				
				phase = Phase.OnFloor;
				
				audioSource.PlayOneShot(appearSound);
				_animator.SetInteger("State", 3);
			}
			_transform.Translate(new Vector2(0, -step));
		}
	}

	protected override void OnIdle()
	{
		if (stunAttack) return;

		if (!_attackAnimation)
		{
			_animator.SetInteger("State", 4); // wait
			_animator.speed = 1;
		}
	}

	protected override void OnPatrol()
	{
		if (stunAttack) return;

		if (!_attackAnimation)
		{
			_animator.SetInteger("State", 6); // walk
			_animator.speed = 1;
		}

		PatrolStep();
	}

	protected override void OnAttack()
	{
		if (stunAttack) return;

		if (coldown <= 0 && !_character.IsInvul() && !_character.isDead)
		{
			if (aiState == Enemy.State.ChaseStuck)
			{
				// The spear starts one unit ahead in the facing direction at the sprite's
				// mid-height, and no throw happens if the line from there to the player crosses
				// FloorLayer.
				Vector2 startPoint = new Vector2(transform.position.x + direction, _renderer.bounds.center.y);
				if (!Physics2D.Linecast(startPoint, _character.center, FloorLayer))
				{
					audioSource.PlayOneShot(attackSound);

					_animator.speed = 1;

					float damage = Random.Range(damageMin, damageMax);

					Vector2 throwDirection = (Vector2)_character.center - startPoint;
					throwDirection.Normalize();

					Throwable spear = throwablePool.GetObject(transform.position.x + direction, _renderer.bounds.center.y).GetComponent<Throwable>();
					spear.isEnemy = true;
					spear.damage = damage;
					spear.SetDirection(throwDirection);
					coldown = cooldownTime;
				}
			}
			else
			{
				audioSource.PlayOneShot(attackSound);

				// short punch attack
				if (timeBeforeStun <= 0)
				{
					timeBeforeStun = StunDelay;
					_animator.SetInteger("State", 7);
					stunAttack = true;

					_character.TakeDamage(Random.Range(damageMin, damageMax), true, true, false);
					_character.Stun(StunDuration);
				}
				else
				{
					_animator.SetInteger("State", 5);
					_animator.speed = 1;

					_character.TakeDamage(Random.Range(damageMin, damageMax), true, true, false);
				}
				coldown = cooldownTime;
			}
		}
	}

	protected override void OnFollow()
	{
		if (stunAttack) return;

		if (aiState == State.Chase)
		{
			_animator.SetInteger("State", 6); // walk
			_animator.speed = 1.5f;
		}
		else
		{
			// Outside Chase this tries to attack every frame; the cooldown check in OnAttack
			// limits how often a hit lands.
			OnAttack();
			_animator.SetInteger("State", 4); // wait
			_animator.speed = 1;
		}

		ChasePlayerStep();
	}

	protected override void OnDie()
	{
		audioSource.PlayOneShot(deathSound);
		_animator.SetInteger("State", 1000);
		_animator.speed = 1;
		phase = Phase.Death;
	}

	void EndStunAnimation()
	{
		timeBeforeStun = StunDelay;
		stunAttack = false;
	}

	void EndAttackAnimation()
	{
		if (aiState != State.Attack)
		{
			_attackAnimation = false;
		}
	}
}
