/*
 * Applies simple gravity to a Rigidbody2D. Each frame it accelerates the body downward by Gravity,
 * capped at MaxFallSpeed. While the body falls, it casts a short ray straight down against
 * ObstacleLayers and zeroes vertical velocity on a hit, so the body rests on the ground. The
 * result is written straight to the Rigidbody's velocity in Update.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class CharacterPhysicsRaycast : MonoBehaviour 
{
    [Header("Gravity")]
    public float Gravity = 9f;
    public float MaxFallSpeed = 18f;
    public float GroundRayLen = 0.25f;

    [Header("Raycast settings")]
    public LayerMask ObstacleLayers;
    /// <summary>
    /// Set to true when a downward ray hits while the body is falling.
    /// </summary>
    bool onGround;
    private Transform _transform;
    private Rigidbody2D _rigidbody;
    private Vector2 _down;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        _rigidbody = GetComponent<Rigidbody2D>();
        _down = new Vector2(0, -1);
    }

    private void Update () 
    {
        // Horizontal velocity starts from zero every frame, so any horizontal motion set elsewhere
        // on the Rigidbody is overwritten; gravity adds to the fall speed up to MaxFallSpeed.
        Vector2 velocity = new Vector2(0, _rigidbody.velocity.y);
        velocity.y -= Gravity * Time.deltaTime;

        // With the defaults, fall speed grows by 9 per second until it reaches 18.
        if(velocity.y < -MaxFallSpeed)
        {
            velocity.y = -MaxFallSpeed;
        }

        // The ground check runs only while moving down, so a rising body is never stopped by it.
        if(velocity.y < 0)
        {
            if(CheckGroundCollision())
            {
                onGround = true;
                velocity.y = 0;
            }
        }

        _rigidbody.velocity = velocity;
	}

    private bool CheckGroundCollision()
    {
        bool collision = false;

        for (int i = 0; i < 3; i++)
        {
            // Casts from the transform's position, GroundRayLen units down. Any hit on
            // ObstacleLayers counts as ground.
            if (Physics2D.Raycast(transform.position, _down, GroundRayLen, ObstacleLayers))
                collision = true;
        }

        return collision;
    }
}
