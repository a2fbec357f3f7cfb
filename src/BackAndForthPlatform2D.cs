using UnityEngine;
using System.Collections;

//14/03/15 - Added a delay for the platforms, to allow it to alert of its movement.

public class BackAndForthPlatform2D : Platform2D
{
	//Boundaries
	public float leftBound;
	public float rightBound;

	//Patterns
	public float speed;

	public float delay = 3f;

	//Sounds
	[Header("Audio")]
	public AudioClip MovingSound;
	public AudioClip StopingSound;

	//Direction
	public enum eStartDirrection
	{
		LEFT,
		RIGHT,
	}
	
	public eStartDirrection startDirection = eStartDirrection.RIGHT;

	//private
	private Animator _animator;
	private AudioSource audioSource;

	private bool delayActive;
	private float stoppingDistance = 2.5f;


	
	private void Awake()
	{
		_animator = GetComponent<Animator>();
		audioSource = GetComponent<AudioSource>();

		// Scales with speed: speed 4 gives 2.5 units, speed 2 gives 1.25, so the stopping sound
		// starts about the same time before each halt.
		stoppingDistance = 2.5f * (Mathf.Abs(speed)/4); //Hardcoded ish.
		
		switch (startDirection)
		{
		case eStartDirrection.RIGHT:
			if (speed < 0) //Is set to left, change it to the right
				speed *= -1;
			break;
		case eStartDirrection.LEFT:
			if (speed > 0)
				speed *= -1;//Is set to right, change it to the left
			break;
		}
	}

	private void OnDisable()
	{
		audioSource.playOnAwake = true;
	}

	protected override void DoStart()
	{

		if (speed < 0) //Start at the maximum and then move osclattion until finished
		{
			velocity = new Vector3(speed, 0, 0);
			// Speed is kept positive from here on, so DoDelay takes its direction only from the
			// sign of x.
			speed *= -1;
		}
		else //Start by moving forward
		{
			velocity = new Vector3(speed, 0, 0);
		}


	}

    //This is very much a hardcoded effort to do a reverse effect on this platform so it ends exactly where it is supposed to and it looks
    //Like its reversing before hitting zero
	protected IEnumerator DoDelay(int x){

		// Set while parked, so the stop and bound checks on later frames do not start a second
		// delay.
		delayActive = true;
		_animator.StartPlayback();
		yield return new WaitForSeconds(delay);
		velocity = new Vector3(x * speed, 0, 0);
		_animator.StopPlayback();
		// Nudging 0.1 in the new direction leaves the distance to the stop no longer below 0.1, so
		// the same stop does not catch the platform again.
		myTransform.Translate(new Vector3(0.1f*x, 0, 0));
		audioSource.Stop();
		audioSource.clip = MovingSound;
		audioSource.loop = true;
		audioSource.Play();

		delayActive = false;
	}

	protected override void DoUpdate()
	{
		
		Move();

		//Stops at set positions

		//Move, if applicable, back
		if(Stops != null)
		for (int i = 0; i < Stops.Length; i++) {
			float d = Mathf.Abs(Stops[i] - myTransform.position.x);

			//Sound Control

			//The platform is moving to the right
			if(velocity.x > 0 && audioSource.loop) 
			{
				if (Stops[i] - myTransform.position.x < stoppingDistance)
				{
					if(Stops[i] > myTransform.position.x)
					{
						audioSource.Stop();
						audioSource.clip = StopingSound;
						audioSource.loop = false;
						audioSource.Play();
					}
				}
			}

			if (velocity.x < 0  && audioSource.loop) //The Platform is moving to the Left
			{
				if (myTransform.position.x - Stops[i] < stoppingDistance)
				{
					if(Stops[i] < myTransform.position.x)
					{
						audioSource.Stop();
						audioSource.clip = StopingSound;
						audioSource.loop = false;
						audioSource.Play();
					}
				}
			}

			if (d < .1f && !delayActive) {
				// Taken before velocity is zeroed, so after the pause the platform carries on the
				// way it was going.
				int delayDirectionModifier = (int)Mathf.Sign(velocity.x);

				velocity = new Vector3(0, 0, 0);
				myTransform.position = new Vector3(Stops[i], myTransform.position.y, myTransform.position.z);
				StartCoroutine(DoDelay(delayDirectionModifier));
			}
		}

		//If the Object Is close to boundaries
		
		//Right Boundary is close
		if(velocity.x > 0 && audioSource.loop)
		{
			if (rightBound - myTransform.position.x < stoppingDistance)
			{
				audioSource.Stop();
				audioSource.clip = StopingSound;
				audioSource.loop = false;
				audioSource.Play();
			}
		}

		if (velocity.x < 0 && audioSource.loop) //The Platform is moving to the Left
		{
			if (myTransform.position.x - leftBound < stoppingDistance)
			{
				audioSource.Stop();
				audioSource.clip = StopingSound;
				audioSource.loop = false;
				audioSource.Play();
			}
		}

			//Move, if applicable, back
			
			if (myTransform.position.x > rightBound) {
				velocity = new Vector3 (0, 0, 0);
				myTransform.position = new Vector2(rightBound, myTransform.position.y);
				_animator.SetBool("Reverse", false);
				// At the right end the platform waits, then heads left.
				if(!delayActive)
					StartCoroutine(DoDelay(-1));
			}
			else if (myTransform.position.x < leftBound) {
				velocity = new Vector3 (0, 0, 0);
				myTransform.position = new Vector2(leftBound, myTransform.position.y);
				_animator.SetBool("Reverse", true);
				if(!delayActive)
					StartCoroutine(DoDelay (1));
			}
	}
	
	public override Transform ParentOnStand (RaycastCharacterController2D character)
	{
		// Standing characters are parented to this transform so they ride along with it.
		return myTransform;
	}
}
