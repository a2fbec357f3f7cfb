/*
 * Keeps the animator off until it is enabled elsewhere, and turns it off when OnAnimationEnd is
 * called.
 */
using UnityEngine;

public class SlotMachineHand : MonoBehaviour {
	private Animator _animator;

	private void Awake() {
		_animator = GetComponent<Animator>();
		_animator.enabled = false;
	}

	public void OnAnimationEnd() {
		_animator.enabled = false;
	}
}
