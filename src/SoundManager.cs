/*
 * Plays sound effects through a single AudioSource, reached by other scripts via the static
 * Instance. Each wrapper method plays one clip field set in the Inspector, and Play accepts any
 * other clip.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour {

    //global access to sound manager
    public static SoundManager Instance;

    [Header("Character")]
    public AudioClip fire;
    public AudioClip walk;
    public AudioClip jump;
    public AudioClip levelUp;
    public AudioClip die;
    public AudioClip thornsDamage;
    public AudioClip teleport;
    public AudioClip afterTeleport;

    [Header("PickupItems")]
    public AudioClip levelKey;
    public AudioClip bossKey;
    public AudioClip ticket;
    public AudioClip phoenix;

    [Header("Interactives")]
    public AudioClip locked;
    public AudioClip openDoor;
    public AudioClip switchOnOff;
    public AudioClip shopOpen;
    public AudioClip shopBuy;
    public AudioClip smHand;

    /// <summary>
    /// Pause uses buttonSound for every menu button and onPause when the game pauses.
    /// </summary>
    [Header("GUI")]
    public AudioClip buttonSound;
    public AudioClip applySound;
    public AudioClip onPause;
    public AudioClip heartBeat;
    public AudioClip drinkBottle;

    // our audiosource component
    AudioSource audioSource;

	// Use this for initialization
	void Start () {
        // Instance is set here rather than in Awake, so it stays null until this Start runs, and
        // the last SoundManager to start replaces any earlier one.
        Instance = this;
        // RequireComponent makes Unity add an AudioSource alongside this component, so the lookup
        // finds one.
        audioSource = GetComponent<AudioSource>();
	}

    //play custom sound
    public void Play(AudioClip clip) {
        // PlayOneShot lets several clips overlap on the one source instead of cutting each other
        // off.
        audioSource.PlayOneShot(clip);
    }

    //world
    public void Fire() { audioSource.PlayOneShot(fire); }

    public void Jump() { audioSource.PlayOneShot(jump); }

    public void LevelUp() { audioSource.PlayOneShot(levelUp); }

    public void Die() { audioSource.PlayOneShot(die); }

    public void ThornsDamage() { audioSource.PlayOneShot(thornsDamage); }

    public void Teleport() { audioSource.PlayOneShot(teleport); }

    public void AfterTeleport() { audioSource.PlayOneShot(afterTeleport); }

    public void PickupLevelKey() { audioSource.PlayOneShot(levelKey); }
    public void PickupBossKey() { audioSource.PlayOneShot(bossKey); }

    public void Ticket() { audioSource.PlayOneShot(ticket); }

    public void PickupPhoenix() { audioSource.PlayOneShot(phoenix); }

    public void Switch() { audioSource.PlayOneShot(switchOnOff); }

    public void ShopOpen() { audioSource.PlayOneShot(shopOpen); }

    public void ShopBuy() { audioSource.PlayOneShot(shopBuy); }

    // gui sounds
    public void Button() { audioSource.PlayOneShot(buttonSound); }

    public void Apply() { audioSource.PlayOneShot(applySound); }

    public void HeartBeat() { audioSource.PlayOneShot(heartBeat); }

    public void Pause() { audioSource.PlayOneShot(onPause); }

    public void DrinkBottle() { audioSource.PlayOneShot(drinkBottle); }

    public void SMHand() { audioSource.PlayOneShot(smHand); }
}
