/*
 * A per-scene controller reached through the static Instance, which each GameMaster sets to itself
 * in Awake. On start it shows an Appodeal interstitial in free builds, fades the scene in and
 * fades the level-name text in and out. LoadLevel and RestartLevel block the pause menu and the
 * character's input. They then fade out and load the scene once the fade finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(ScreenFadeInOut))]
public class GameMaster : MonoBehaviour
{
	private const int			InterstitialAdType = 1;

	private Pause				pause;
	private ScreenFadeInOut		_fadeInOut;
	private UI					_ui;
	
	public static GameMaster	Instance { get; private set; }
	public static LootSystem	lootSystem { get; private set; }

	public int		Stage			= -1;
	public bool		isFreeBuild		= true;
	public string	LevelName		= "Stage X-X";
	public float	DelayBeforeShowLvlName = 3.0f;
	public float	LevelNameShowSpeed = 1.0f;
	public float	LevelNameShowDuration = 3.0f;

	private void Awake()
	{
		Instance	= this;
		_fadeInOut	= GetComponent<ScreenFadeInOut>();
		lootSystem	= GetComponent<LootSystem>();
		_ui			= FindObjectOfType<UI>();

		pause		= FindObjectOfType<Pause>();

		if (Stage == -1)
		{
			// Maps five scenes to a stage, starting at index 2. Indices 2–6 give stage 1 and 7–11
			// give stage 2. Indices 0 and 1 also give 1, because integer division truncates toward
			// zero.
			Stage = (Application.loadedLevel - 2) / 5 + 1;
		}
	}

	void Start()
	{
		if (isFreeBuild)
		{
			string appKey = "YOUR_APPODEAL_APP_KEY";
			AppodealAds.Unity.Api.Appodeal.initialize(appKey, InterstitialAdType);
			AppodealAds.Unity.Api.Appodeal.show(InterstitialAdType);
		}
		_fadeInOut.StartScene();
		StartCoroutine(ShowLevelName());
	}

	private IEnumerator ShowLevelName()
	{
		Color c = new Color(_ui.LevelNameText.color.r, _ui.LevelNameText.color.g, _ui.LevelNameText.color.b, 0.0f);
		_ui.LevelNameText.text = LevelName;
		_ui.LevelNameText.color = c;
		_ui.LevelNameMsg.SetActive(true);
		yield return new WaitForSeconds(DelayBeforeShowLvlName);
		// Alpha moves by LevelNameShowSpeed per unscaled second, so at the default of 1 each fade
		// takes about a second even while timeScale is 0. The WaitForSeconds holds use scaled
		// time.
		while (c.a < 1f)
		{
			c.a += LevelNameShowSpeed * Time.unscaledDeltaTime;
			_ui.LevelNameText.color = c;
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(LevelNameShowDuration);
		while (c.a > 0f)
		{
			c.a -= LevelNameShowSpeed * Time.unscaledDeltaTime;
			_ui.LevelNameText.color = c;
			yield return new WaitForEndOfFrame();
		}
		_ui.LevelNameMsg.SetActive(false);
	}

	private IEnumerator loadLevel(int level, bool wait)
	{
		if (wait)
		{
			// wait adds a fixed three-second hold before the fade-out starts.
			yield return new WaitForSeconds(3);
		}
		_fadeInOut.EndScene();

		while (_fadeInOut.IsFadeInProcess())
		{
			yield return new WaitForEndOfFrame();
		}
		Application.LoadLevel(level);
	}

	public void LoadLevel(int level, bool wait = true)
	{
		FindObjectOfType<UI>().BlockPauseMenu(true);
		FindObjectOfType<Character>().BlockInput(true);

		StartCoroutine(loadLevel(level, wait));
	}

	public void RestartLevel(bool wait = true)
	{
		FindObjectOfType<UI>().BlockPauseMenu(true);
		FindObjectOfType<Character>().BlockInput(true);

		StartCoroutine(loadLevel(Application.loadedLevel, wait));
	}

	public AudioSource Get2DAudioSource()
	{
		return transform.FindChild("2DSoundSource").GetComponent<AudioSource>();
	}
}
