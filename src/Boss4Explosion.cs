/*
 * Plays a clip through the AudioSource on the sibling Sprite object and deactivates this explosion
 * object when EndAnimation is called.
 */
using UnityEngine;

public class Boss4Explosion : MonoBehaviour
{
    public AudioClip sound;
    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = transform.parent.FindChild("Sprite").GetComponent<AudioSource>();
    }

    public void EndAnimation()
    {
        gameObject.SetActive(false);
    }

    private void PlayExplodeSound()
    {
        _audioSource.PlayOneShot(sound);
    }
}
