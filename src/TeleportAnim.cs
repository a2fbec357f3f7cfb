/*
 * Shows the teleport sprite and animator on StartAnimation; when AnimationDone runs, it raises
 * OnAnimationDone first, then hides both again.
 */
using UnityEngine;

public class TeleportAnim : MonoBehaviour {
    // event
    public delegate void VoidEventType();
    public event VoidEventType OnAnimationDone = delegate { };

	SpriteRenderer _renderer;
	Animator _animator;

	void Start () {
		_renderer = GetComponent<SpriteRenderer>();
		_animator = GetComponent<Animator>();
	}

	public void StartAnimation() {
		_renderer.enabled = _animator.enabled = true;
	}

	void AnimationDone() {
        OnAnimationDone();
        _animator.enabled = false;
		_renderer.enabled = false;
	}
}
