/*
 * Turns touch-button events and keyboard or gamepad state into the per-frame x, y and jump fields
 * of RaycastCharacterInput. The TouchControls handlers, subscribed in OnEnable and removed in
 * OnDisable, only latch booleans. Update clears the output fields every frame and rebuilds them
 * from those latches combined with the Input axes and buttons. BlockInput gates both paths: the
 * handlers ignore events, and Update returns right after the reset, leaving no movement.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterMobileInput : RaycastCharacterInput
{
	public	bool	alwaysRun;
	public	bool	jumpAndDownForDrop;
	public	Vector3	HaloLeftOffset;
	public	Vector3	HaloRightOffset;

	private	bool	right;
	private	bool	left;
	private	bool	jump;
	private	bool	fire;
	private	bool	jumpDown;

	private	bool	blockInput;
	private	RaycastCharacterController2D controller;
	private	BaseWeapon	weapon;
	public	int		movingDirection;
	private	Pause	_pause;
	private GameObject _halo;

	public delegate void VoidEventType();
	public event VoidEventType OnUse = delegate() {};

	/// <summary>
	/// Edge detector for the touch jump. It returns true only the first time jump is seen held, and
	/// jumpDown stays set until OnJumpUp clears it, so holding the button gives one press.
	/// </summary>
	private bool isJumpDown()
	{
		if (jump == true && jumpDown == false)
		{
			jumpDown = true;
			return true;
		}
		return false;
	}

	void Start()
	{
		controller		= GetComponent<RaycastCharacterController2D>();
		weapon			= GetComponent<BaseWeapon>();
		movingDirection	= 1;
		_pause			= FindObjectOfType<Pause>();
		_halo			= transform.FindChild("Halo").gameObject;
	}

	void OnEnable ()
	{
		TouchControls.Instance.OnBackwardDown	+= OnLeftDown;
		TouchControls.Instance.OnBackwardUp		+= OnLeftUp;
		TouchControls.Instance.OnForwardDown	+= OnRightDown;
		TouchControls.Instance.OnForwardUp		+= OnRightUp;
		TouchControls.Instance.OnJumpDown		+= OnJumpDown;
		TouchControls.Instance.OnJumpUp			+= OnJumpUp;
		TouchControls.Instance.OnFireDown		+= OnFireDown;
		TouchControls.Instance.OnFireUp			+= OnFireUp;
	}
	
	void OnDisable ()
	{
		TouchControls.Instance.OnBackwardDown	-= OnLeftDown;
		TouchControls.Instance.OnBackwardUp		-= OnLeftUp;
		TouchControls.Instance.OnForwardDown	-= OnRightDown;
		TouchControls.Instance.OnForwardUp		-= OnRightUp;
		TouchControls.Instance.OnJumpDown		-= OnJumpDown;
		TouchControls.Instance.OnJumpUp			-= OnJumpUp;
		TouchControls.Instance.OnFireDown		-= OnFireDown;
		TouchControls.Instance.OnFireUp			-= OnFireUp;
	}

	/// <summary>
	/// Clears every touch latch, including the jump edge flag.
	/// </summary>
	public void Reset()
	{
		right	= left = jump = fire = jumpDown = false;
	}

	private void DebugGamePad()
	{
		// Logs presses of buttons 0 to 19 on joysticks 1 to 8, and Update calls it on every frame.
		for (int i = 0; i <= 19; i++)
		{
			if (Input.GetKeyDown("joystick 1 button " + i))
			{
				print("joystick 1 button " + i);
			}
			if (Input.GetKeyDown("joystick 2 button " + i))
			{
				print("joystick 2 button " + i);
			}
			if (Input.GetKeyDown("joystick 3 button " + i))
			{
				print("joystick 3 button " + i);
			}
			if (Input.GetKeyDown("joystick 4 button " + i))
			{
				print("joystick 4 button " + i);
			}
			if (Input.GetKeyDown("joystick 5 button " + i))
			{
				print("joystick 5 button " + i);
			}
			if (Input.GetKeyDown("joystick 6 button " + i))
			{
				print("joystick 6 button " + i);
			}
			if (Input.GetKeyDown("joystick 7 button " + i))
			{
				print("joystick 7 button " + i);
			}
			if (Input.GetKeyDown("joystick 8 button " + i))
			{
				print("joystick 8 button " + i);
			}
		}
	}

	void Update()
	{
		DebugGamePad();
		// The outputs are zeroed first, so the early return below leaves the character with no
		// movement or jump input.
		jumpButtonHeld = false;
		jumpButtonDown = false;
		swimButtonDown = false;
		dropFromPlatform = false;
		x = 0;
		y = 0;

		// Escape is checked before the block test, so pause still opens while input is blocked or
		// the character is stunned.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			_pause.OnPause();
		}

		if (blockInput || controller.State == CharacterState.STUNNED)
		{
			return;
		}

		if (fire == true || Input.GetButton("Fire"))
		{
			weapon.Fire();
		}

		// When both are held, right wins over left. Walking x is ±0.5; alwaysRun or Shift doubles
		// it to ±1.
		if (right == true || Input.GetAxis("DPadX") > 0.0f)
		{
			x = 0.5f;
			movingDirection = 1;
			_halo.transform.localPosition = HaloRightOffset;
		}
		else if (left == true || Input.GetAxis("DPadX") < 0.0f)
		{
			x = -0.5f;
			movingDirection = -1;
			_halo.transform.localPosition = HaloLeftOffset;
		}

		if (alwaysRun|| Input.GetKey(KeyCode.LeftShift))
		{
			x *= 2;
		}

		// Up and down come only from the arrow keys; there is no touch path for them.
		if (Input.GetKey("up"))
		{
			y = 1;
		}
		else if (Input.GetKey("down"))
		{
			y = -1;
			// With jumpAndDownForDrop off, holding down alone drops through platforms. With it on,
			// the drop needs a jump press while down is held, as handled below.
			if (jumpAndDownForDrop == false)
			{
				dropFromPlatform = true;
			}
		}

		if (jump == true || Input.GetButton("Jump"))
		{
			jumpButtonHeld = true;
			// A press counts once, through isJumpDown for touch or GetButtonDown for the Jump
			// button; continued holding only sets jumpButtonHeld. swimButtonDown is raised on each
			// press, even when the press became a platform drop.
			if (isJumpDown() || Input.GetButtonDown("Jump"))
			{
				if (jumpAndDownForDrop == true && Input.GetKey("down"))
				{
					dropFromPlatform = true;
				}
				else
				{
					jumpButtonDown = true;
				}

				swimButtonDown = true;
			}
			else
			{
				jumpButtonDown = false;
				swimButtonDown = false;
			}
		}
		else
		{
			jumpButtonDown = false;
			swimButtonDown = false;
		}
	}

	//--------
	// Events
	//--------
	public void OnLeftDown()
	{
		// Events that arrive while blocked are dropped, so a release during a block leaves its
		// button latched until the next matching event or Reset.
		if (blockInput == true)
		{
			return;
		}
		left = true;
	}

	public void OnLeftUp()
	{
		if (blockInput == true)
		{
			return;
		}
		left = false;
	}

	public void OnRightDown()
	{
		if (blockInput == true)
		{
			return;
		}
		right = true;
	}

	public void OnRightUp()
	{
		if (blockInput == true)
		{
			return;
		}
		right = false;
	}

	public void OnJumpDown()
	{
		if (blockInput == true)
		{
			return;
		}
		jump = true;
	}

	public void OnJumpUp()
	{
		if (blockInput == true)
		{
			return;
		}
		jump = false;
		// Re-arms the edge detector so the next touch counts as a new press.
		jumpDown = false;
	}

	public void OnFireDown()
	{
		if (blockInput == true)
		{
			return;
		}
		fire = true;
	}

	public void OnFireUp()
	{
		if (blockInput == true)
		{
			return;
		}
		fire = false;
	}

	/// <summary>
	/// This only gates input and leaves the latches as they are; Reset is what clears held buttons.
	/// </summary>
	public void BlockInput(bool bBlock)
	{
		blockInput = bBlock;
	}
}
