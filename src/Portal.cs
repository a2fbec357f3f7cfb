/*
 * A usable spot that, while active, teleports the character to a target transform or a fixed
 * location, or loads a scene by index, depending on Mode. An optional Switch toggles IsActive.
 * When inactive, the use button shows NoPowerIcon and the animator is frozen at speed zero; the
 * saved speed is restored when power returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class Portal : Interactable {
	public enum Target { Target, Location, Level };

	public Target Mode;
	public Transform target;
	public Vector3 location;
	public int Level;
	public bool IsActive = true;
	[Header("[ Sprites ]")]
	public Sprite UseIcon;
	public Sprite NoPowerIcon;

	public Switch PortalSwitch;

	private Character character;
	private float savedSpeed;
	private Animator _animator;

	protected override void OnAwake() {
		base.OnAwake();

		_animator = GetComponent<Animator>();
		// Saved before any freeze so that OnSwitch can restore it.
		savedSpeed = _animator.speed;

		if(!IsActive) {
			UseButton.GetComponent<Button>().image.overrideSprite = NoPowerIcon;
			_animator.speed = 0;
		}
	}

	private void OnEnable() {
		// Subscribed only while enabled, so a disabled portal ignores switch changes.
		if(PortalSwitch != null)
			PortalSwitch.OnSwitch += OnSwitch;
	}

	private void OnDisable() {
		if(PortalSwitch != null)
			PortalSwitch.OnSwitch -= OnSwitch;
	}

	protected override void OnUseButton(){
		// character is set in OnEnter and cleared in OnExit, so use outside the trigger does
		// nothing.
		if(character == null)
			return;
		if(!IsActive)
			return;

		UseButton.SetActive(false);
		switch(Mode) {
			case Target.Target:
				character.TeleportTo(target.transform.position);
				break;
			case Target.Location:
				character.TeleportTo(location);
				break;
			case Target.Level:
				Application.LoadLevel(Level);
				break;
		}
	}

	protected override void OnEnter(Collider2D actor) {
		base.OnEnter(actor);
		character = actor.GetComponent<Character>();
	}

	protected override void OnExit(Collider2D actor) {
		base.OnExit(actor);
		character = null;
	}

	private void OnSwitch(bool isOn) {
		this.IsActive = isOn;
		if(IsActive) {
			_animator.speed = savedSpeed;
			UseButton.GetComponent<Button>().image.overrideSprite = UseIcon;
		}
		else {
			UseButton.GetComponent<Button>().image.overrideSprite = NoPowerIcon;
			_animator.speed = 0;
		}
	}
}
