/*
 * Drives falling debris taken from a pool. Start picks a random sprite, fall speed and sorting
 * order, and each frame a downward raycast checks whether the bottom edge reaches the floor. On
 * contact it picks a new sprite and speed, because Start runs only once per component, and it goes
 * back to the pool.
 */
using UnityEngine;

public class Rock : MonoBehaviour
{
	public LayerMask FloorLayer;

	public float MinFallSpeed = 8;
	public float MaxFallSpeed = 12;

	public Sprite[] Textures;

	float halfSprite;
	float fallSpeed;

	PooledObject _po;
	SpriteRenderer _renderer;
	Transform _transform;

	void Start()
	{
		_transform = transform;
		_po = GetComponent<PooledObject>();
		_renderer = GetComponent<SpriteRenderer>();
		// Random.Range with ints excludes the max, so any texture can be picked.
		_renderer.sprite = Textures[Random.Range(0, Textures.Length)];

		halfSprite = _renderer.bounds.center.y - _renderer.bounds.min.y;
		fallSpeed = Random.Range(MinFallSpeed, MaxFallSpeed);

		_renderer.sortingOrder = Random.Range(2, 5);
	}

	void Update()
	{
		float distance = fallSpeed * Time.deltaTime;
		RaycastHit2D hit = Physics2D.Raycast(_renderer.bounds.center, new Vector2(0, -1), distance + halfSprite, FloorLayer);
		if (hit)
		{
			_renderer.sprite = Textures[Random.Range(0, Textures.Length - 1)];
			fallSpeed = Random.Range(MinFallSpeed, MaxFallSpeed);

			_po.Destroy();
		}

		_transform.Translate(0, -distance, 0);
	}
}
