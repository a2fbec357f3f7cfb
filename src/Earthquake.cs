/*
 * Shakes its transform each frame while started by placing it at a random point inside a sphere of
 * radius force. The duration overload counts down in unscaled time, so it ends on schedule even in
 * slow motion. The other overload shakes until StopShake is called.
 */
using UnityEngine;

public class Earthquake : MonoBehaviour {
    private bool bStarted = false;
    private bool useTimer = false;
    private float timer;

    private AudioSource audioSource;
    private Transform _transform;

    private float force = 0.1f;

    void Awake() {
        _transform = transform;
        audioSource = GetComponent<AudioSource>();
    }

	void Update () {
        if (bStarted) {
            if (useTimer) {
                timer -= Time.unscaledDeltaTime;
                if ( timer <= 0f ) {
                    bStarted = false;
                    // Turning looping off lets a looping clip finish its current pass rather than
                    // repeat.
                    audioSource.loop = false;
                    return;
                }
            }
			// The offset replaces the local position instead of adding to it, and nothing restores
			// it, so the object keeps its last offset when shaking ends.
			_transform.localPosition = Random.insideUnitSphere * force;
        }
    }

    public void Shake(float force, float duration, bool playSound = true) {
        if ( playSound ) {
			audioSource.Play();
		}
        timer = duration;
        useTimer = true;
		this.force = force;
        bStarted = true;
    }

    public void Shake(float force, bool playSound = true) {
        if ( playSound ) {
			audioSource.Play();
		}
        useTimer = false;
		this.force = force;
        bStarted = true;
    }

    public void StopShake() {
        bStarted = false;
        audioSource.loop = false;
    }

	public void SetForce(float force) {
		this.force = force;
	}
}
