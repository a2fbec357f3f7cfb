/*
 * Drives a falling stalactite from a pool. Start picks one of five even animator states, and the
 * object then falls at a constant speed. The first trigger not exempted below stops it, plays its
 * sound, damages a player it struck and switches to the odd state after its variant. DestroyStal
 * picks a new variant and restores the speed before returning it to the pool.
 */
using UnityEngine;

public class Stal : MonoBehaviour
{
    public float Damage = 60;
    public float FallSpeed = 5;

    int AnimShift;
    Animator _animator;
    Transform _transform;
    SpriteRenderer _renderer;
    AudioSource _audioSource;
	PooledObject _po;

    Vector3 speed;

    void Start()
    {
		_po = GetComponent<PooledObject>();
        _transform = transform;
        _animator = GetComponent<Animator>();
        _renderer = GetComponent<SpriteRenderer>();
        _audioSource = GetComponent<AudioSource>();
        AnimShift = Random.Range(0, 5) * 2; 
        _animator.SetInteger("State", AnimShift); //0;2;4;6;8
        speed.y = -FallSpeed;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // These tags pass through without stopping the stalactite; once stopped, it hits nothing more.
        if (other.CompareTag("DontStopProjectiles") || other.CompareTag("Enemy") || speed.y == 0)
            return;

        speed.y = 0;
        _audioSource.Play();
        if (other.CompareTag("Player"))
        {
            Character character = other.GetComponent<Character>();
            character.TakeDamage(Damage, false);
        }

        _animator.SetInteger("State", AnimShift + 1);
    }

    void Update()
    {
		_transform.Translate(speed * Time.deltaTime);
    }

    void DestroyStal()
    {
		AnimShift = Random.Range(0, 5) * 2;
		_animator.SetInteger("State", AnimShift);
		speed.y = -FallSpeed;
		_po.Destroy();
    }
}
