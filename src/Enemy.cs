/*
 * Serves as the base for enemies: Awake looks up the level for the current scene in levelTable,
 * scales health, experience, money and damage from the inspector values, then calls the OnAwake
 * hook. TakeDamage lets OnTakeDamage veto a hit, then blinks the sprite, subtracts health and
 * shows floating text, and on death pays experience and money, calls OnDie and drops loot. The
 * turning helpers change the direction sign and the sign of localScale.x together. DestroyObject
 * raises OnDestroyCallback and deactivates the object.
 */
using System.Collections;
using UnityEngine;

public class Enemy : MonoBehaviour {
	public delegate void VoidEventType(Enemy enemy);
	public event VoidEventType OnDestroyCallback = (Enemy a) => { };

	public enum eLookSide { LEFT, RIGHT }

	protected enum State { Idle, Patrol, Chase, ChaseStuck, Return, Attack, Death }

    [Header("Level")]
    public int[] levelTable = new int[16];
	public int Level = 1;
	public bool EnableLoot = true;

	[Header("Base states")]
	public eLookSide lookSide;
	public float Health = 100;
	public int Exp = 50;      
	public int Money = 300;   
	/// <summary>
	/// Total spread in percent, split evenly either side: 20 gives plus or minus 10 percent.
	/// </summary>
	public float MoneyDiff = 20; // +- percents
    public float Damage = 10;
    public float DamageDiff = 25; // +- percents

	public float AttackSpeed = 0.3f; // seconds
	public float AttackSpeedF = 0;
	protected float cooldownTime;

	[Header("LevelUp Factor")]
	public float HealthF = 0.2f;
	public float ExpF = 0.2f;
	public float MoneyF = 0.4f;
	public float DamageF = 0.2f;

	protected float health;
	protected float damageMin;
	protected float damageMax;
	protected int moneyMin;
	protected int moneyMax;
	protected int exp;

	protected State state;
	protected SpriteRenderer _renderer;
	protected Animator _animator;
	protected Transform _transform;
	protected GameObjectsPool _floatingTextPool;
	protected Character _character;
    protected Rigidbody2D _rigidbody;
	protected GameObject _gameObject;
	
	[Header("AI")]
	public LayerMask FloorLayer;
	public float SeeDistance = 10;
	public float LostDistance = 30;
	public float AttackRange = 1;
	public bool ThisIsBoss;

	protected float direction = -1;
	bool blink;


	#region Properties

	protected State aiState
	{
		get { return state; }
		private set { state = value; }
	}

	#endregion

	#region UNITY
	void Awake()
	{
		_renderer = GetComponent<SpriteRenderer>();
		_animator = GetComponent<Animator>();
        _rigidbody = GetComponent<Rigidbody2D>();
		_character = FindObjectOfType<Character>();
		_floatingTextPool = GameObject.Find("FloatingTextPool").GetComponent<GameObjectsPool>();
        
		_transform = transform;
		_gameObject = gameObject;

		direction = lookSide == eLookSide.RIGHT ? 1 : -1;

        // With loadedLevel 9 the offset is 7, so the index is (7/5)*4 + 7%5 = 4 + 2 = 6; an index
        // past the table uses its last entry.
        int lvlTableInd = (Application.loadedLevel - 2) / 5 * 4 + (Application.loadedLevel - 2) % 5;
        if (lvlTableInd >= levelTable.Length) lvlTableInd = levelTable.Length - 1;
        Level = levelTable[lvlTableInd];

		// Each stat grows linearly per level above 1: Health 100 with HealthF 0.2 at Level 3 gives
		// 100 + 100*0.2*2 = 140.
		health = Health + Health * HealthF * (Level - 1);
		exp = (int)(Exp + Exp * ExpF * (Level - 1));

		float money = Money + Money * MoneyF * (Level - 1);
		// With Money 300, MoneyF 0.4 and Level 3, money is 540 and delta is 540/100*20/2 = 54,
		// giving 486 to 594.
		float delta = (money / 100) * MoneyDiff / 2;
		moneyMin = (int)(money - delta);
		moneyMax = (int)(money + delta);

		float damage = Damage + Damage * DamageF * (Level - 1);
		// With Damage 10, DamageF 0.2 and Level 3, damage is 14 and diff is 1.75, so hits roll
		// between 12.25 and 15.75.
		float diff = (damage / 100) * DamageDiff / 2;
		damageMin = damage - diff;
		damageMax = damage + diff;

		cooldownTime = AttackSpeed + AttackSpeed * AttackSpeedF * (Level - 1);

		OnAwake();
	}
	#endregion

	#region Coroutines
	IEnumerator Blink()
	{
		// The flag stays set for 0.24 s in all, so TakeDamage starts no new blink until the sprite
		// has been visible again for 0.12 s.
		blink = true;

		_renderer.enabled = false;
		yield return new WaitForSeconds(0.12f);
		_renderer.enabled = true;

		yield return new WaitForSeconds(0.12f);
		blink = false;
	}
	#endregion
	
	// Public 
	public virtual void TakeDamage(float amount)
	{
		// Once dead, further hits are ignored, so rewards and OnDie are not repeated.
		if (state == State.Death)
		{
			return;
		}

		if (!OnTakeDamage(amount))
		{
			return;
		}
		
		if (!blink)
			StartCoroutine(Blink());

		health -= amount;
		TurnToPlayer();
		
		FloatingText text = _floatingTextPool.GetObject().GetComponent<FloatingText>();
		text.Init(_renderer, "-" + (int)amount + " HP", Color.red);

		if (health <= 0)
		{
			state = State.Death;
			transform.FindChild("HitBox").gameObject.SetActive(false);
			
			_character.AddExp(exp);
			// Integer Random.Range excludes its upper bound, so the payout runs from moneyMin to
			// moneyMax - 1.
			_character.AddMoney(Random.Range(moneyMin, moneyMax));

            OnDie();

			if (EnableLoot)
				GameMaster.lootSystem.DropLoot(_transform.position, ThisIsBoss);
		}
	}

	public void EV_OnDestroyCallback()
	{
		OnDestroyCallback(this);
	}

	protected bool IsHasObstacleBetween()
	{
		return Physics2D.Linecast(_renderer.bounds.center, _character.center, FloorLayer);
	}

	protected void TurnToPlayer()
	{
		float vector = _character.center.x - _transform.position.x;
		// Within 0.1 units of the player's x the facing is left as it is, which stops flipping
		// back and forth when the player is straight above or below.
		if (Mathf.Abs(vector) < 0.1f) return;

		if (vector < 0)
		{
			if (direction != -1)
			{
				direction = -1;
				_transform.localScale = new Vector3(-_transform.localScale.x, _transform.localScale.y, _transform.localScale.z);
			}
		}
		else
		{
			if (direction != 1)
			{
				direction = 1;
				_transform.localScale = new Vector3(-_transform.localScale.x, _transform.localScale.y, _transform.localScale.z);
			}
		}
	}

	protected void SwapDirection()
	{
		_transform.localScale = new Vector3(_transform.localScale.x * -1, _transform.localScale.y, _transform.localScale.z);
		direction *= -1;
	}
	

	protected void UpdateDirection()
	{
		if (_rigidbody.velocity.x > 0)
		{
			if (direction != 1)
			{
				direction = 1;
				_transform.localScale = new Vector3(_transform.localScale.x * -1, _transform.localScale.y, _transform.localScale.z);
			}
		}
		else
		{
			if (direction != -1)
			{
				direction = -1;
				_transform.localScale = new Vector3(_transform.localScale.x * -1, _transform.localScale.y, _transform.localScale.z);
			}
		}
	}

	public void DestroyObject()
	{
		EV_OnDestroyCallback();
		_gameObject.SetActive(false);
	}
	
	/// <summary>Override for add custom behavior on Die </summary>
	protected virtual void OnDie() { }
	/// <summary>Override for add custom behavior on Awake </summary>
	protected virtual void OnAwake() { }
	/// <summary>Override for add custom behavior on Update </summary>
	protected virtual void OnUpdate() { }
	/// <summary>Override for add custom behavior on TakeDamage (return true will allow to continue default behavior) </summary>
	protected virtual bool OnTakeDamage(float amount) { return true; }
}
