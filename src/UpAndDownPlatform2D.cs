/*
 * Moves a platform vertically between minHeight and maxHeight, pausing for delay seconds at each
 * end and at every y listed in Stops. Awake gives speed the sign of startDirection, and DoStart
 * turns it into the starting velocity, leaving speed as a plain magnitude. FixedUpdate snaps the
 * platform onto a stop or a limit, zeroes velocity and starts DoDelay, which later restores
 * velocity as direction times speed. While delayActive is set, stop checks and further delays are
 * held off. audioSource.loop being true means the moving sound is playing, so the stopping sound
 * fires once per approach and re-arms only when DoDelay restarts the loop.
 */
using System.Collections;
using UnityEngine;

public class UpAndDownPlatform2D : Platform2D
{
    [Header("Audio")]
    public AudioClip MovingSound;
    public AudioClip StopingSound;

    public enum eStartDirrection
    {
        UP,
        DOWN
    }

    public float maxHeight;
    public float minHeight;
    public float speed;
    public eStartDirrection startDirection;

    private Animator _animator;
    private AudioSource audioSource;
    private bool delayActive;
    public float delay = 3;
    private float stoppingDistance = 2.5f;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        // Scales with speed: a speed of 4 gives 2.5 units and a speed of 8 gives 5, so the
        // stopping sound starts earlier on faster platforms.
        stoppingDistance = 2.5f * (Mathf.Abs(speed) / 4);


        // Only the sign of speed is set here; its size is left as entered.
        switch (startDirection)
        {
            case eStartDirrection.UP:
                if (speed < 0)
                    speed *= -1;
            break;
            case eStartDirrection.DOWN:
                if (speed > 0)
                    speed *= -1;
            break;
        }

    }

    protected  override void  DoStart()
    {
        // Either branch sets velocity to the signed speed, and afterwards speed is never negative,
        // so DoDelay picks the direction only from x.
        if (speed < 0)
        {
            velocity = new Vector3(0, speed, 0);
            speed *= -1;
        }
        else
            velocity = new Vector3(0, speed, 0);
    }

    /// <summary>
    /// x is +1 to move up or -1 to move down.
    /// </summary>
    protected IEnumerator DoDelay(int x)
    {
        delayActive = true;
        _animator.StartPlayback();
        yield return new WaitForSeconds(delay);
        velocity = new Vector3(0, x * speed, 0);
        _animator.StopPlayback();
        // Looping the moving sound again sets loop true, which lets the stopping-sound checks fire
        // on the next approach.
        audioSource.Stop();
        audioSource.loop = true;
        audioSource.clip = MovingSound;
        audioSource.Play();

        // Nudges just over 0.1 units in the new travel direction so the platform leaves the 0.1 snap
        // window (0.1 itself lands inside it by float rounding) and isn't caught by the same stop again.
        myTransform.Translate(new Vector3(0, 0.11f*x, 0));
        delayActive = false;
    }

    void OnDisable()
    {
        audioSource.playOnAwake = true;
    }

    void FixedUpdate()
    {
        // Skipped during a delay, since the platform still sits inside the snap window of the stop
        // it just reached.
        if (!delayActive && Stops != null)
        {
            for (int i = 0; i < Stops.Length; i++)
            {
                float tmmp = Mathf.Abs(Stops[i] - myTransform.position.y);
                // Plays the stopping sound when a stop lies ahead within stoppingDistance in the
                // travel direction; stops behind the platform are ignored.
                if (velocity.y > 0 && audioSource.loop == true)
                {
                    if (Stops[i] - myTransform.position.y < stoppingDistance)
                        {
                        if (Stops[i] > myTransform.position.y)
                        {
                            audioSource.Stop();
                            audioSource.clip = StopingSound;
                            audioSource.loop = false;
                            audioSource.Play();
                        }
                    }
                }

                if (velocity.y < 0 && audioSource.loop == true)
                {
                    if (myTransform.position.y - Stops[i] < stoppingDistance)
                        {
                        if (Stops[i] < myTransform.position.y)
                        {
                            audioSource.Stop();
                            audioSource.clip = StopingSound;
                            audioSource.loop = false;
                            audioSource.Play();
                        }
                    }
                }

                // The direction is read before velocity is zeroed, so after the pause the platform
                // keeps going the way it came.
                if (tmmp < 0.1f)
                {
                    int x = (int)Mathf.Sign(velocity.y);

                    myTransform.position = new Vector3(myTransform.position.x, Stops[i], myTransform.position.z);
                    velocity = new Vector3(0, 0, 0);
                    StartCoroutine(DoDelay(x));
                }
            }
        }

        // Same one-shot stopping sound as for stops, here when nearing the height limits.
        if (velocity.y > 0 && audioSource.loop == true)
        {
            if (maxHeight - myTransform.position.y < stoppingDistance)
                {
                audioSource.Stop();
                audioSource.clip = StopingSound;
                audioSource.loop = false;
                audioSource.Play();
            }
        }

        if (velocity.y < 0 && audioSource.loop == true)
        {
            if (myTransform.position.y - minHeight < stoppingDistance)
                {
                audioSource.Stop();
                audioSource.clip = StopingSound;
                audioSource.loop = false;
                audioSource.Play();
            }
        }



        // An overshoot is clamped back to the limit, and the platform then waits and reverses: it
        // heads down from maxHeight and up from minHeight.
        if (myTransform.position.y > maxHeight)
        {
            myTransform.position = new Vector2(myTransform.position.x, maxHeight);
            velocity = new Vector3(0, 0, 0);
            _animator.SetBool("Reverse", false);
            // A delay started by a stop may already be running, and a second coroutine would
            // restore velocity twice.
            if(!delayActive)
                StartCoroutine(DoDelay(-1));
        }
        else if (myTransform.position.y < minHeight)
        {
            myTransform.position = new Vector2(myTransform.position.x, minHeight);
            velocity = new Vector3(0, 0, 0);
            _animator.SetBool("Reverse", true);
            if (!delayActive)
                StartCoroutine(DoDelay(1));
        }

    }

    /// <summary>
    /// Returns the platform itself as the parent for a standing character, which suggests the
    /// character then moves with it.
    /// </summary>
    public override Transform ParentOnStand(RaycastCharacterController2D character)
    {
        return myTransform;
    }
}
