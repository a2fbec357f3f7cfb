/*
 * Fades the attached AudioSource through a FloatLerp. Start and StartScene target volume 1, and
 * EndScene targets 0, both with speed 1/FadeDuration. Update copies the lerped value into the
 * source every frame.
 */
using UnityEngine;

public class SoundFade : MonoBehaviour
{
	public float FadeDuration		= 3.5f;
	private FloatLerp volume;
	private AudioSource audioSource;

	// Use this for initialization
	void Start()
	{
		volume = new FloatLerp();
		audioSource = GetComponent<AudioSource>();

		StartScene();
	}
	
	// Update is called once per frame
	void Update()
	{
		volume.Update();

		audioSource.volume = volume.value;
	}

	public void StartScene()
	{
		volume.speed = 1f / FadeDuration;
		volume.value = 1f;
	}

	public void EndScene()
	{
		volume.speed = 1f / FadeDuration;
		volume.value = 0f;
	}

	public bool IsFadeInProcess()
	{
		return !volume.IsDone();
	}
}
