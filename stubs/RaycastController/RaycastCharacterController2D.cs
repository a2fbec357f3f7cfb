// Stand-in for a raycast platformer-controller kit (outside code): the character controller, written
// from its callers in src/ (Character, CharacterAnimation, CharacterMobileInput, Platform2D and its
// subclasses, SlowMo). Only the members src/ calls, plus the settings the controller needs.
using UnityEngine;

/// <summary>
/// A small raycast platformer controller. Each frame, while controllerActive, it reads the
/// RaycastCharacterInput on its object (unless stunned or dead), applies gravity and moves the
/// character by rays cast from its BoxCollider2D against solidLayers: first sideways, then up or
/// down, so it stands on floors and stops at walls and ceilings. A Platform2D is one-way: it only
/// stops a fall onto its top. Standing on a Platform2D, the controller calls the platform's DoAction
/// every frame and rides it: the transform the platform's ParentOnStand returns becomes the
/// character's parent until the character leaves the platform.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class RaycastCharacterController2D : MonoBehaviour
{
    [Header("Movement")]
    public float runSpeed = 6f;
    public float jumpVelocity = 12f;
    public float gravity = 30f;
    public float maxFallSpeed = 18f;

    [Header("Collisions")]
    public LayerMask solidLayers;
    public float skinWidth = 0.02f;
    public float groundCheckDistance = 0.05f;
    public int raysPerSide = 3;

    // False leaves the character alone: no input, no gravity, no riding (knockback and teleport
    // move it themselves).
    public bool controllerActive = true;

    [SerializeField]
    private float timeDivider = 1f;

    // The divider of the live controller, so platforms step by the same FrameTime as the character.
    private static float frameDivider = 1f;

    private Vector3 velocity;
    private int currentDirection = 1;
    private CharacterState state = CharacterState.IDLE;
    private bool stunHeld;
    private float stunTimer;

    private bool grounded;
    private Collider2D groundCollider;
    private Collider2D dropCollider;
    private bool dropColliderSeen;

    private bool riding;
    private Transform parentBeforeRide;

    private BoxCollider2D box;
    private RaycastCharacterInput input;
    private RaycastCollider2D feet = new RaycastCollider2D();

    private struct RayResult
    {
        public bool hit;
        public float distance;
        public Collider2D collider;
    }

    /// <summary>
    /// Time.deltaTime / TimeDivider: the step characters and platforms move by this frame.
    /// </summary>
    public static float FrameTime
    {
        get { return Time.deltaTime / frameDivider; }
    }

    /// <summary>
    /// Divides the frame time (SlowMo sets it to the time scale so the character keeps its pace).
    /// </summary>
    public float TimeDivider
    {
        get { return timeDivider; }
        set
        {
            timeDivider = value;
            frameDivider = PositiveDivider(value);
        }
    }

    /// <summary>
    /// What the character moved with last frame, in units per second; setting it pushes the
    /// character (the sideways part is replaced by the input on the next frame).
    /// </summary>
    public Vector3 Velocity
    {
        get { return velocity; }
        set { velocity = value; }
    }

    public CharacterState State
    {
        get { return state; }
    }

    /// <summary>
    /// 1 (right) or -1 (left): the side of the last sideways input.
    /// </summary>
    public int CurrentDirection
    {
        get { return currentDirection; }
    }

    void Awake()
    {
        box = GetComponent<BoxCollider2D>();
        frameDivider = PositiveDivider(timeDivider);
    }

    public bool IsGrounded()
    {
        return grounded;
    }

    /// <summary>
    /// castNow true casts the ground rays now, reaching extraDistance further than the usual short
    /// ground check (so it also answers while the controller is inactive); false gives the result of
    /// the last frame's move.
    /// </summary>
    public bool IsGrounded(float extraDistance, bool castNow)
    {
        if (!castNow)
        {
            return grounded;
        }
        if (box == null)
        {
            box = GetComponent<BoxCollider2D>();
        }
        return CastVertical(box.bounds, 0f, -1f, groundCheckDistance + Mathf.Max(0f, extraDistance)).hit;
    }

    public void ForceSetCharacterState(CharacterState newState)
    {
        state = newState;
    }

    /// <summary>
    /// true stuns until Stun(false) releases it (a timed stun is released too).
    /// </summary>
    public void Stun(bool stunned)
    {
        stunHeld = stunned;
        if (!stunned)
        {
            stunTimer = 0f;
        }
        RefreshState();
    }

    /// <summary>
    /// Stuns for this many seconds of game time.
    /// </summary>
    public void Stun(float seconds)
    {
        stunTimer = Mathf.Max(0f, seconds);
        RefreshState();
    }

    public bool IsStunned()
    {
        return stunHeld || stunTimer > 0f;
    }

    void Update()
    {
        if (stunTimer > 0f)
        {
            stunTimer -= Time.deltaTime;
            if (stunTimer < 0f)
            {
                stunTimer = 0f;
            }
        }
        RefreshState();

        if (!controllerActive)
        {
            LeavePlatform();
            return;
        }

        float dt = FrameTime;
        if (dt <= 0f)
        {
            return;
        }

        if (input == null)
        {
            input = GetComponent<RaycastCharacterInput>();
        }

        bool canAct = input != null && state != CharacterState.DEATH && !IsStunned();
        float moveX = canAct ? Mathf.Clamp(input.x, -1f, 1f) : 0f;

        velocity.x = moveX * runSpeed;
        if (moveX > 0f)
        {
            currentDirection = 1;
        }
        else if (moveX < 0f)
        {
            currentDirection = -1;
        }

        Platform2D platform = grounded && groundCollider != null ? FindPlatform(groundCollider) : null;
        if (canAct && grounded && platform != null && input.dropFromPlatform)
        {
            // Falls through the platform it stands on: its collider is ignored until the feet
            // have passed its top.
            dropCollider = groundCollider;
            grounded = false;
            LeavePlatform();
        }
        else if (canAct && grounded && input.jumpButtonDown)
        {
            velocity.y = jumpVelocity;
            input.jumpButtonDown = false;
            grounded = false;
            LeavePlatform();
        }

        velocity.y -= gravity * dt;
        if (velocity.y < -maxFallSpeed)
        {
            velocity.y = -maxFallSpeed;
        }

        Move(velocity.x * dt, velocity.y * dt);
        StandOn(grounded && groundCollider != null ? FindPlatform(groundCollider) : null);
    }

    private void RefreshState()
    {
        if (state == CharacterState.DEATH)
        {
            return;
        }
        state = IsStunned() ? CharacterState.STUNNED : CharacterState.IDLE;
    }

    /// <summary>
    /// Moves sideways first, then up or down, each clipped by the nearest hit of its rays.
    /// </summary>
    private void Move(float dx, float dy)
    {
        Bounds b = box.bounds;
        int rays = Mathf.Max(2, raysPerSide);

        if (dx != 0f)
        {
            float dirX = Mathf.Sign(dx);
            float length = Mathf.Abs(dx) + skinWidth;
            float originX = dirX > 0f ? b.max.x - skinWidth : b.min.x + skinWidth;
            bool blocked = false;
            for (int i = 0; i < rays; i++)
            {
                float y = Mathf.Lerp(b.min.y + skinWidth, b.max.y - skinWidth, i / (float)(rays - 1));
                RayResult hit = Cast(new Vector2(originX, y), new Vector2(dirX, 0f), length, false);
                if (hit.hit)
                {
                    length = hit.distance;
                    blocked = true;
                }
            }
            if (blocked)
            {
                dx = (length - skinWidth) * dirX;
                velocity.x = 0f;
            }
        }

        // Standing still still casts down, so the ground is found every frame.
        float dirY = dy > 0f ? 1f : -1f;
        dropColliderSeen = false;
        RayResult hitY = CastVertical(b, dx, dirY, Mathf.Abs(dy));
        if (hitY.hit)
        {
            dy = (hitY.distance - skinWidth) * dirY;
            velocity.y = 0f;
        }
        if (dropCollider != null && (dirY > 0f || !dropColliderSeen))
        {
            // The feet are past the platform's top (or it fell away): it can be stood on again.
            dropCollider = null;
        }

        grounded = dirY < 0f && hitY.hit;
        groundCollider = grounded ? hitY.collider : null;

        Vector3 p = transform.position;
        transform.position = new Vector3(p.x + dx, p.y + dy, p.z);
    }

    /// <summary>
    /// Rides the platform it stands on, or leaves the one it rode.
    /// </summary>
    private void StandOn(Platform2D platform)
    {
        if (platform == null)
        {
            LeavePlatform();
            return;
        }

        platform.DoAction(feet, this);
        Transform parent = platform.ParentOnStand(this);
        if (parent == null)
        {
            LeavePlatform();
            return;
        }
        if (transform.parent != parent)
        {
            if (!riding)
            {
                parentBeforeRide = transform.parent;
                riding = true;
            }
            transform.SetParent(parent);
        }
    }

    private void LeavePlatform()
    {
        if (!riding)
        {
            return;
        }
        riding = false;
        transform.SetParent(parentBeforeRide);
        parentBeforeRide = null;
    }

    /// <summary>
    /// The nearest hit of the rays cast up (dirY 1) or down (-1) from the box b, shifted sideways by
    /// dx, reaching distance past the skin; each ray reaches only as far as the nearest hit so far.
    /// </summary>
    private RayResult CastVertical(Bounds b, float dx, float dirY, float distance)
    {
        int rays = Mathf.Max(2, raysPerSide);
        float originY = dirY > 0f ? b.max.y - skinWidth : b.min.y + skinWidth;
        RayResult nearest = new RayResult();
        float length = distance + skinWidth;
        for (int i = 0; i < rays; i++)
        {
            float x = Mathf.Lerp(b.min.x + skinWidth, b.max.x - skinWidth, i / (float)(rays - 1)) + dx;
            RayResult hit = Cast(new Vector2(x, originY), new Vector2(0f, dirY), length, dirY < 0f);
            if (hit.hit)
            {
                length = hit.distance;
                nearest = hit;
            }
        }
        return nearest;
    }

    /// <summary>
    /// The nearest solid hit along the ray, skipping the character's own collider, Platform2D
    /// colliders unless the ray goes down, and the platform being dropped through.
    /// </summary>
    private RayResult Cast(Vector2 origin, Vector2 direction, float length, bool down)
    {
        RayResult result = new RayResult();
        float travelled = 0f;
        for (int guard = 0; guard < 8 && travelled < length; guard++)
        {
            RaycastHit2D hit = Physics2D.Raycast(origin, direction, length - travelled, solidLayers);
            if (!hit)
            {
                return result;
            }

            Collider2D other = hit.collider;
            bool skip = other == box;
            if (!skip && FindPlatform(other) != null)
            {
                if (!down)
                {
                    skip = true;
                }
                else if (other == dropCollider)
                {
                    skip = true;
                    dropColliderSeen = true;
                }
            }

            if (!skip)
            {
                result.hit = true;
                result.distance = travelled + hit.distance;
                result.collider = other;
                return result;
            }

            // Casts on from just inside the skipped collider; a ray does not hit what it starts in.
            float step = hit.distance + 0.001f;
            travelled += step;
            origin += direction * step;
        }
        return result;
    }

    private static Platform2D FindPlatform(Collider2D other)
    {
        Transform t = other.transform;
        while (t != null)
        {
            Platform2D platform = t.GetComponent<Platform2D>();
            if (platform != null)
            {
                return platform;
            }
            t = t.parent;
        }
        return null;
    }

    private static float PositiveDivider(float value)
    {
        return value > 0f ? value : 1f;
    }
}
