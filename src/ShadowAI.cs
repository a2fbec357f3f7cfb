/*
 * Ghost-like EnemyAI enemy that fades out while idle and back in when it patrols, chases or
 * attacks, disabling its HitBox child while hidden. idlePhase guards the fade coroutines: Hide
 * starts only from Visible and Show only from Hidden, so a fade in progress is never restarted.
 * Its attack fires a five-fireball spread on a cooldown counted down in Update. Death plays a
 * sound, fades out, then destroys the object.
 */
using UnityEngine;
using System.Collections;

// AI "Тень"

public class ShadowAI : EnemyAI {
	
////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	[HeaderAttribute("Audio")]
	public AudioClip shootSound;
	public AudioClip deathSound;

	private IdlePhase idlePhase;		// фаза idle

	private bool _attackAnimation;		// Есть-ли анимация атаки?
	
	private float coldown;				// Задержка для проиграша анимации атаки

	private AudioSource audioSource;
	/// <summary>
	/// Current sprite opacity; 0.37 is the fully visible level Show fades back to.
	/// </summary>
	private float alpha = 0.37f;

	private enum IdlePhase { 
		Visible, 
		Hidden, 
		Disappear ,
		Appear 
	}
	
////////////////////////////////////////////////////////////////////////////////////////////////////////////

	void Update () {

		// The cooldown ticks in unscaled time before the AI decides, so OnAttack sees this frame's
		// value.
		if(coldown>0)	coldown -= Time.unscaledDeltaTime;	

		UpdateAIState();
	}
	
	protected override void OnAwake() {
		AIInit();
		audioSource = GetComponent<AudioSource>();
	}

///////////////////////////////////////////
// -----
	IEnumerator Hide() {
		idlePhase = IdlePhase.Disappear;
		// Steps 0.0111 every 0.01 s: from 0.37 that is 34 steps, so the fade takes at least about
		// a third of a second.
		while(alpha > 0f) {
			yield return new WaitForSeconds(.01f);
			alpha -= 0.0111f;
						
			if(alpha<0f) alpha = 0;
						
			_renderer.color = new Color(_renderer.color.r, _renderer.color.g, _renderer.color.b, alpha);
		}
		idlePhase = IdlePhase.Hidden;

		transform.FindChild("HitBox").gameObject.SetActive(false);
	}
// -----
	
// -----
	IEnumerator Death() {
		audioSource.PlayOneShot(deathSound);
		// Fading starts only after the death sound finishes; at 0.0074 per step, going from 0.37
		// takes about 50 steps.
		while(audioSource.isPlaying) {
			yield return null;
		}

		while(alpha > 0f)
		{
			yield return new WaitForSeconds(.01f);
			alpha -= 0.0074f;
						
			if(alpha<0f) alpha = 0;
						
			_renderer.color = new Color(_renderer.color.r, _renderer.color.g, _renderer.color.b, alpha);
		}
		DestroyObject();
	}
// -----
	
// -----
	IEnumerator Show ()	{
		idlePhase = IdlePhase.Appear;
		while(alpha < 0.37f) {
			yield return new WaitForSeconds(.01f);
			alpha += 0.0111f;
			
			if(alpha > 0.37f)	alpha = 0.37f;
			
			_renderer.color = new Color(_renderer.color.r, _renderer.color.g, _renderer.color.b, alpha);
		}
		idlePhase = IdlePhase.Visible;

		transform.FindChild("HitBox").gameObject.SetActive(true);
	}
// -----
///////////////////////////////////////////

	protected override void OnIdle () {
		_animator.SetInteger("State", 0);
		_animator.speed = 1;
		
		if(idlePhase == IdlePhase.Visible) {
			StartCoroutine(Hide());
		}
	}
		
	protected override void OnPatrol () {
		if(idlePhase == IdlePhase.Hidden)	StartCoroutine(Show());

		if(!_attackAnimation) {
			_animator.SetInteger("State", 1);
			_animator.speed = 1;
		}

		PatrolStep();
	}

	/// <summary>
	/// Rotates vec's direction counterclockwise by angle degrees and returns a unit vector,
	/// dropping vec's length; e.g. (1, 0) by 90 gives (0, 1).
	/// </summary>
	Vector2 RotateVector(Vector2 vec, float angle)	{
		Vector2 tmpVector = vec.normalized;

		// Угол в радианах
		float _radians = angle * Mathf.Deg2Rad;

		// Косинус и синус
		float cos_ = Mathf.Cos(_radians);
		float sin_ = Mathf.Sin(_radians);

		// Вычисление нового вектора
		float new_x = (tmpVector.x * cos_) - (tmpVector.y * sin_);
		float new_y = (tmpVector.x * sin_) + (tmpVector.y * cos_);

		tmpVector.x = new_x;	tmpVector.y = new_y;

		return tmpVector.normalized;
	}

	protected override void OnAttack () {
		if(idlePhase == IdlePhase.Hidden) StartCoroutine(Show());
		TurnToPlayer();

		if(coldown <= 0) {
			audioSource.PlayOneShot(shootSound);
			
			_animator.SetInteger("State", 2);
			_animator.speed = 1;
			
			GameObjectsPool fireballPool = GameObject.Find("FireballPool").GetComponent<GameObjectsPool>();
			float dmg = Random.Range(damageMin, damageMax);
			Fireball_2 tmp;
			Vector2 TargetVector = _character.transform.position - _transform.position;

			// Five shots at -20, -10, 0, 10 and 20 degrees around the line to the player, all
			// sharing one damage roll; multiplying by direction mirrors the spread when facing
			// left.
			for(int i = -20; i <= 20; i+=10) {
				tmp = fireballPool.GetObject(transform.position.x + 1.5f * direction, _renderer.bounds.center.y).GetComponent<Fireball_2>();
				tmp.isEnemy = true;
				tmp.damage = dmg;
				tmp.SetDirection(RotateVector(TargetVector, direction * i));
			}
			
			coldown = cooldownTime;
		}
	}
	
	protected override void OnFollow()	{
		if(idlePhase == IdlePhase.Hidden) StartCoroutine(Show());
        // Full chase walks at 1.5 animation speed; ChaseStuck shows the idle pose while
        // ChasePlayerStep keeps the enemy in place.
        if (aiState == State.Chase) {
			_animator.SetInteger("State", 1);
			_animator.speed = 1.5f;
        }else{
			_animator.SetInteger("State", 0);
            _animator.speed = 1;
        }
        ChasePlayerStep();
    }

	protected override void OnDie () {
		_animator.SetInteger("State", 0);
		_animator.speed = 1;
		StartCoroutine(Death());
	}

	void EndAttackAnimation() {
		_animator.SetInteger("State", 0);
		_animator.speed = 1;
		_attackAnimation = false;
	}
}
