/*
 * Fades a UI Image's alpha with a FloatLerp: FadeIn heads to 0 and FadeOut to 1, each at
 * 1/FadeDuration per second. FadeInOut starts a coroutine that waits for FadeOut to finish and
 * then starts FadeIn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ImageFader : MonoBehaviour {
    public float FadeDuration = 3.5f;
    FloatLerp alpha = new FloatLerp();
    Image image;

    void Start() {
        image = GetComponent<Image>();
    }

    void Update() {
        alpha.Update();
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha.value);
    }

    public void FadeIn() {
        // Example: FadeDuration 3.5 gives about 0.286 alpha per second, so a full 0 to 1 change
        // takes 3.5 seconds.
        alpha.speed = 1f / FadeDuration;
        alpha.value = 0f;
    }

    public void FadeOut() {
        alpha.speed = 1f / FadeDuration;
        alpha.value = 1f;
    }

    public bool IsFadeInProcess() {
        return !alpha.IsDone();
    }


    IEnumerator FadeInOutProc() {
        FadeOut();
        while ( IsFadeInProcess() ) {
            yield return new WaitForEndOfFrame();
        }

        FadeIn();
    }

    public void FadeInOut() {
        StartCoroutine(FadeInOutProc());
    }
}
