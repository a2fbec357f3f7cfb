using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;

/// <summary>
/// Enemy that chases or returns along A* paths while the player is within LostDistance, stopping to
/// attack at AttackRange.
/// </summary>
public class EnemyPathfindingAI : Enemy {
	
////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public float distanceToNextWaypoint = .5f;
	public float PathSearchTime = .5f;
	public float ChaseSpeed = 4;

	protected Vector2 velocity;

	private int currentWaypoint;
	private Path path;
	private Vector3 destination;

	private Seeker seeker;

	private bool pathfindingRunned;

	protected override void OnAwake() {
		base.OnAwake();
		seeker = GetComponent<Seeker>();
	}
	
	/// <summary>
	/// Asks for a new path at most once per PathSearchTime, and only when the destination has
	/// moved. The loop ends once the state is neither Chase nor Return.
	/// </summary>
	IEnumerator FindPath()	{
		pathfindingRunned = true;

		Vector3 lastDestination = destination;						// Переменная для определения изменения цели
		while(state == State.Chase || (state == State.Return)) {
			yield return new WaitForSeconds(PathSearchTime);		// Пауза PathSearchTime секунд	

			if(lastDestination != destination) {
				lastDestination = destination;						// Обновление данных
				seeker.StartPath(transform.position, destination, OnPathComplete);
			}
		}

		pathfindingRunned = false;
	}


	// Колбек окончания поиска пути
	void OnPathComplete(Path p)	{
		if(!p.error) {		// Проверка на ошибки
			path = p;		// Кэший нового пути
			// Waypoint 0 is the enemy's own position, so following starts at index 1. A path with
			// a single point starts at that point and ends on the next UpdateMovement.
			currentWaypoint = Mathf.Min(1, p.vectorPath.Count - 1);	// На пути 0 - позиция врага, потому переходим к точке 1
		}else{
			Debug.Log("Error path finding !");
		}
	}

	protected void StartPathfinding()	{				// Запуск поиска пути
		// The flag stops a second search loop from starting while one is already running.
		if(!pathfindingRunned) {
			seeker.StartPath(transform.position, destination, OnPathComplete);
			StartCoroutine(FindPath());
		}
	}

	protected void SetDestination(Vector3 destination)	{
		this.destination = destination;
	}


	void Update() {
		float destDistance = Vector3.Distance(_transform.position, destination);
		
		switch(state) {
		case State.Idle:		// Сон
			OnIdle();
			return;

		case State.Chase:		// Преследование
			// Chase and Attack compare against destination, so a subclass must keep calling
			// SetDestination with the player's position.
			if(destDistance <= AttackRange) {
				state = State.Attack;
					velocity = new Vector2(0, 0);
				return;
			} else if(destDistance > LostDistance) {
				state = State.Return;
				return;
			} else {
				TurnToPlayer();
					OnChase();
			}
			break;
		
		case State.Return:
			// Within 0.8 units of the spawn point the enemy is snapped there, so it does not keep
			// circling the last waypoint.
			if(destDistance < 0.8f)	// Дошли до спавна
			{
				_rigidbody.MovePosition(destination);
				velocity = new Vector2(0, 0);
				state = State.Idle;
					return;
			}

			UpdateDirection();
			OnReturn();
			break;

		case State.Attack:
			if(destDistance > AttackRange) {
					state = State.Chase;
				return;
			}

			TurnToPlayer();
			OnAttack();
			break;
		}

		// Velocity is set in FixedUpdate but applied here each frame, scaled by frame time.
		_transform.Translate(velocity * Time.deltaTime);
	}

	protected void UpdateMovement() {
		if(path == null || (state != State.Chase && state != State.Return))
			return; 

		// Вычисление передвижения
		Vector2 direction = ((Vector2) path.vectorPath[currentWaypoint] - (Vector2) transform.position).normalized;
		velocity = direction * ChaseSpeed;

		// Проверка на достижение точки waypoint
		if(Vector2.Distance(path.vectorPath[currentWaypoint], transform.position) < distanceToNextWaypoint) {
			currentWaypoint++;

			if(currentWaypoint >= path.vectorPath.Count) { // Путь до конца
				path = null;
				velocity = new Vector2(0, 0);
			}
		}
	}

	void FixedUpdate() {
		if(state != State.Chase && state != State.Return) return; // Бросить, если в простое
        UpdateMovement();
	}
	
	
////////////////////////////////////////////////////////////////////////////////////////////////////////////

	// Методы, которые переопределяются наследниками
    protected virtual void OnAttack()	{}
	protected virtual void OnChase()	{}  
	protected virtual void OnReturn()	{}  
	protected virtual void OnIdle()		{}  
	protected virtual void OnDeath()	{}
    
}
