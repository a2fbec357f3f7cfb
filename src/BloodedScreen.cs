/*
 * Fades a UI image's base alpha toward whatever SetAlpha requests. While that alpha is above zero,
 * it adds a heartbeat about once a second: it plays a sound and starts a coroutine that raises an
 * extra alpha to PulseForce and back to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BloodedScreen : MonoBehaviour {
	public float Speed = 0.2f;
	public float PulseForce = 0.1f;
    public float PulseSpeed = 1f;
    public Image image;

    FloatLerp alpha;
	FloatLerp additionalAlpha;
    float timeToChangePhase = 0f;
	void Start () {
		alpha = new FloatLerp(Speed, 0f);
		additionalAlpha = new FloatLerp(PulseSpeed, 0f);
		image = GetComponent<Image>();
	}

	IEnumerator Pulse() {
		additionalAlpha.value = PulseForce;
		while ( !additionalAlpha.IsDone() ) {
			yield return new WaitForEndOfFrame();
		}

		additionalAlpha.value = 0f;
		while ( !additionalAlpha.IsDone() ) {
			yield return new WaitForEndOfFrame();
		}
	}

	void Update () {
		alpha.Update();

		// With no base alpha the image color is left as it is and the heartbeat timer stops
		// counting down.
		if ( alpha.value <= 0f ) {
			return;
		}

		if ( timeToChangePhase <= 0f ) {
            SoundManager.Instance.HeartBeat();
            timeToChangePhase = 1f;
			StartCoroutine(Pulse());
		} else {
			additionalAlpha.Update();
            timeToChangePhase -= Time.deltaTime;
		}

		// The pulse is added on top of the base alpha, so the image briefly brightens past the
		// SetAlpha level on each beat.
		image.color = new Color(image.color.r, image.color.g, image.color.b, alpha.value + additionalAlpha.value);
	}

	public void SetAlpha(float value) {
		alpha.speed = Speed;
		alpha.value = value;
	}
}
