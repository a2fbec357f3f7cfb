/*
 * A wall gun that fires on a timer, with no targeting. After StartDelay it runs Fire every
 * cooldownTime seconds, spawning a projectile from the pool named PoolName. Side picks the firing
 * direction and the animator states: LEFT fires rightward with states 0 and 1, and RIGHT fires
 * leftward with 2 and 3. Start scales the damage range and firing rate by Level.
 */
using UnityEngine;
using System.Collections;

public class WallGun : MonoBehaviour
{
	public enum Direction
	{
		LEFT,
		RIGHT				
	}
	public Direction	Side;
	public AudioClip	fireSound;
	public float		AttackSpeedF;
	private GameObjectsPool _projectilesPool;
	private float		_cooldown;
	private SpriteRenderer _renderer;
	private Animator	_animator;
	private AudioSource _audioSource;
	private int			idleAnim;
	private int			fireAnim = 1;
	private float		_direction = -1f;
	protected float		damageMin;
	protected float		damageMax;
	protected float		cooldownTime;

	[Header("Level")]
	public int[]	levelTable = new int[16];
	public float	StartDelay = 3.0f;
	public string	PoolName = string.Empty;
	public int		Level = 1;

	[Header("Base states")]
	public float	Damage = 10.0f;
	public float	DamageDiff = 20.0f;
	public float	AttackSpeed = 0.3f;

	[Header("LevelUp Factor")]
	public float	DamageF = 0.2f;

	// Use this for initialization
	void Start()
	{
		_renderer		= GetComponent<SpriteRenderer>();
		_animator		= GetComponent<Animator>();
		_projectilesPool = GameObject.Find(PoolName).GetComponent<GameObjectsPool>();
		_audioSource	= GetComponent<AudioSource>();

		_cooldown		= StartDelay;

		if (Side == Direction.LEFT)
		{
			_direction	= 1f;
			idleAnim	= 0;
			fireAnim	= 1;
			_animator.SetInteger("State", idleAnim);
		}
		else
		{
			_direction	= -1f;
			idleAnim	= 2;
			fireAnim	= 3;
			_animator.SetInteger("State", idleAnim);
		}

		// Example with Damage 10, DamageF 0.2, DamageDiff 20 and Level 3: tmpDamage = 10 +
		// 10·0.2·2 = 14, and the spread is 14/100·20/2 = 1.4, so damage falls between 12.6 and
		// 15.4.
		float tmpDamage = Damage + Damage * DamageF * (Level - 1);
		float tmpDamageDiff = tmpDamage / 100f * DamageDiff / 2f;
		damageMin = tmpDamage - tmpDamageDiff;
		damageMax = tmpDamage + tmpDamageDiff;
		// AttackSpeedF defaults to 0, which leaves the rate at AttackSpeed; at 0.3 that is one
		// shot about every 3.33 seconds.
		cooldownTime = 1f / (AttackSpeed + AttackSpeed * AttackSpeedF * (Level - 1));
	}

	private IEnumerator Fire()
	{
		_animator.SetInteger("State", fireAnim);
		yield return new WaitForSeconds(0.3f);
		_audioSource.PlayOneShot(fireSound);
		BaseProjectile2D fb = _projectilesPool.GetObject(
			transform.position.x + (1.0f * _direction),
			_renderer.bounds.center.y)
			.GetComponent<BaseProjectile2D>();
		fb.SetDirection(new Vector2(_direction, 0f));
		fb.damage = Random.Range(damageMin, damageMax);

		yield return new WaitForSeconds(0.8f);
		_animator.SetInteger("State", idleAnim);
	}

	void Update()
	{
		// _cooldown starts at StartDelay, so the first shot waits for that delay instead of
		// cooldownTime.
		if (_cooldown <= 0)
		{
			_cooldown = cooldownTime;
			StartCoroutine(Fire());
		}
		else
		{
			_cooldown -= Time.deltaTime;
		}
	}
}
