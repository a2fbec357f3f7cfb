/*
 * Shakes the screen through Earthquake and rains stalactites and rocks from two child pools while
 * the player is inside the zone's trigger, or for a set time after Start(float) is called. Each
 * pool has its own spawn timer, and each object appears at a random x across the top edge of the
 * zone's box collider.
 */
using UnityEngine;

public class EarthquakeZone : MonoBehaviour
{
	public float DelayBeforeSpawn = 0.25f;
    public float DelayBeforeSpawn2 = 0.1f;
	public float EarthquakeForce = 0.1f;
	float spawnTimer;
	float spawnTimer2;
	bool zoneActive;
	float duration;

	public bool activateByTrigger = true;
    public bool playSound = true;
	Earthquake _earthquake;
	GameObjectsPool _stalPool;
    GameObjectsPool _rockPool;
	float SpawnMinX;
	float SpawnMaxX;
	float SpawnY;

	void Start()
	{
		_earthquake = FindObjectOfType<Earthquake>();
		_stalPool = transform.FindChild("StalactitePool").GetComponent<GameObjectsPool>();
        _rockPool = transform.FindChild("RocksPool").GetComponent<GameObjectsPool>();

		// Spawn bounds are read once here, so moving or resizing the collider later does not
		// change them.
		BoxCollider2D collider = GetComponent<BoxCollider2D>();
		SpawnMinX = collider.bounds.min.x;
		SpawnMaxX = collider.bounds.max.x;
		SpawnY = collider.bounds.max.y;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (!activateByTrigger) return;

		if (other.CompareTag("Player"))
		{
			_earthquake.Shake(EarthquakeForce, true);
			zoneActive = true;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (!activateByTrigger) return;

		if (other.CompareTag("Player"))
		{
			_earthquake.StopShake();
			zoneActive = false;
		}
	}

	void Update()
	{
		if (zoneActive || duration > 0)
		{
			if (duration > 0)
				duration -= Time.deltaTime;

			if (spawnTimer <= 0)
			{
				GameObject obj = _stalPool.GetObject();
				// The timer is reset only when the pool returned an object, so an empty pool is
				// asked again next frame.
				if (obj != null)
				{
					obj.transform.position = new Vector3(Random.Range(SpawnMinX, SpawnMaxX), SpawnY, obj.transform.position.z);
					spawnTimer = DelayBeforeSpawn;
				}
			}
			else
			{
				spawnTimer -= Time.deltaTime;
			}

            if (spawnTimer2 <= 0)
            {
                GameObject obj = _rockPool.GetObject();
                if (obj != null)
                {
                    obj.transform.position = new Vector3(Random.Range(SpawnMinX, SpawnMaxX), SpawnY, obj.transform.position.z);
                    spawnTimer2 = DelayBeforeSpawn2;
                }
            }
            else
            {
                spawnTimer2 -= Time.deltaTime;
            }
		}
	}

	/// <summary>
	/// Overload beside Unity's parameterless Start; it runs the spawner and a timed shake for
	/// duration seconds without needing the trigger.
	/// </summary>
	public void Start(float duration)
	{
		this.duration = duration;
        _earthquake.Shake(EarthquakeForce, duration, playSound);

	}
}
