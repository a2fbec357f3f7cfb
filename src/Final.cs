/*
 * Runs the ending scene. Two coroutines started together drive timed credit fades and a slideshow
 * of screens, and the scene loads build index 0 once the logo and music fades finish. In Update,
 * the first Escape press calls FadeOut on the skip text and arms a timer. A second press before
 * the timer runs out loads scene 0 at once. Otherwise FadeIn is called and the first press is
 * forgotten.
 */
using UnityEngine;
using System.Collections;

public class Final : MonoBehaviour
{
	ImageFader	theEnd;
	ImageFader	graphics;
	ImageFader	programming;
	ImageFader	mainMenuTheme;
	ImageFader	logoFinal;
	SoundFade	music;

	GameObject	screen1;
	GameObject	screen2;
	GameObject	screen3;
	GameObject	screen4;
	GameObject	screen5;
	bool		backPressed;
	TextFader	skipText;
	/// <summary>
	/// The window for the second Escape press; backTimer is reset to it on each first press.
	/// </summary>
	float		doublePressTimer = 3.0f;
	float		backTimer = 2.0f;
	
	// Use this for initialization
	void Start()
	{
		theEnd			= transform.FindChild("TheEnd").GetComponent<ImageFader>();
		graphics		= transform.FindChild("Graphics").GetComponent<ImageFader>();
		programming		= transform.FindChild("Programming").GetComponent<ImageFader>();
		mainMenuTheme	= transform.FindChild("MainMenuTheme").GetComponent<ImageFader>();
		logoFinal		= transform.FindChild("LogoFinal").GetComponent<ImageFader>();
		music			= GetComponent<SoundFade>();
		skipText		= transform.FindChild("SkipScene").GetComponent<TextFader>();

		screen1			= transform.FindChild("Screen1").gameObject;
		screen2			= transform.FindChild("Screen2").gameObject;
		screen3			= transform.FindChild("Screen3").gameObject;
		screen4			= transform.FindChild("Screen4").gameObject;
		screen5			= transform.FindChild("Screen5").gameObject;

		StartCoroutine(Demo());
		StartCoroutine(Slideshow());
	}

	private IEnumerator Slideshow()
	{
		// Screens switch on cumulatively at 4, 12, 22, 32 and 42 seconds, and none are switched
		// off again.
		yield return new WaitForSeconds(4.0f);
		screen1.SetActive(true);
		yield return new WaitForSeconds(8.0f);
		screen2.SetActive(true);
		yield return new WaitForSeconds(10.0f);
		screen3.SetActive(true);
		yield return new WaitForSeconds(10.0f);
		screen4.SetActive(true);
		yield return new WaitForSeconds(10.0f);
		screen5.SetActive(true);
	}

	private IEnumerator Demo()
	{
		// Timeline: TheEnd at 0, Graphics 5 to 17, Programming 22 to 34, and MainMenuTheme 40 to
		// 52, when TheEnd also gets FadeIn. Then LogoFinal runs 56 to 66, when the music fade
		// starts.
		theEnd.FadeOut();
		yield return new WaitForSeconds(5.0f);

		graphics.FadeOut();
		yield return new WaitForSeconds(12.0f);
		graphics.FadeIn();
		yield return new WaitForSeconds(5.0f);

		programming.FadeOut();
		yield return new WaitForSeconds(12.0f);
		programming.FadeIn();
		yield return new WaitForSeconds(6.0f);

		mainMenuTheme.FadeOut();
		yield return new WaitForSeconds(12.0f);
		mainMenuTheme.FadeIn();
		theEnd.FadeIn();
		yield return new WaitForSeconds(4.0f);

		logoFinal.FadeOut();
		yield return new WaitForSeconds(10.0f);
		logoFinal.FadeIn();
		music.EndScene();

		// Waits until both the logo fade and the SoundFade volume fade report done before leaving.
		while (logoFinal.IsFadeInProcess() || music.IsFadeInProcess())
		{
			yield return new WaitForEndOfFrame();
		}

		Application.LoadLevel(0);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!backPressed)
			{
				backPressed = true;
				backTimer = doublePressTimer;
				skipText.FadeOut();
			}
			else
			{
				Application.LoadLevel(0);
			}
		}
		else
		{
			if (backPressed)
			{
				// The timer counts down only on frames without an Escape press.
				backTimer -= Time.deltaTime;
				if (backTimer <= 0)
				{
					skipText.FadeIn();
					backPressed = false;
				}
			}
		}
	}
}
