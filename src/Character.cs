/*
 * The player character: it tracks health, mana, experience and level, builds its working
 * attributes from base values, skill points and active effects, and saves progress to PlayerPrefs.
 * Awake caches sibling, child and scene components. Start binds the UI bars, loads saved values
 * and rebuilds attributes. Update regenerates mana, applies and decays the Force push, and
 * refreshes the bars and the blood overlay. Damage, healing, experience and effect methods change
 * the shared Health, Mana, Exp and states, which UpdateStates rebuilds from scratch. Knockback and
 * teleport run as coroutines that turn off the raycast controller and block mobile input, then
 * turn them back on when they finish.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;

[Serializable]

public class Character : MonoBehaviour
{
    public LayerMask FloorLayer;
    /// <summary>
    /// Displacement added to the position every Update, then pulled toward zero on each axis by
    /// Friction. Example with Friction 0.5: Force.x 1.2 becomes 0.7, then 0.2, then is clamped to 0
    /// instead of going to -0.3.
    /// </summary>
    public Vector2 Force;

    /// <summary>
    /// Source values copied into both baseStates and states at the start of every UpdateStates
    /// call.
    /// </summary>
    [SerializeField] public CharacterAttributes BaseAttributes = new CharacterBaseAttributes() { };
    /// <summary>
    /// Taken off each Force axis once per frame rather than per second, so the push decays faster
    /// at higher frame rates.
    /// </summary>
    public float Friction = 0.5f;

    public SmoothedProgressBar HealthIndicator;
    public SmoothedProgressBar ManaIndicator;
    public SmoothedProgressBar ExpIndicator;
    public Text LevelIndicator;

    public GameObject FloatingText;

    public float Health { get; protected set; }
    public float Mana { get; protected set; }
    public int Level = 1;
    public int BaseExpToLevel = 300;
    public float ExpToLevelMod = 0.2f;
    /// <summary>
    /// Total Exp at which the next level starts; ExpToCurrentLevel is the total at which the
    /// current level started. Both are set by UpdateStates.
    /// </summary>
    public int ExpToLevel;
    public float ExpToCurrentLevel;
    public int Exp;
    public int SkillPoints;

    public GameObject LevelUpMsg;
    protected List<BaseEffect> Effects = new List<BaseEffect>();

    /// <summary>
    /// baseStates keeps the unmodified copy of BaseAttributes; states holds the values after skill
    /// and effect modifiers and is what all combat and regen math reads.
    /// </summary>
    public CharacterAttributes baseStates = new CharacterAttributes();
    public CharacterAttributes states = new CharacterAttributes();

    public bool isDead { get; protected set; }
    public bool forceStun { get; protected set; }

    public bool InvulnerabilityOnDamage = true;
    public float InvulnerabilityTime = 2f;
    public float RegenTickRate = 1f;

    public GameObject GameOverMsg;

    private bool teleportInProgress;
    private bool teleportAnimDone;

    /// <summary>
    /// When set, TakeDamage neither honours a running invulnerability window nor starts a new one.
    /// </summary>
    private bool disableInvul = false;

    [SerializeField]
    private bool cheatGodMode = false;

    private CharacterAnimation _animation;
    private CharacterMobileInput _mobileInput;
    private BoxCollider2D _collider;
    private Transform _transform;
    private SpriteRenderer _renderer;
    private GameObjectsPool _floatingTextPool;
    private Inventory _inventory;
    private EffectsPanel effectsPanel;
    private Poisoning _poisoning;
    private RaycastCharacterController2D _raycastCC;
    private BloodedScreen _bloodedScreen;
    private TeleportAnim _teleportAnim;
    private Skills skills;
    private float tickTimer;
    /// <summary>
    /// True while the Invulnerability coroutine runs, including its final 0.3 s grace period;
    /// TakeDamage checks it.
    /// </summary>
    private bool CharInvulNow;

    public bool isOnGround
    {
        get
        {
            return _raycastCC.IsGrounded(0, true);
        }
    }

    public Inventory inventory
    {
        get
        {
            return _inventory;
        }
    }

    /// <summary>
    /// Set at the end of every Update from the sprite bounds, so it holds its default value until
    /// the first Update has run.
    /// </summary>
    public Vector3 center { get; private set; }

    /// <summary>
    /// The lookups by name ("EffectsPanel", "FloatingTextPool", child "Sprite", child
    /// "TeleportAnim") need those objects to exist; if one is missing, the chained GetComponent or
    /// .gameObject call throws here.
    /// </summary>
    void Awake()
    {
        effectsPanel = GameObject.Find("EffectsPanel").GetComponent<EffectsPanel>();
        GameObject sprite = transform.FindChild("Sprite").gameObject;
        _renderer = sprite.GetComponent<SpriteRenderer>();
        _animation = sprite.GetComponent<CharacterAnimation>();
        _collider = GetComponent<BoxCollider2D>();
        _mobileInput = GetComponent<CharacterMobileInput>();
        _floatingTextPool = GameObject.Find("FloatingTextPool").GetComponent<GameObjectsPool>();
        _teleportAnim = transform.FindChild("TeleportAnim").GetComponent<TeleportAnim>();
        _transform = transform;
        _inventory = GetComponent<Inventory>();
        _raycastCC = GetComponent<RaycastCharacterController2D>();
        _bloodedScreen = FindObjectOfType<BloodedScreen>();
        _poisoning = GetComponent<Poisoning>();
        skills = GetComponent<Skills>();
    }

    void Start()
    {
        UI ui = FindObjectOfType<UI>();

        HealthIndicator = ui.HP;
        ManaIndicator = ui.MP;
        ExpIndicator = ui.EXP;
        LevelIndicator = ui.Level;
        LevelUpMsg = ui.LevelUpMsg;

        Load();
        UpdateStates();

        HealthIndicator.SetMaxValue(states[CharacterAttribute.MaxHealth], Health, true);
        ManaIndicator.SetMaxValue(states[CharacterAttribute.MaxMana], Mana, true);
        // The EXP bar shows only the current level's span. Example Exp 700: Level 5,
        // ExpToCurrentLevel 500, ExpToLevel 750, so the bar has max 250 and value 200.
        ExpIndicator.SetMaxValue(ExpToLevel - ExpToCurrentLevel, Exp - ExpToCurrentLevel, true);
        LevelIndicator.text = Level.ToString();

        forceStun = false;

        if (SkillPoints > 0)
        {
            FindObjectOfType<UI>().LvlUpBtn.SetActive(true);
        }
        else
        {
            FindObjectOfType<UI>().LvlUpBtn.SetActive(false);
        }
    }

    /// <summary>
    /// After a death, OnDead has already either saved the state or wiped all prefs. Saving here
    /// would overwrite that.
    /// </summary>
    void OnDestroy()
    {
        if (isDead)
            return;

        Save();
    }

    /// <summary>
    /// _teleportAnim is assigned in Awake, which runs before OnEnable. TeleportFunc waits on the
    /// flag this handler sets.
    /// </summary>
    void OnEnable()
    {
        _teleportAnim.OnAnimationDone += OnTeleportAnimDone;
    }

    void OnDisable()
    {
        _teleportAnim.OnAnimationDone -= OnTeleportAnimDone;
    }

    /// <summary>
    /// Rebuilds every attribute from BaseAttributes, so modifiers never pile up across calls.
    /// Skills scale a stat by (1 + factor * points): MaxHealth 100 with HealthFactor 0.1 and
    /// HealthSP 3 gives 130. Effects are then applied in list order, so +10 then ×2 gives 280 while
    /// ×2 then +10 gives 270.
    /// </summary>
    public void UpdateStates()
    {
        int i;
        int j;

        // One index runs over baseStates, states and BaseAttributes, so all three need at least
        // states.size entries.
        for (i = 0; i < states.size; i++)
        {
            baseStates[i] = states[i] = BaseAttributes[i];
        }

        states[CharacterAttribute.MaxHealth] += states[CharacterAttribute.MaxHealth] * skills.HealthFactor * skills.HealthSP;
        states[CharacterAttribute.MaxMana] += states[CharacterAttribute.MaxMana] * skills.ManaFactor * skills.ManaSP;
        states[CharacterAttribute.Attack] += states[CharacterAttribute.Attack] * skills.AttackFactor * skills.AttackSP;
        states[CharacterAttribute.Defence] += states[CharacterAttribute.Defence] * skills.DefenceFactor * skills.DefenceSP;
        states[CharacterAttribute.AttackSpeed] += states[CharacterAttribute.AttackSpeed] * skills.CastSpeedFactor * skills.CastSpeedSP;
        states[CharacterAttribute.CriticalChance] += states[CharacterAttribute.CriticalChance] * skills.CriticalRateFactor * skills.CriticalRateSP;
        states[CharacterAttribute.CriticalPower] += states[CharacterAttribute.CriticalPower] * skills.CriticalPowerFactor * skills.CriticalPowerSP;

        foreach (BaseEffect eff in Effects)
            for (j = 0; j < eff.AffectedStats.Length; j++)
                if (eff.AffectedStats[j].Multiplier)
                    states[eff.AffectedStats[j].Stat] *= eff.AffectedStats[j].Amount;
                else
                    states[eff.AffectedStats[j].Stat] += eff.AffectedStats[j].Amount;

        // Inverse of the threshold formula exp = 25·L² − 25·L. Exp 0 gives (25 + 25) / 50 = level
        // 1; Exp 700 gives floor(25 + 265.75) = 290, and 290 / 50 = 5.8, which truncates to level
        // 5. Level is overwritten here, so UpdateLevel must compare levels before it calls this
        // method.
        Level = (int)(Mathf.Floor(25 + Mathf.Sqrt(625 + 100 * Exp)) / 50);
        int lvlplus = Level + 1;
        // Level 5 gives 25·36 − 150 = 750 for the next threshold and 25·25 − 125 = 500 for the
        // current one.
        ExpToLevel = 25 * lvlplus * lvlplus - 25 * lvlplus;
        ExpToCurrentLevel = 25 * Level * Level - 25 * Level;

        HealthIndicator.SetMaxValue(states[CharacterAttribute.MaxHealth], Health, true);
        ManaIndicator.SetMaxValue(states[CharacterAttribute.MaxMana], Mana, true);
        ExpIndicator.SetMaxValue(ExpToLevel - ExpToCurrentLevel, Exp - ExpToCurrentLevel, true);
    }

    public float GetState(int Index)
    {
        return states[Index];
    }

    public float GetState(CharacterAttribute Name)
    {
        return states[Name];
    }

    /// <summary>
    /// Linear search that returns the first effect with a matching Id, or null. AddEffect never
    /// adds a second effect with the same Id, so the first match is the only one.
    /// </summary>
    public BaseEffect FindEffect(int Id)
    {
        foreach (BaseEffect Effect in Effects)
            if (Effect.Id == Id)
                return Effect;

        return null;
    }

    /// <summary>
    /// A repeat of an existing effect only lengthens it, never shortens it. With BaseDuration 10
    /// and 4 s left, the timer resets to 10; an override of 3 with 4 s left leaves it alone. An
    /// overrideDuration of 0 or less means the effect's own duration. Only a new effect changes
    /// stats, so only that branch calls UpdateStates.
    /// </summary>
    public void AddEffect(GameObject effectPrefab, float overrideDuration = 0)
    {
        BaseEffect Effect = FindEffect(effectPrefab.GetComponent<BaseEffect>().Id);

        if (Effect != null)
        {
            if (overrideDuration > 0)
            {
                if (overrideDuration > Effect.GetTimeLeft())
                    Effect.ResetTimer(overrideDuration);
            }
            else
            {
                if (Effect.BaseDuration > Effect.GetTimeLeft())
                    Effect.ResetTimer();
            }
        }
        else
        {
            // The prefab is instantiated, so each character gets its own effect instance with its
            // own timer.
            Effect = (Instantiate(effectPrefab) as GameObject).GetComponent<BaseEffect>();

            if (overrideDuration > 0)
                Effect.ResetTimer(overrideDuration);

            Effect.SetTarget(this);
            Effects.Add(Effect);
            effectsPanel.AddEffect(Effect);

            UpdateStates();
        }
    }

    /// <summary>
    /// Matches by Id, not by reference. The loop breaks right after Remove, since going on with a
    /// foreach over a list that has changed throws InvalidOperationException.
    /// </summary>
    public void RemoveEffect(BaseEffect effect)
    {
        foreach (var item in Effects)
        {
            if (item.Id == effect.Id)
            {
                Effects.Remove(item);
                UpdateStates();
                break;
            }
        }
    }

    void Update()
    {
        if (!isDead & Mana < states[CharacterAttribute.MaxMana])
        {
            // Unscaled time is used, so mana keeps regenerating while Time.timeScale is 0.
            tickTimer += Time.unscaledDeltaTime;

            if (tickTimer >= RegenTickRate)
            {
                // The timer is reset to 0 rather than reduced by RegenTickRate, so any overshoot
                // in a tick is dropped.
                tickTimer = 0;
                // Each tick restores a fraction of maximum mana: MaxMana 200 with ManaRegen 0.05
                // gives +10 per RegenTickRate seconds, capped at the maximum.
                Mana += states[CharacterAttribute.MaxMana] * states[CharacterAttribute.ManaRegen];

                if (Mana >= states[CharacterAttribute.MaxMana])
                    Mana = states[CharacterAttribute.MaxMana];
            }
        }

        rigidbody2D.MovePosition((Vector2)_transform.position + Force);

        if (Force.x > 0)
        {
            Force.x -= Friction;
            if (Force.x < 0)
                Force.x = 0;
        }

        if (Force.x < 0)
        {
            Force.x += Friction;
            if (Force.x > 0)
                Force.x = 0;
        }

        if (Force.y > 0)
        {
            Force.y -= Friction;
            if (Force.y < 0)
                Force.y = 0;
        }

        if (Force.y < 0)
        {
            Force.y += Friction;
            if (Force.y > 0)
                Force.y = 0;
        }

        HealthIndicator.SetValue(Health);
        ManaIndicator.SetValue(Mana);
        ExpIndicator.SetValue(Exp - ExpToCurrentLevel);

        // The blood overlay starts below 25% of maximum health and rises linearly. MaxHealth 200
        // gives p = 50; Health 20 gives alpha 1 − 20/50 = 0.6; Health 0 or less gives full alpha.
        float p = states[CharacterAttribute.MaxHealth] * 0.25f;
        if (Health < p)
        {
            if (Health > 0)
            {
                _bloodedScreen.SetAlpha(1 - Health / p);
            }
            else
            {
                _bloodedScreen.SetAlpha(1);
            }
        }
        else
        {
            _bloodedScreen.SetAlpha(0);
        }

        center = _renderer.bounds.center;
    }

    /// <summary>
    /// The isDead guard means only the first lethal call runs.
    /// </summary>
    void OnDead(bool byFire)
    {
        if (isDead)
            return;

        isDead = true;

        SoundManager.Instance.Die();

        FindObjectOfType<UI>().GameOverText.SetActive(true);
        GetComponent<BoxCollider2D>().enabled = false;
        _raycastCC.ForceSetCharacterState(CharacterState.DEATH);
        _raycastCC.Stun(true);

        if (byFire)
        {
            _animation.OnBurn();
        }

        // With a phoenix item, one is used up and progress is saved. The Health and Mana keys are
        // then deleted so that Load falls back to full maxima when the level restarts.
        if (_inventory.GetItemCount(Inventory.E_ITEM.PHOENIX) > 0)
        {
            _inventory.RemoveItem(Inventory.E_ITEM.PHOENIX, 1);
            _inventory.Save();
            Save();
            PlayerPrefs.DeleteKey("Health");
            PlayerPrefs.DeleteKey("Mana");
            PlayerPrefs.Save();
            GameMaster.Instance.RestartLevel(true);
        }
        else
        {
            // Without a phoenix item, all saved progress is wiped before loading level 0.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            GameMaster.Instance.LoadLevel(0, true);
        }
    }

    /// <summary>
    /// Toggles the sprite every 0.1 s while the duration runs; 2 s gives 20 toggles. The sprite is
    /// then forced visible, and the character stays invulnerable for 0.3 s more. TakeDamage starts
    /// this only when CharInvulNow is false, so two of these never overlap through that path.
    /// </summary>
    IEnumerator Invulnerability()
    {
        CharInvulNow = true;
        float duration = InvulnerabilityTime;
        float blinkTime = 0.1f;
        while (duration > 0)
        {
            _renderer.enabled = !_renderer.enabled;
            yield return new WaitForSeconds(blinkTime);
            duration -= blinkTime;
        }

        _renderer.enabled = true;
        yield return new WaitForSeconds(0.3f);
        CharInvulNow = false;
        yield return null;
    }

    public bool IsInvul()
    {
        return CharInvulNow;
    }

    public void DisableInvul(bool disable)
    {
        disableInvul = disable;
    }

    /// <summary>
    /// Armor divides damage: 30 against Defence 1.5 becomes 20, and a Defence between 0 and 1
    /// increases it. A Defence of 0 skips the division. The floating text shows the amount after
    /// armor, truncated, even on the killing hit.
    /// </summary>
    public void TakeDamage(float amount, bool applyArmor = true, bool invulnerability = true, bool byFire = false)
    {
        if (isDead || (CharInvulNow && invulnerability && !disableInvul) || cheatGodMode)
            return;

        if (applyArmor && states[CharacterAttribute.Defence] != 0)
            amount /= states[CharacterAttribute.Defence];

        Health -= amount;

        if (Health <= 0)
        {
            Health = 0;
            OnDead(byFire);
        }
        else
        {
            if (InvulnerabilityOnDamage && invulnerability && !disableInvul)
                StartCoroutine(Invulnerability());
        }

        _floatingTextPool.GetObject().GetComponent<FloatingText>().Init(_renderer, "-" + (int)amount + " HP", Color.red);
    }

    public void Poison(float damage)
    {
        _poisoning.AddEffect(damage);
    }

    /// <summary>
    /// A percentage of maximum health that skips armor but respects invulnerability: 10 against
    /// MaxHealth 250 deals 25.
    /// </summary>
    public void TakeDamagePercent(float amount, bool byFire = false)
    {
        TakeDamage((states[CharacterAttribute.MaxHealth] / 100f * amount), false, true, byFire);
    }

    /// <summary>
    /// Skips invulnerability but not god mode. The floating text shows the health that was left.
    /// </summary>
    public void Kill(bool byFire = false)
    {
        if (isDead || cheatGodMode)
            return;

        _floatingTextPool.GetObject().GetComponent<FloatingText>().Init(_renderer, "-" + (int)Health + " HP", Color.red);
        Health = 0;
        OnDead(byFire);
    }

    /// <summary>
    /// The displayed gain is cut to what was actually added: MaxHealth 100, Health 90 and amount 25
    /// give Health 100 and show "+10 HP".
    /// </summary>
    public void AddHealth(float amount)
    {
        if (isDead)
            return;

        Health += amount;

        if (Health > states[CharacterAttribute.MaxHealth])
        {
            amount -= (Health - states[CharacterAttribute.MaxHealth]);
            Health = states[CharacterAttribute.MaxHealth];
        }

        _floatingTextPool.GetObject().GetComponent<FloatingText>().Init(_renderer, "+" + (int)amount + " HP", Color.green);
    }

    public void AddHealthPercent(float amount)
    {
        AddHealth(states[CharacterAttribute.MaxHealth] / 100f * amount);
    }

    /// <summary>
    /// Same clamping and display rule as AddHealth, applied to mana.
    /// </summary>
    public void AddMana(float amount)
    {
        if (isDead)
            return;

        Mana += amount;

        if (Mana > states[CharacterAttribute.MaxMana])
        {
            amount -= (Mana - states[CharacterAttribute.MaxMana]);
            Mana = states[CharacterAttribute.MaxMana];
        }

        _floatingTextPool.GetObject().GetComponent<FloatingText>().Init(_renderer, "+" + (int)amount + " MP", Color.blue);
    }

    public void AddManaPercent(float amount)
    {
        AddMana(states[CharacterAttribute.MaxMana] / 100f * amount);
    }

    /// <summary>
    /// The divider lowers the cost: 20 with a divider of 2 takes 10 mana. This is not guarded by
    /// isDead, shows no text, and clamps at 0.
    /// </summary>
    public void DecreaseMana(float amount)
    {
        if (states[CharacterAttribute.ManaConsupationDivider] != 0)
            Mana -= amount / states[CharacterAttribute.ManaConsupationDivider];
        else
            Mana -= amount;

        if (Mana < 0)
            Mana = 0;
    }

    public void DecreaseManaPercent(float amount)
    {
        DecreaseMana(states[CharacterAttribute.MaxMana] / 100f * amount);
    }

    /// <summary>
    /// Grants 6 skill points for each level gained, so a jump of two levels gives 12. Level is
    /// compared before UpdateStates is called, because UpdateStates overwrites Level from Exp.
    /// Health and Mana are refilled after it so that they use the new maxima.
    /// </summary>
    public void UpdateLevel()
    {
        int newLvl = (int)(Mathf.Floor(25 + Mathf.Sqrt(625 + 100 * Exp)) / 50);

        if (newLvl > Level)
        {
            SoundManager.Instance.LevelUp();
            SkillPoints += (newLvl - Level) * 6;
            _animation.LvlUp();
            LevelUpMsg.SetActive(true);
            Level = newLvl;
            UpdateStates();
            FindObjectOfType<UI>().LvlUpBtn.SetActive(true);
            Health = states[CharacterAttribute.MaxHealth];
            Mana = states[CharacterAttribute.MaxMana];
            LevelIndicator.text = Level.ToString();
        }
    }

    public void AddExp(int amount)
    {
        Exp += amount;
        _floatingTextPool.GetObject().GetComponent<FloatingText>().Init(_renderer, "+" + amount + " EXP", new Color32(255, 174, 0, 255));
        UpdateLevel();
    }

    /// <summary>
    /// The percentage is of ExpToLevel, the total threshold, not of the current level's span: 10%
    /// of 750 gives 75, truncated to an int.
    /// </summary>
    public void AddExpPercent(float amount)
    {
        AddExp((int)(ExpToLevel / 100f * amount));
    }

    public void AddMoney(int amount)
    {
        _inventory.Money += amount;
    }

    public bool IsFullHP()
    {
        return Health >= states[CharacterAttribute.MaxHealth];
    }

    public bool IsFullMP()
    {
        return Mana >= states[CharacterAttribute.MaxMana];
    }

    /// <summary>
    /// Inventory.Save runs before PlayerPrefs.Save, so its writes are flushed in the same call.
    /// </summary>
    void Save()
    {
        PlayerPrefs.SetInt("Level", Level);
        PlayerPrefs.SetInt("EXP", Exp);
        PlayerPrefs.SetInt("SP", SkillPoints);
        PlayerPrefs.SetFloat("Health", Health);
        PlayerPrefs.SetFloat("Mana", Mana);
        _inventory.Save();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Skills load before UpdateStates because the bonuses read skill points. UpdateStates runs
    /// before Health and Mana are read so that their defaults are the computed maxima. The saved
    /// Level is replaced by the value UpdateStates derives from Exp.
    /// </summary>
    void Load()
    {
        Level = PlayerPrefs.GetInt("Level", 1);
        Exp = PlayerPrefs.GetInt("EXP", 0);
        SkillPoints = PlayerPrefs.GetInt("SP", 0);
        skills.Load();
        UpdateStates();
        Health = PlayerPrefs.GetFloat("Health", states[CharacterAttribute.MaxHealth]);
        Mana = PlayerPrefs.GetFloat("Mana", states[CharacterAttribute.MaxMana]);
        _inventory.Load();
    }

    public void EraseData()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Knockback: horizontal speed starts at 8·force and drops by 6 per second; vertical speed
    /// starts at 4.5·force and drops by 8 per second. With force 1, the horizontal push lasts about
    /// 1.33 s and the rise turns to a fall after about 0.56 s. Tx and ty are magnitudes along the
    /// step, and the sign of direction is applied only at the Translate. AddImpulse does not stop
    /// an impulse that is already running.
    /// </summary>
    IEnumerator Impulse(float direction, float force)
    {
        _raycastCC.controllerActive = false;
        _mobileInput.BlockInput(true);
        _mobileInput.Reset();
        forceStun = true;

        float forceX = 8 * force;
        float forceY = 4.5f * force;
        float dragX = 6;
        float dragY = 8;

        while (forceX != 0 || forceY != 0)
        {
            // While the component is disabled, the knockback pauses without moving or decaying.
            if (!enabled)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            float tx = forceX * Time.deltaTime;
            float ty = forceY * Time.deltaTime;

            if (forceX != 0)
            {
                forceX -= dragX * Time.deltaTime;
                if (forceX < 0)
                    forceX = 0;

                if (direction > 0)
                {
                    // Rays from the top, middle and bottom of the sprite probe ahead by half its
                    // width plus the step. A hit cuts the step so the edge stops at the wall and
                    // ends the horizontal push. Each ray after the first uses the already
                    // shortened step.
                    float halfWidth = _renderer.bounds.max.x - _renderer.bounds.center.x;

                    Vector2 rayStart = new Vector2(_renderer.bounds.center.x, _renderer.bounds.max.y);
                    RaycastHit2D hit = Physics2D.Raycast(rayStart, new Vector2(1, 0), halfWidth + tx, FloorLayer);
                    if (hit)
                    {
                        tx = hit.distance - halfWidth;
                        forceX = 0;
                    }

                    rayStart = new Vector2(_renderer.bounds.center.x, _renderer.bounds.center.y);
                    hit = Physics2D.Raycast(rayStart, new Vector2(1, 0), halfWidth + tx, FloorLayer);
                    if (hit)
                    {
                        tx = hit.distance - halfWidth;
                        forceX = 0;
                    }

                    rayStart = new Vector2(_renderer.bounds.center.x, _renderer.bounds.min.y);
                    hit = Physics2D.Raycast(rayStart, new Vector2(1, 0), halfWidth + tx, FloorLayer);
                    if (hit)
                    {
                        tx = hit.distance - halfWidth;
                        forceX = 0;
                    }
                }

                if (direction < 0)
                {
                    float halfWidth = _renderer.bounds.center.x - _renderer.bounds.min.x;

                    Vector2 rayStart = new Vector2(_renderer.bounds.center.x, _renderer.bounds.max.y);
                    RaycastHit2D hit = Physics2D.Raycast(rayStart, new Vector2(-1, 0), halfWidth + tx, FloorLayer);
                    if (hit)
                    {
                        tx = hit.distance - halfWidth;
                        forceX = 0;
                    }

                    rayStart = new Vector2(_renderer.bounds.center.x, _renderer.bounds.center.y);
                    hit = Physics2D.Raycast(rayStart, new Vector2(-1, 0), halfWidth + tx, FloorLayer);
                    if (hit)
                    {
                        tx = hit.distance - halfWidth;
                        forceX = 0;
                    }

                    rayStart = new Vector2(_renderer.bounds.center.x, _renderer.bounds.min.y);
                    hit = Physics2D.Raycast(rayStart, new Vector2(-1, 0), halfWidth + tx, FloorLayer);
                    if (hit)
                    {
                        tx = hit.distance - halfWidth;
                        forceX = 0;
                    }
                }
            }

            if (forceY != 0)
            {
                forceY -= dragY * Time.deltaTime;

                // Rising rays from the left, middle and right check the ceiling. A hit sets forceY
                // just below zero so that the falling branch takes over on the next pass.
                if (forceY > 0)
                {
                    float halfHeight = _renderer.bounds.max.y - _renderer.bounds.center.y;

                    Vector2 rayStart = new Vector2(_renderer.bounds.min.x, _renderer.bounds.center.y);
                    RaycastHit2D hit = Physics2D.Raycast(rayStart, new Vector2(0, 1), ty + halfHeight, FloorLayer);
                    if (hit)
                    {
                        ty = hit.distance - halfHeight;
                        forceY = -0.001f;
                    }

                    rayStart = new Vector2(_renderer.bounds.center.x, _renderer.bounds.center.y);
                    hit = Physics2D.Raycast(rayStart, new Vector2(0, 1), ty + halfHeight, FloorLayer);
                    if (hit)
                    {
                        ty = hit.distance - halfHeight;
                        forceY = -0.001f;
                    }

                    rayStart = new Vector2(_renderer.bounds.max.x, _renderer.bounds.center.y);
                    hit = Physics2D.Raycast(rayStart, new Vector2(0, 1), ty + halfHeight, FloorLayer);
                    if (hit)
                    {
                        ty = hit.distance - halfHeight;
                        forceY = -0.001f;
                    }
                }

                if (forceY < 0)
                {
                    // Once the horizontal push is spent, the loop ends and the raycast controller
                    // takes over the fall.
                    if (forceX == 0)
                        break;

                    float halfHeight = _renderer.bounds.max.y - _renderer.bounds.center.y;

                    Vector2 rayStart = new Vector2(_renderer.bounds.min.x, _renderer.bounds.center.y);
                    RaycastHit2D hit = Physics2D.Raycast(rayStart, new Vector2(0, -1), Mathf.Abs(ty) + halfHeight, FloorLayer);
                    if (hit)
                    {
                        ty = -(hit.distance - halfHeight);
                        forceY = 0;
                    }

                    rayStart = new Vector2(_renderer.bounds.center.x, _renderer.bounds.center.y);
                    hit = Physics2D.Raycast(rayStart, new Vector2(0, -1), Mathf.Abs(ty) + halfHeight, FloorLayer);
                    if (hit)
                    {
                        ty = -(hit.distance - halfHeight);
                        forceY = 0;
                    }

                    rayStart = new Vector2(_renderer.bounds.max.x, _renderer.bounds.center.y);
                    hit = Physics2D.Raycast(rayStart, new Vector2(0, -1), Mathf.Abs(ty) + halfHeight, FloorLayer);
                    if (hit)
                    {
                        ty = -(hit.distance - halfHeight);
                        forceY = 0;
                    }
                }
            }

            _transform.Translate(tx * Mathf.Sign(direction), ty, 0);

            yield return new WaitForFixedUpdate();
        }

        _mobileInput.BlockInput(false);
        _raycastCC.controllerActive = true;
        // forceStun is cleared only after the end of this frame, so IsStunned still reports true
        // for the frame in which control comes back.
        yield return new WaitForEndOfFrame();
        forceStun = false;
        yield return null;
    }

    public void AddImpulse(float direction, float force)
    {
        if (isDead)
            return;

        StartCoroutine(Impulse(direction, force));
    }

    /// <summary>
    /// Leaves the timed stun to the raycast controller and clears any pending mobile input.
    /// </summary>
    public void Stun(float Seconds)
    {
        if (isDead)
            return;

        _raycastCC.Stun(Seconds);
        _mobileInput.Reset();
    }

    public bool IsStunned()
    {
        return forceStun || _raycastCC.IsStunned();
    }

    /// <summary>
    /// Fade out, wait for the first teleport animation, move, play it again, fade in, wait again,
    /// then restore control. Each fade step lerps alpha by 2.5·deltaTime, so at 60 fps going from 1
    /// to 0.06 takes about 66 frames (about 1.1 s). The done flag is cleared before each
    /// StartAnimation; an animation that ends during a fade leaves it true, and the wait that
    /// follows passes at once.
    /// </summary>
    IEnumerator TeleportFunc(Vector2 target)
    {
        teleportInProgress = true;
        _mobileInput.BlockInput(true);
        _mobileInput.Reset();
        _raycastCC.Velocity = Vector3.zero;
        _raycastCC.controllerActive = false;
        _collider.enabled = false;
        teleportAnimDone = false;
        _teleportAnim.StartAnimation();
        yield return new WaitForSeconds(0.1f);

        Color c = _renderer.color;

        while (c.a > 0.06f)
        {
            c.a = Mathf.Lerp(c.a, 0, 2.5f * Time.deltaTime);
            _renderer.color = c;
            yield return new WaitForEndOfFrame();
        }

        c.a = 0;
        _renderer.color = c;

        while (!teleportAnimDone)
        {
            yield return new WaitForEndOfFrame();
        }

        SoundManager.Instance.AfterTeleport();

        // z is kept so the sprite stays on its render depth.
        _transform.position = new Vector3(target.x, target.y, _transform.position.z);
        teleportAnimDone = false;
        _teleportAnim.StartAnimation();

        yield return new WaitForSeconds(0.3f);
        while (c.a <= 0.94f)
        {
            c.a = Mathf.Lerp(c.a, 1, 2.5f * Time.deltaTime);
            _renderer.color = c;
            yield return new WaitForEndOfFrame();
        }

        c.a = 1;
        _renderer.color = c;

        while (!teleportAnimDone)
        {
            yield return new WaitForEndOfFrame();
        }

        _collider.enabled = true;
        _raycastCC.controllerActive = true;
        _mobileInput.BlockInput(false);
        teleportInProgress = false;
    }

    /// <summary>
    /// The teleportInProgress guard stops a second teleport from starting while the coroutine still
    /// has the controller, collider and input turned off.
    /// </summary>
    public void TeleportTo(Vector2 target)
    {
        if (isDead || teleportInProgress)
            return;

        SoundManager.Instance.Teleport();
        StartCoroutine(TeleportFunc(target));
    }

    void OnTeleportAnimDone()
    {
        teleportAnimDone = true;
    }

    /// <summary>
    /// Impulse and TeleportFunc both unblock input when they finish, whatever was set here.
    /// </summary>
    public void BlockInput(bool block)
    {
        _mobileInput.BlockInput(block);
    }
}
