/*
 * Draws a black texture over the whole screen in OnGUI, with an alpha that a FloatLerp eases at
 * 1/FadeDuration per second. StartScene clears the screen and EndScene blacks it out. It starts
 * fully black, so the scene stays covered until StartScene runs, either through fadeInOnLoad or a
 * call.
 */
using UnityEngine;
using System.Collections;

public class ScreenFadeInOut : MonoBehaviour {
    public bool fadeInOnLoad = false;
    public float FadeDuration = 3.5f;
    public float Depth = -1000f;

    Texture2D blackTexture;
    Rect screenRect;
    FloatLerp alpha;

    ScreenFadeInOut() {
        alpha = new FloatLerp();
    }

    public bool IsFadeInProcess() {
        return !alpha.IsDone();
    }

    void Awake() {
        blackTexture = new Texture2D(1, 1);
        blackTexture.SetPixel(0, 0, Color.black);
        blackTexture.Apply();
        screenRect = new Rect(0, 0, Screen.width, Screen.height);
        // Rebuilt in Awake so the inspector's FadeDuration sets the speed and the starting alpha
        // is 1.
        alpha = new FloatLerp(1f / FadeDuration, 1f);
    }

    void Start() {
		if ( fadeInOnLoad ) {
			StartScene();
		}
    }

    void Update() {
        alpha.Update();
    }

    public void StartScene() {
        alpha.speed = 1f / FadeDuration;
        alpha.value = 0f;
    }

    public void EndScene() {
        alpha.speed = 1f / FadeDuration;
        alpha.value = 1f;
    }

    void OnGUI() {
        if ( alpha.value <= 0f ) {
            return;
        }

        GUI.depth = -1000;
        GUI.color = new Color(0f, 0f, 0f, alpha.value);
        GUI.DrawTexture(screenRect, blackTexture);
    }

    IEnumerator FadeInOutProc() {
        EndScene();
        while ( IsFadeInProcess() ) {
            yield return new WaitForEndOfFrame();
        }

        StartScene();
    }
 
    void FadeInOut() {
        StartCoroutine(FadeInOutProc());
    }
}
