/*
 * Shows the revealed sprite with a sound when a Player-tagged collider enters the trigger. It
 * hides the trap again, with the other sound, HideDelay seconds after the player has left.
 */
using UnityEngine;

public class HiddenThorns : MonoBehaviour {
	public Sprite HiddenSprite;
	public Sprite ShowenSprite;
	public float HideDelay = 1f;
	private float timeToHide;
	private bool isHidden = true;
	private bool playerInTrigger;
	public AudioClip showSound, hideSound;
	private AudioSource audioSource;
	private SpriteRenderer _sprite;

	private void Awake() {
		_sprite = GetComponent<SpriteRenderer>();
		audioSource = GetComponent<AudioSource>();
	}

	private void OnTriggerEnter2D(Collider2D other) {
		if(other.CompareTag("Player")) {
			// Each entry resets the countdown, so the delay counts from the latest exit.
			timeToHide = HideDelay;
			playerInTrigger = true;
			if(isHidden) {
				audioSource.clip = showSound;
				audioSource.Play();

				_sprite.sprite = ShowenSprite;
				isHidden = false;
			}
		}
	}

	private void OnTriggerExit2D(Collider2D other) {
		if(other.CompareTag("Player"))
			playerInTrigger = false;
	}

	private void Update() {
		// The countdown runs only while the trap is shown and the player is outside. For example,
		// with HideDelay 1 the trap hides about one second after the exit.
		if(isHidden || playerInTrigger)
			return;

		timeToHide -= Time.deltaTime;
		if(timeToHide <= 0) {
			audioSource.clip = hideSound;
			audioSource.Play();

			_sprite.sprite = HiddenSprite;
			isHidden = true;
		}
	}
}
