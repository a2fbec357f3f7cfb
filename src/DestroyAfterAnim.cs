/*
 * Destroys its own GameObject when its AnimationEnd message is received.
 */
using UnityEngine;

public class DestroyAfterAnim : MonoBehaviour {
    void AnimationEnd() {
        Destroy(gameObject);
    }
}
