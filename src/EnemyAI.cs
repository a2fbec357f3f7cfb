/*
 * Base enemy brain run as a per-frame state machine. UpdateAIState picks Attack, Chase/ChaseStuck,
 * Idle or Patrol from range and sight checks, then calls the matching virtual hook (OnAttack,
 * OnFollow, OnIdle, OnPatrol) for subclasses to override. In ShadowAI and ShadowWizardAI those
 * hooks call PatrolStep or ChasePlayerStep, which move the enemy along x and use CheckCollisions
 * to stop at walls and ledges. AIInit must run first so patrol limits have a start point. The idle
 * timers are shared by UpdateAIState, ResetIdleTime and the Force methods.
 */
using UnityEngine;

public class EnemyAI : Enemy {
	public GameObject DamageText;
	public GUIStyle DamageStyle;
	/// <summary>
	/// Recorded once by AIInit; both patrol limits are measured from it.
	/// </summary>
	private Vector3 startPosition;				// Стартовая позиция врага

	/// <summary>
	/// Counts down in unscaled time while patrolling; at zero the enemy switches to Idle.
	/// </summary>
	private float timeBeforeIdle;					// Время перед усыплением

	/// <summary>
	/// Remaining idle duration in seconds; when it reaches zero Idle returns to Patrol.
	/// </summary>
	private float idleTime;
	[HeaderAttribute("AI")]
	public float SeeAngle = 80f;
	/// <summary>
	/// Inside this radius the player is noticed outside the SeeAngle cone too, but still only
	/// within SeeDistance and with a clear line.
	/// </summary>
	public float HeardDistance = 6f;
	public float MinDelayBeforeIdle = 3f;
	public float MaxDelayBeforeIdle = 9f;
	public float MinIdleTime = 2f;
	public float MaxIdleTime = 4f;
	public float PatrolDistanceLeft = (float) 15;
	public float PatrolDistanceRight = (float) 15;
	public float PatrolSpeed = 4f;
	public float FollowSpeed = 4f;
	
	/// <summary>
	/// Reused buffer of probe origins: left/center/right x paired with top/center/near-bottom y of
	/// the renderer bounds.
	/// </summary>
	private Vector2[] ray_start = new Vector2[3];

	private bool DrawSeeLine;
	/// <summary>
	/// Angle and Distance keep the last values from SeePlayer; Angle is only refreshed while the
	/// player is within SeeDistance.
	/// </summary>
	public float Angle;
	public float Distance;
	Color SeeLineColor = Color.green;

	/// <summary>
	/// True when the enemy should stop walking forward. That happens when a 0.1-unit horizontal ray
	/// from the leading edge, cast at the top, the center or 0.1 above the bottom, hits FloorLayer.
	/// It also happens when a 0.3-unit downward ray from the leading bottom corner finds no floor,
	/// which is a ledge. Any direction other than -1 uses the right edge.
	/// </summary>
	protected bool CheckCollisions() { 
		bool collide;
		ray_start[0].x = _renderer.bounds.min.x;
		ray_start[1].x = _renderer.bounds.center.x;
		ray_start[2].x = _renderer.bounds.max.x;
		ray_start[0].y = _renderer.bounds.max.y;
		ray_start[1].y = _renderer.bounds.center.y;
		ray_start[2].y = _renderer.bounds.min.y + 0.1f;
		if (direction == - 1) {
			for(int i =0;i<3;i++) {
				Vector2 ray_temp = new Vector2(ray_start[0].x, ray_start[i].y);
				collide = (bool)Physics2D.Raycast(ray_temp, new Vector2(direction, 0), 0.1f, FloorLayer);
				if(collide) return true;
			}
			Vector2 ray_temp2 = new Vector2(ray_start[0].x, ray_start[2].y);
			collide = (bool)Physics2D.Raycast(ray_temp2,
				Vector2.down, 0.3f, FloorLayer);
			if(!collide) return true;
		} else {
			for(int i =0;i<3;i++) {
				Vector2 ray_temp = new Vector2(ray_start[2].x, ray_start[i].y);
				collide = (bool)Physics2D.Raycast(ray_temp, new Vector2(direction, 0), 0.1f, FloorLayer);
				if(collide) return true;
			}
			collide = (bool)Physics2D.Raycast(ray_start[2], Vector2.down, 0.3f, FloorLayer);
			if(!collide) return true;
		}
		return false;
	}

	// Проверка на наличие игрока в поле зрения
	protected bool SeePlayer() {
		float dist = Vector2.Distance(_renderer.bounds.center, _character.center);
		Distance = dist;
		if (dist < SeeDistance) {
			SeeLineColor = Color.green;
			DrawSeeLine = true;
			// Vector3.Angle is unsigned (0 to 180), so the cone spans SeeAngle on each side of
			// facing; with SeeAngle 80 a player directly behind (180) is noticed only inside
			// HeardDistance.
			Angle = Vector3.Angle(_character.center - _renderer.bounds.center,new Vector3(direction, 0, 0));
			if (Angle < SeeAngle || dist < HeardDistance) {
				SeeLineColor = Color.yellow;
				if (!IsHasObstacleBetween()) {
					SeeLineColor = Color.red;
					return true;
				}     
			}
		} else {
			DrawSeeLine = false;
		}

		return false;
	}

	// Проверка, находится ли персонаж в радиусе атаки
	protected bool InAttackRange(float additionalDist = 0.0f) {
		// additionalDist widens the range for one check only; a blocked line of sight cancels the
		// attack even at close range.
		return (Vector2.Distance( _renderer.bounds.center, _character.center) < AttackRange + additionalDist) && !IsHasObstacleBetween() ;
	}

	protected void AIInit()	{
		startPosition = _transform.position;
	}

	// Механика патрулирования
	protected void PatrolStep()	{
		if (state != Enemy.State.Patrol)
			return;

		// Walls and ledges flip direction before the distance limits are checked, so the move
		// below already goes the new way.
		if (CheckCollisions())
			SwapDirection();

		if (direction == -1) {
			// Distance is measured from the start point in any direction, so a slope or a push
			// also counts toward the limit; each limit holds on its own side of the start point.
			if (_transform.position.x < startPosition.x && Vector2.Distance(_transform.position, startPosition) > PatrolDistanceLeft) {
				SwapDirection();
			}
		}else{
			if (_transform.position.x > startPosition.x && Vector2.Distance(_transform.position, startPosition) > PatrolDistanceRight) {
				SwapDirection();
			}
		}
			
		_transform.Translate(new Vector2(PatrolSpeed *direction* Time.deltaTime, 0));
		
	}

	// Механика преследования игрока
	protected void ChasePlayerStep() {
		if (state != Enemy.State.Chase && state != Enemy.State.ChaseStuck)	
			return;

		// Only the horizontal sign toward the player is kept, so the chase never moves vertically;
		// forward.x is -1 or 1, or 0 when exactly aligned.
		Vector2 forward = new Vector2(_character.center.x - _transform.position.x,0).normalized;
	
		// A blocked path parks the enemy in ChaseStuck without moving; the first frame with a
		// clear path switches back to Chase and moves again.
		if (CheckCollisions()) {
			if (state != Enemy.State.ChaseStuck) {
				state = Enemy.State.ChaseStuck;
			}
		}else {
			state = Enemy.State.Chase;
			_transform.Translate(new Vector2(FollowSpeed * forward.x * Time.deltaTime,0));
		}
	}
	/// <summary>
	/// Priority each frame: Death stops everything, attack range beats sight, and sight beats the
	/// idle/patrol timers. Leaving Attack resets both timers and falls back to Patrol before sight
	/// is tested, so a still-visible player turns it into Chase on the same frame.
	/// </summary>
	protected void UpdateAIState () {
		if(state == Enemy.State.Death) return;
		if (InAttackRange()) {
			if (state != Enemy.State.Attack)
				state = Enemy.State.Attack;
			TurnToPlayer();
			OnAttack();
			
		} else {
			
			if(state == Enemy.State.Attack) {
				state = Enemy.State.Patrol;
				ResetIdleTime();
			}

			if (SeePlayer()) {
				if(state != Enemy.State.Chase && state != Enemy.State.ChaseStuck)
					state = Enemy.State.Chase;
				TurnToPlayer();
				OnFollow();
			}else {
				// Losing sight during a chase drops into Idle with a fresh random idle duration.
				if((state == Enemy.State.Chase)||(state == Enemy.State.ChaseStuck)) {
					state = Enemy.State.Idle;
					idleTime = (float)Random.Range(MinIdleTime, MaxIdleTime);
				}
				if (state == Enemy.State.Idle) {
					OnIdle();
					// Unscaled time keeps these timers running while Time.timeScale is 0.
					idleTime -= Time.unscaledDeltaTime;
					if(idleTime <= 0) {
							state = Enemy.State.Patrol;
						return;
						
					}
					return;
					
				} else {
					OnPatrol();
					timeBeforeIdle -= Time.unscaledDeltaTime;
					if (timeBeforeIdle <= 0) {
						state = Enemy.State.Idle;
						ResetIdleTime();
						return;
					}
				}
				
			}
			
		}
	}

	/// <summary>
	/// Rolls new random durations; with the defaults the enemy patrols 3 to 9 seconds, then idles 2
	/// to 4.
	/// </summary>
	private void ResetIdleTime() {
		idleTime = (float)Random.Range(MinIdleTime, MaxIdleTime);
		timeBeforeIdle = Random.Range(MinDelayBeforeIdle, MaxDelayBeforeIdle);
	}
	
	/// <summary>
	/// ForceIdle and ForcePatrol both reset the timers, so the forced state lasts a full random
	/// period.
	/// </summary>
	protected void ForceIdle() {
		ResetIdleTime();
		state = Enemy.State.Idle;
	}
	protected void ForcePatrol() {
		ResetIdleTime();
		state = Enemy.State.Patrol;
	}

	// Методы, которые переопределяются наследниками
	protected virtual void OnIdle ()	{}
	protected virtual void OnPatrol ()	{}
	protected virtual void OnFollow ()	{}
	protected virtual void OnAttack ()	{}

}
