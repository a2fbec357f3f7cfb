/*
 * On its AnimationRestart message, runs the scene ImageFader's fade out and back in.
 */
using UnityEngine;

public class FadeMap : MonoBehaviour {
    ImageFader imageFader;

    void Start() {
        imageFader = GameObject.FindObjectOfType<ImageFader>();
    }

    void AnimationRestart() {
        imageFader.FadeInOut();
    }
}
