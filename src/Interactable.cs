/*
 * Base for trigger zones the player can use. While a Player-tagged collider is inside, the use
 * button is shown. Both its click and the mobile input's OnUse event lead to OnUseButton.
 * Subclasses hook into OnAwake, OnEnter, OnExit and OnUpdate, and the parent's Canvas child is
 * shown or hidden along with this component.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class Interactable : MonoBehaviour {
	public GameObject UseButton;
	public bool FixedXButtonPos = true;
	protected GameObject _canvas;
	protected Camera _camera;
	protected CharacterMobileInput _input;

	private Renderer charSprite;
	protected Character fk;

	private void Awake()
	{
		// Needs a child named Canvas on the parent; an unassigned UseButton is also looked up
		// under it.
		_canvas = transform.parent.FindChild("Canvas").gameObject;

		_camera = FindObjectOfType<Camera>();
		_input = FindObjectOfType<CharacterMobileInput>();

		if (UseButton == null)
			UseButton = _canvas.transform.FindChild("UseButton").gameObject;

		if(UseButton != null)
			UseButton.GetComponent<Button>().onClick.AddListener(delegate { OnUseButton(); });

		OnAwake();
	}

	private void OnEnable()
	{
		_canvas.SetActive(true);
	}

	private void OnDisable()
	{
		_canvas.SetActive(false);
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if(collider.tag == "Player") {
			this.fk = collider.GetComponent<Character>();

			charSprite = collider.transform.FindChild("Sprite").GetComponent<SpriteRenderer>();

			OnEnter(collider);
			// Subscribed on each entry and removed on exit or death, so the input event reaches
			// OnUseButtonEx only while the player is inside.
			_input.OnUse += OnUseButtonEx;
		}
	}

	private void OnTriggerExit2D(Collider2D collider)
	{
		if(collider.tag == "Player") {
			fk = null;
			OnExit(collider);
			_input.OnUse -= OnUseButtonEx;
		}
	}

	private void Update()
	{
		// A dead character counts as leaving: the button hides and the use event is unsubscribed.
		if (fk != null && fk.isDead) {
			OnExit(null);
			this.fk = null;
			_input.OnUse -= OnUseButtonEx;
		}

		if(UseButton && FixedXButtonPos && UseButton.activeSelf) {
			// Places the button one unit above the top of the player's sprite, at this object's x
			// position.
			Vector3 p = _camera.WorldToScreenPoint(new Vector3(transform.position.x, charSprite.bounds.max.y + 1, 0));
			p.z = UseButton.transform.position.z;
			UseButton.transform.position = p;
		}

		OnUpdate();
	}

	private void OnUseButtonEx()
	{
		// Only the input-event path passes through this guard; the button click calls OnUseButton
		// directly.
		if(fk == null || fk.isDead)
			return;
		OnUseButton();
	}

	protected virtual void OnEnter(Collider2D actor)
	{
		if (UseButton != null)
			UseButton.SetActive(true);
	}

	protected virtual void OnExit(Collider2D actor)
	{
		if (UseButton != null)
			UseButton.SetActive(false);
	}

	protected virtual void OnUseButton()
	{
	}

	protected virtual void OnAwake()
	{
	}

	protected virtual void OnUpdate()
	{
	}
}
