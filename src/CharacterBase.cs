/*
 * Base component for a character's health and mana. It reduces incoming damage by defence and caps
 * health and mana restores at their maximums. Update adds a periodic mana regeneration tick.
 * Subclasses hook in through OnStart, OnUpdate, OnDamage and OnDie, each called after the base
 * logic has run.
 */
using UnityEngine;


public class CharacterBase : MonoBehaviour
{
    protected float maxHealth = 100;
    protected float health;
    protected float maxMana = 70;
    protected float mana;
    protected float manaRegen = 0.05f;
    protected float regenTickRate = 1;
    private float timeBeforeRegenTick;
    protected float walkSpeed;
    protected float runSpeed;
    protected float attackSpeed;
    protected float attack = 8;
    protected float attackDeltaPercent = 25;
    protected float criticalRate;
    protected float criticalPower;
    protected float defence = 250;
    protected float manaRegenFactor;
    protected float regenTickRateFactor;
    protected float maxHealthFactor = 0.1f;
    protected float maxManaFactor = 0.1f;
    protected float walkSpeedFactor;
    protected float runSpeedFactor;
    protected float attackFactor = 0.1f;
    protected float attackSpeedFactor;
    protected float defenceFactor = 0.1f;
    protected float criticalRateFactor;
    protected float criticalPowerFactor;
    protected bool invulnerability;
    private uint level;

    public uint Level
    {
        get
        {
            return level;
        }

        protected set
        {
            // Writes of 0 are ignored, so a level once set never returns to zero.
            if (value == 0)
                return;

            level = value;
        }
    }

    public void TakeDamage(float amount, bool ignoreDefence = false)
    {
        if (invulnerability)
            return;

        // Defence reduces damage by defence/100 percent. With defence 250 and 40 damage: 40/100 ×
        // 2.5 = 1, so 39 is taken, a 2.5% cut.
        if (!ignoreDefence)
            amount -= amount / 100 * (defence / 100);

        health -= amount;
        
        // OnDie runs on every hit that leaves health at or below zero, including hits on an
        // already-dead character.
        if(health <= 0)
        {
            OnDie();
        }
        else
        {
            OnDamage();
        }
    }

    public void TakeDamagePercent(float amount)
    {
        // The amount is a percent of maxHealth and bypasses defence, though invulnerability still
        // blocks it. 10 with maxHealth 100 deals 10.
        TakeDamage(maxHealth / 100 * amount, true);
    }

    public float CalcDamage()
    {
        return 0;
    }

    public bool IsAlive() { return health > 0; }
    public bool HealthIsFull() { return health >= maxHealth; }
    public bool ManaIsFull() { return mana >= maxMana; }

    public void RestoreHealth(float amount)
    {
        health += amount;
        if (health > maxHealth)
            health = maxHealth;
    }

    public void RestoreHealthPercent(float amount)
    {
        // Percent of maxHealth, capped. 25 with maxHealth 100 adds 25 but stops at 100.
        health += maxHealth / 100 * amount;
        if (health > maxHealth)
            health = maxHealth;
    }

    public void RestoreMana(float amount)
    {
        mana += amount;
        if (mana > maxMana)
            mana = maxMana;
    }

    public void RestoreManaPercent(float amount)
    {
        mana += maxMana / 100 * amount;
        if (mana > maxMana)
            mana = maxMana;
    }

    void Start()
    {
        // The tick period is 1/regenTickRate seconds, so a rate of 1 gives one tick per second.
        timeBeforeRegenTick = 1 / regenTickRate;
        OnStart();
    }

    // Update is called once per frame
    void Update()
    {
        // The timer only advances while mana is below maximum and the character is alive. It
        // pauses otherwise and resumes where it stopped.
        if (mana < maxMana && health > 0)
        {
            timeBeforeRegenTick -= Time.unscaledDeltaTime;
            if (timeBeforeRegenTick <= 0)
            {
                // manaRegen is a fraction of maxMana per tick. The defaults give 0.05 × 70 = 3.5
                // mana per second.
                mana += maxMana * manaRegen;
                if (mana >= maxMana)
                    mana = maxMana;

                timeBeforeRegenTick = 1 / regenTickRate;
            }
        }

        OnUpdate();
       
    }

    protected virtual void OnDie()
    {

    }

    protected virtual void OnDamage()
    {

    }

    protected virtual void OnStart()
    {

    }

    protected virtual void OnUpdate()
    {

    }
}
