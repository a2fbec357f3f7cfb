using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The talents screen. Each Add button moves one free skill point into its skill on screen; Apply
/// writes the moved points into Skills and Character.SkillPoints, saves Skills and rebuilds the
/// character's stats. Points moved but not applied are dropped by the next Init.
/// </summary>
public class SkillsMenu : MonoBehaviour
{
    public Text SkillPointsText;
    public Text HealthText;
    public Text ManaText;
    public Text AttackText;
    public Text DefenceText;
    public Text CastSpeedText;
    public Text CriticalRateText;
    public Text CriticalPowerText;

    private Character character;
    private Skills skills;

    // Free points left on screen and the points moved into each skill since Init.
    private int freePoints;
    private int health;
    private int mana;
    private int attack;
    private int defence;
    private int castSpeed;
    private int criticalRate;
    private int criticalPower;

    /// <summary>
    /// Called by Pause each time the screen opens.
    /// </summary>
    public void Init()
    {
        character = FindObjectOfType<Character>();
        skills = character.GetComponent<Skills>();

        freePoints = character.SkillPoints;
        health = mana = attack = defence = castSpeed = criticalRate = criticalPower = 0;

        UpdateTexts();
    }

    private void UpdateTexts()
    {
        SkillPointsText.text = freePoints.ToString();
        HealthText.text = (skills.HealthSP + health).ToString();
        ManaText.text = (skills.ManaSP + mana).ToString();
        AttackText.text = (skills.AttackSP + attack).ToString();
        DefenceText.text = (skills.DefenceSP + defence).ToString();
        CastSpeedText.text = (skills.CastSpeedSP + castSpeed).ToString();
        CriticalRateText.text = (skills.CriticalRateSP + criticalRate).ToString();
        CriticalPowerText.text = (skills.CriticalPowerSP + criticalPower).ToString();
    }

    /// <summary>
    /// Takes one free point if any is left.
    /// </summary>
    private bool TakePoint()
    {
        if (freePoints <= 0)
        {
            return false;
        }

        SoundManager.Instance.Button();
        freePoints--;
        return true;
    }

    public void AddHealth()
    {
        if (TakePoint())
        {
            health++;
            UpdateTexts();
        }
    }

    public void AddMana()
    {
        if (TakePoint())
        {
            mana++;
            UpdateTexts();
        }
    }

    public void AddAttack()
    {
        if (TakePoint())
        {
            attack++;
            UpdateTexts();
        }
    }

    public void AddDefence()
    {
        if (TakePoint())
        {
            defence++;
            UpdateTexts();
        }
    }

    public void AddCastSpeed()
    {
        if (TakePoint())
        {
            castSpeed++;
            UpdateTexts();
        }
    }

    public void AddCriticalRate()
    {
        // Capped: no point is taken once the skill holds MaxCriticalRateSP.
        if (skills.CriticalRateSP + criticalRate >= skills.MaxCriticalRateSP)
        {
            return;
        }

        if (TakePoint())
        {
            criticalRate++;
            UpdateTexts();
        }
    }

    public void AddCriticalPower()
    {
        if (skills.CriticalPowerSP + criticalPower >= skills.MaxCriticalPowerSP)
        {
            return;
        }

        if (TakePoint())
        {
            criticalPower++;
            UpdateTexts();
        }
    }

    public void Apply()
    {
        skills.HealthSP += health;
        skills.ManaSP += mana;
        skills.AttackSP += attack;
        skills.DefenceSP += defence;
        skills.CastSpeedSP += castSpeed;
        skills.CriticalRateSP += criticalRate;
        skills.CriticalPowerSP += criticalPower;
        character.SkillPoints = freePoints;
        health = mana = attack = defence = castSpeed = criticalRate = criticalPower = 0;

        skills.Save();
        character.UpdateStates();
        SoundManager.Instance.Apply();

        if (character.SkillPoints <= 0)
        {
            FindObjectOfType<UI>().LvlUpBtn.SetActive(false);
        }

        UpdateTexts();
    }
}
