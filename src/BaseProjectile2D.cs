using UnityEngine;

/// <summary>
/// A pooled shot: flies along direction at Speed units per second and, on a trigger contact, asks
/// OnHit whether it is spent; a spent shot goes back to its pool.
/// </summary>
[RequireComponent(typeof(PooledObject))]
public abstract class BaseProjectile2D : MonoBehaviour
{
    public float damage;
    public bool isEnemy;
    public float Speed = 10f;
    public Vector2 direction = new Vector2(1, 0);

    // Knockback given to the character hit: Throwable pushes only when AddImpulse is set.
    public bool AddImpulse;
    public float ImpulseForce = 1f;

    private PooledObject _pooledObject;
    private Transform _transform;

    void Awake()
    {
        _pooledObject = GetComponent<PooledObject>();
        _transform = transform;
    }

    public void SetDirection(Vector2 dir)
    {
        // Normalised, so the speed does not depend on the length the caller passes.
        direction = dir.normalized;

        // The sprite faces the side it flies to.
        Vector3 scale = _transform.localScale;
        scale.x = direction.x < 0 ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
        _transform.localScale = scale;
    }

    public void SetDirection(float x, float y)
    {
        SetDirection(new Vector2(x, y));
    }

    void Update()
    {
        _transform.position += (Vector3)(direction * Speed * Time.deltaTime);
    }

    /// <summary>
    /// Returns true when the shot is spent (it hit something that stops it), false to fly on.
    /// </summary>
    protected abstract bool OnHit(Collider2D other);

    void OnTriggerEnter2D(Collider2D other)
    {
        // Back in the pool the shot is inactive, so it gets no more contacts.
        if (OnHit(other))
        {
            _pooledObject.Destroy();
        }
    }
}
