/*
 * Wizard enemy that stays dormant until the player enters its trigger, plays a stand-up animation
 * and only then hands control to the EnemyAI state machine. phase gates Update: the cooldown, AI
 * and attacks run only in AIControl, which OnPhase1_end sets. OnDie moves to Death, which stops
 * the AI. Its attack aims one fireball at the player's center on a cooldown.
 */
using UnityEngine;

// AI "Теневой Волшебник" 

public class ShadowWizardAI : EnemyAI {

////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	[HeaderAttribute("Audio")]
	public AudioClip attackSound;
	public AudioClip deathSound;
	public AudioClip appearSound;
   
	private GameObjectsPool fireballPool;
	
	private enum Phase { WaitPlayer, StandUp, AIControl, Death}
	private Phase phase;
	
	private float coldown;

	private bool _attackAnimation;		// Есть-ли анимация атаки?

	private AudioSource audioSource;

////////////////////////////////////////////////////////////////////////////////////////////////////////////

	protected override void OnAwake() {
		base.OnAwake();
		audioSource = GetComponent<AudioSource>();
		_animator.SetInteger("State", 0);
		fireballPool = GameObject.Find("FireballPool").GetComponent<GameObjectsPool>();
	}

	void OnPhase1_end()	{ // Колбек для завершения фазы 1 (анимация вставания)
		phase = Phase.AIControl;

		// Patrol limits are measured from where the wizard stood up.
		AIInit();
		phase = Phase.AIControl;

		transform.FindChild("HitBox").gameObject.SetActive(true);
		_animator.SetInteger("State", 2);
	}

	void OnTriggerEnter2D(Collider2D other) {
		// Only the first player entry while waiting starts the stand-up; later entries do nothing.
		if(phase == Phase.WaitPlayer) {
			if(other.tag != "Player") return;
    
			phase = Phase.StandUp;
			_animator.SetInteger("State", 1);
			audioSource.PlayOneShot(appearSound);

			TurnToPlayer();
			return;
		}
	}
		
	void Update () {

		switch(phase) {
			case Phase.AIControl:
				if(coldown>0)	coldown -= Time.unscaledDeltaTime;	
				UpdateAIState();
				break;			
		}
	}

	protected override void OnIdle () {
		if(!_attackAnimation) {
			_animator.SetInteger("State", 2);
			_animator.speed = 1;
		}
	}
		
	protected override void OnPatrol () {
		if(!_attackAnimation) {
			_animator.SetInteger("State", 3);
			_animator.speed = 1;
		}

		PatrolStep();
	}

	protected override void OnAttack () {
		TurnToPlayer();

		if(coldown <= 0) {
			_animator.SetInteger("State", 4);
			_animator.speed = 1;

			audioSource.PlayOneShot(attackSound);
			_animator.speed = 1;
			float dmg = Random.Range(damageMin, damageMax);

			// Normalized so the fireball gets a pure direction whatever the distance.
			Vector2 TargetVector = _character.center - _renderer.bounds.center;		// Направление куда летит снаряд
			TargetVector.Normalize();
			Fireball_2 snar = fireballPool.GetObject(transform.position.x + 1.5f * direction, _renderer.bounds.center.y).GetComponent<Fireball_2>();
			snar.isEnemy = true;
			snar.damage = dmg;
			snar.SetDirection(TargetVector);
			
			coldown = cooldownTime;
		}
	}
	
	protected override void OnFollow()	{
        if (aiState == State.Chase) {
			_animator.SetInteger("State", 3);
			_animator.speed = 1.5f;
        }else{
			_animator.SetInteger("State", 2);
			_animator.speed = 1;
        }
        ChasePlayerStep();
    }

	protected override void OnDie() {
		audioSource.PlayOneShot(deathSound);
		_animator.SetInteger("State", 1000);
		_animator.speed = 1;
		phase = Phase.Death;
	}
	
	/// <summary>
	/// The flag is cleared only after aiState leaves Attack; while it is set, OnIdle and OnPatrol
	/// leave the animator alone.
	/// </summary>
	void EndAttackAnimation() {
		if(aiState != State.Attack)
			_attackAnimation = false;
	}
}
