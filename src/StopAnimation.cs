/*
 * When AnimationEnded runs, halts the Animator and resets the Image tint to opaque white, keeping
 * its current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class StopAnimation : MonoBehaviour {
  private Animator _animator;
  private Image _image;

  void Start() {
    _image = GetComponent<Image>();
    _animator = GetComponent<Animator>();
  }

  void AnimationEnded() {
    _animator.speed = 0;
    _animator.enabled = false;
    _image.color = new Color(1, 1, 1, 1);
  }
}
