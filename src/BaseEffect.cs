/*
 * Runs a timed effect icon whose border fill drains as its time runs out. When time is up, it
 * removes itself from its target Character, if one was set, and from the EffectsPanel, then
 * destroys its own GameObject. Awake looks up the border image and the panel and records the
 * border's size as Width and Height. Start falls back to BaseDuration when no Duration was given.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class BaseEffect : MonoBehaviour {

    public float BaseDuration = 30f;
    public int Id;
    public float Duration;
    public StatMod[] AffectedStats;
    private float timeLeft;
    private Character target;
    private EffectsPanel effectPanel;
    private Image borderImage;

    public float Width { get; protected set; }
    public float Height { get; protected set; }

    void Awake()
    {
        borderImage = transform.FindChild("Border").GetComponent<Image>();
        effectPanel = GameObject.Find("EffectsPanel").GetComponent<EffectsPanel>();

        Width = borderImage.rectTransform.rect.width;
        Height = borderImage.rectTransform.rect.height;
    }


    void Start()
    {
        // A nonzero Duration set before Start is kept, and timeLeft stays at whatever a ResetTimer
        // call gave it.
        if (Duration == 0)
        {
            Duration = BaseDuration;
            ResetTimer();
        }
    }

    void Update()
    {
        // Unscaled time keeps the countdown running while Time.timeScale is 0. The fill is the
        // remaining fraction: 15 of 30 seconds left gives 0.5.
        timeLeft -= Time.unscaledDeltaTime;
        borderImage.fillAmount = timeLeft/Duration;
        if(timeLeft <= 0)
        {
            if(target != null)
            {
                target.RemoveEffect(this);
            }
            
            effectPanel.RemoveEffect(this);
            Destroy(gameObject);
        }
    }

    public void ResetTimer()
    {
        // Setting Duration and timeLeft together restarts the border fill at a full 1.
        timeLeft = Duration = BaseDuration;
    }

    public void ResetTimer(float temploaryDuration)
    {
        timeLeft = Duration = temploaryDuration;
    }

    public void SetTarget(Character target)
    {
        this.target = target;
    }

    public float GetTimeLeft()
    {
        return timeLeft;
    }

    [Serializable]
    public class StatMod
    {
        public CharacterAttribute Stat;
        public bool Multiplier;
        public float Amount;
    }
}
