/*
 * Base for moving platforms: Start caches the transform and then calls the DoStart hook, and each
 * frame Update calls DoUpdate, which by default calls Move to shift the platform by velocity
 * scaled by RaycastCharacterController2D.FrameTime. Subclasses override the hooks and the virtual
 * members; by default no axis or animation is overridden, standing characters are not parented,
 * and the reported state is IDLE.
 */
using UnityEngine;

public class Platform2D : MonoBehaviour
{
    /// <summary>
    /// UpAndDownPlatform2D reads each entry as a world y position at which the platform pauses.
    /// </summary>
    public float [] Stops;
    public Vector3 velocity
    {
        get;
        protected set;
    }

    public Transform myTransform
    {
        get;
        protected set;
    }

    public virtual bool overrideX
    {
        get { return false; }
    }

    public virtual bool overrideY
    {
        get { return false; }
    }

    public virtual bool overrideAnimation
    {
        get { return false; }
    }

    // Use this for initialization
    void Start()
    {
        // Cached before DoStart so that overrides can already use myTransform.
        myTransform = transform;
        DoStart();
    }

	// Update is called once per frame
	void Update ()
    {
        DoUpdate();
	}

    protected virtual void DoStart()
    {

    }

    protected virtual void Move()
    {
        // Translate with a single vector moves in the platform's local space.
        myTransform.Translate(velocity * RaycastCharacterController2D.FrameTime);
    }

    protected virtual void DoUpdate()
    {
        Move();
    }

    public virtual void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
    {

    }

    public virtual Transform ParentOnStand(RaycastCharacterController2D character)
    {
        return null;
    }

    public virtual CharacterState GetAnimationState(RaycastCharacterController2D character)
    {
        return CharacterState.IDLE;
    }

}
