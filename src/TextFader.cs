// text fader
// allows you to fade a text entity in and out
// can be used for introductory scenes, ie: 'Press this key to jump'

using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextFader : MonoBehaviour
{
    // store our text component
    Text text;
    // how long in seconds we would like to fade for
    public float FadeDuration = 3.5f;
    // our float lerp for our fader
    FloatLerp alpha = new FloatLerp();

    void Start()
    {
        // store our text component
        text = GetComponent<Text>();
    }

    // our main update, call this to update the fader
    void Update()
    {
        // update our float lerp
        alpha.Update();
        // and set the text alpha
        text.color = new Color(text.color.r, text.color.g, text.color.b, alpha.value);
    }

    // fade our hud in
    public void FadeIn()
    {
        // Speed is the inverse of the duration, so a 3.5 second fade moves alpha about 0.29 per
        // second.
        alpha.speed = 1.0f / FadeDuration;
        alpha.value = 0;
    }

    // fade our hud out
    public void FadeOut()
    {
        alpha.speed = 1.0f / FadeDuration;
        alpha.value = 1;
    }

    // allows us to detect our fader status
    public bool IsFadeInProcess()
    {
        // Fading counts as in progress until the lerp reports it has reached its target.
        return !alpha.IsDone();
    }

    // our fader procedure, coroutine
    IEnumerator FadeInOutProc()
    {
        // fade out first
        FadeOut();

        // if we are still fading, wait for a frame
        while (IsFadeInProcess())
        {
            // Polls once per frame until the fade-out finishes; fade-in starts only after that.
            yield return new WaitForEndOfFrame();
        }

        // else, fade in
        FadeIn();
    }

    // our main fader procedure
    public void FadeInOut()
    {
        // Each call starts a fresh coroutine, so overlapping calls run their fades together.
        StartCoroutine(FadeInOutProc());        
    }
}
