/*
 * Applies poison to the attached Character. While Active, it deals DamageAmount every 1/DamageRate
 * seconds of unscaled time for Duration seconds. During that time it shows the poisoned health-bar
 * sprite and a child effect object, then restores both and clears Active. AddEffect starts the
 * poison or, if it is already running, restarts the duration and replaces the damage. A tick never
 * kills: it always leaves at least 1 health.
 */
using UnityEngine;

public class Poisoning : MonoBehaviour {

    public float DamageRate = 2;
    public float DamageAmount = 3;
    public float Duration = 10;
    public Sprite NormalHPBar;
    public Sprite PoisonedHPBar;

    public bool Active;

    /// <summary>
    /// Starting at zero makes the first tick land on the first active frame.
    /// </summary>
    private float timer = 0;
    private float duration = 0;

    private Character _character;
    private GameObject _poisonEffect;
    private UnityEngine.UI.Image healthBar;
    private bool firstTime = true;
	// Use this for initialization
	void Start () {
        _character = GetComponent<Character>();
        _poisonEffect = _character.transform.FindChild("PoisionEffect").gameObject;
        duration = Duration;
        healthBar = FindObjectOfType<UI>().HP.gameObject.GetComponent<UnityEngine.UI.Image>();

	}
	
	// Update is called once per frame
	void Update () 
    {
        if(Active)
        {
			if (timer <= 0) 
			{
				// DamageRate 2 gives one tick every 0.5 seconds, about twenty over the default 10
				// seconds.
				timer = 1/DamageRate;

				// Avoid instant death
				if (_character.Health > DamageAmount) 
				{
					_character.TakeDamage (DamageAmount, false, false, false);					
				}
				else if(_character.Health > 0)
				{
					// With 2.5 health and 3 damage, this deals 1.5 and leaves 1.
					_character.TakeDamage (_character.Health-1, false, false, false);
				}

				// Set after each tick so the next frame with time left reapplies the poisoned
				// sprite and the effect object.
				firstTime = true;

			} 
			else 
			{
				timer -= Time.unscaledDeltaTime;
			}


			if (duration <= 0)
            {
                // Restored here so the next activation gets the full Duration.
                duration = Duration;
                Active = false;
                _poisonEffect.SetActive(false);
                healthBar.sprite = NormalHPBar;
            }
            else
            {
                if(firstTime)
                {
                    healthBar.sprite = PoisonedHPBar;
                    firstTime = false;
                    _poisonEffect.SetActive(true);
                }

                duration -= Time.unscaledDeltaTime;
            }
        }
	}

    public void AddEffect(float damage)
    {
        if(Active)
        {
            // A repeat hit refreshes the remaining time and replaces the damage.
            duration = Duration;
            DamageAmount = damage;
        }
        else
        {
            Active = true;
            DamageAmount = damage;
        }
    }
}
