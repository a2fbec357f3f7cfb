/*
 * Beam hazard that, while enabled, casts a ray from its transform along its z rotation. It draws a
 * line from the sprite's left edge to the hit point, using a separate LaserRay object created at
 * Start. An assigned Switch turns the beam and its line object on or off, and a player hit by the
 * ray takes damage every frame.
 */
using UnityEngine;

public class Laser : MonoBehaviour {

////////////////////////////////////////////////////////////////////////////////////////////////////////////

	[HeaderAttribute("Damage")]
	public float Damage = 10;
	public LayerMask Obstacles;
	public Material material;

	[HeaderAttribute("Controll")]
	public Switch _switch;
	public bool InstantKill;

	private Transform _transform;
	private LineRenderer _renderer;
	private SpriteRenderer _sprite;

	private bool bEnabled = true;
	
	private Vector2 direction;
	private float Rotation;
	private GameObject ray;
	
////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	void Start () {
		_transform = transform;
		_sprite = GetComponent<SpriteRenderer>();

		ray = new GameObject();
		ray.name = "LaserRay";

		_renderer = ray.AddComponent<LineRenderer>();
		_renderer.sortingOrder = 5;
		_renderer.castShadows = false;
		_renderer.receiveShadows = false;
		_renderer.material = material;
	}

	void OnEnable() {
		if(_switch != null) {
			_switch.OnSwitch += OnSwitch;
		}
	}

	void OnDisable() {
		if(_switch != null) {
			_switch.OnSwitch -= OnSwitch;
		}
	}
	
	void Update () {
		if(!bEnabled)
			return;

		// Вычисляем вектор и угол движения
		Rotation = 360f - _transform.localEulerAngles.z;
		// Converts degrees to radians; because the angle was negated, (cos, -sin) below gives the
		// transform's own heading, e.g. z = 90 becomes 270 degrees and direction (0, 1).
		Rotation = 0.0174532923847f * Rotation;

		// Разложение на 2D вектор
		if(Rotation!=0)
		{
			direction.x = Mathf.Cos(Rotation);
			direction.y = -Mathf.Sin(Rotation);
		}else{
			direction.x = 1;
			direction.y = 0;
		}

		// Установка позиции 1-й точки луча
		_renderer.SetPosition(0, new Vector2(_sprite.bounds.min.x, _sprite.bounds.center.y));

		// Попадание по цели
		RaycastHit2D target = Physics2D.Raycast(_transform.position, direction, 1000, Obstacles);
		// The end point moves only when the ray hits something on the Obstacles mask within 1000
		// units, so the player must be on that mask to be hurt.
		if(target) {
			_renderer.SetPosition(1, target.point);
			
			if(target.collider.CompareTag("Player")) {
				if(InstantKill) {
					target.collider.GetComponent<Character>().TakeDamagePercent(100f, true);
				} else {
					target.collider.GetComponent<Character>().TakeDamage(Damage, true, true, false);
				}
			}
		}
	}

	void OnSwitch(bool bOn) {
		bEnabled = bOn;

		if(bOn)	{
			ray.SetActive(true);
        }
		else {
			ray.SetActive(false);
		}
	}
}
