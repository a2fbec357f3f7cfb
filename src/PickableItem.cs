/*
 * Base for items collected by touching them. OnPickup decides whether the pickup happens; on
 * success, an optional animation is spawned under the character and the item is deactivated. After
 * 1.2 seconds the item falls at FallSpeed until one of three downward rays, cast from its left
 * edge, centre and right edge, hits the Floor layer.
 */
using UnityEngine;

public abstract class PickableItem : MonoBehaviour {
	public GameObject PickupAnimation;
	public Transform myTransform;
	public int AnimationId;
	public float FallSpeed = 5f;
	public LayerMask Floor;
	protected Character character;
	protected Inventory characterInventory;

	private GameObject _gameObject;
	private SpriteRenderer _renderer;
	private Animator _animator;
	private float halfHeight;
	private Vector3 gravityVector = new Vector3(0, -1, 0);
	private Vector3 speed;
	private bool onGround = false, activateGravity = false;
	private float timeBeforeGravity = 1.2f;

	private void Awake() {
		character = FindObjectOfType<Character>();
		// Takes the first Character found in the scene; subclasses act on it and on its Inventory.
		characterInventory = character.GetComponent<Inventory>();
		_renderer = GetComponent<SpriteRenderer>();

		_animator = GetComponent<Animator>();
		if(_animator != null)
			_animator.enabled = false;

		OnAwake();

		_gameObject = this.gameObject;

		// Rays start at the vertical centre, so halfHeight plus 0.01 reaches just past the
		// sprite's bottom edge.
		halfHeight = (_renderer.bounds.max.y - _renderer.bounds.min.y) / 2f;
	}

	private void OnTriggerEnter2D(Collider2D collider) {
		if(collider.tag == "Player") {
			// A false result leaves the item active, so it can be tried again on the next entry.
			if (!OnPickup())
				return;

			if(PickupAnimation != null) {
				GameObject a = Instantiate(PickupAnimation) as GameObject;
				a.GetComponent<Animator>().SetInteger("Animation", AnimationId);
				a.transform.SetParent(character.transform);
			}
			_gameObject.SetActive(false);
		}
	}

	private void Update() {
		if(!onGround) {
			if(!activateGravity) {
				timeBeforeGravity -= Time.deltaTime;
				if(timeBeforeGravity <= 0) {
					activateGravity = true;
				}
			}
			else {
				speed.y = -FallSpeed;
				if( Physics2D.Raycast(new Vector2(_renderer.bounds.min.x, _renderer.bounds.center.y), gravityVector, halfHeight + 0.01f, Floor) ) {
					speed.y = 0;
				}
				if( Physics2D.Raycast(new Vector2(_renderer.bounds.center.x, _renderer.bounds.center.y), gravityVector, halfHeight + 0.01f, Floor) ) {
					speed.y = 0;
				}
				if( Physics2D.Raycast(new Vector2(_renderer.bounds.max.x, _renderer.bounds.center.y), gravityVector, halfHeight + 0.01f, Floor) ) {
					speed.y = 0;
				}

				// onGround is set only when an Animator exists. Without one, the rays are still
				// cast every frame with speed zero.
				if(_animator != null && speed.y == 0) {
					_animator.enabled = true;
					onGround = true;
				}

				// speed.y is zero here if any ray hit, so the item stops on the floor.
				myTransform.Translate(speed * Time.deltaTime);
			}
		}
	}

	protected virtual void OnAwake() {
	}
	protected abstract bool OnPickup();
}
