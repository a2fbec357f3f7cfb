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

    // Free points left on screen and the points moved into each skill since Init, by the indexes below.
    private int freePoints;
    private int[] moved = new int[7];

    private const int Health = 0, Mana = 1, Attack = 2, Defence = 3, CastSpeed = 4, CriticalRate = 5, CriticalPower = 6;

    /// <summary>
    /// Called by Pause each time the screen opens.
    /// </summary>
    public void Init()
    {
        character = FindObjectOfType<Character>();
        skills = character.GetComponent<Skills>();

        freePoints = character.SkillPoints;
        System.Array.Clear(moved, 0, moved.Length);

        UpdateTexts();
    }

    private void UpdateTexts()
    {
        SkillPointsText.text = freePoints.ToString();
        HealthText.text = (skills.HealthSP + moved[Health]).ToString();
        ManaText.text = (skills.ManaSP + moved[Mana]).ToString();
        AttackText.text = (skills.AttackSP + moved[Attack]).ToString();
        DefenceText.text = (skills.DefenceSP + moved[Defence]).ToString();
        CastSpeedText.text = (skills.CastSpeedSP + moved[CastSpeed]).ToString();
        CriticalRateText.text = (skills.CriticalRateSP + moved[CriticalRate]).ToString();
        CriticalPowerText.text = (skills.CriticalPowerSP + moved[CriticalPower]).ToString();
    }

    public void AddHealth() { Add(Health, int.MaxValue); }
    public void AddMana() { Add(Mana, int.MaxValue); }
    public void AddAttack() { Add(Attack, int.MaxValue); }
    public void AddDefence() { Add(Defence, int.MaxValue); }
    public void AddCastSpeed() { Add(CastSpeed, int.MaxValue); }
    public void AddCriticalRate() { Add(CriticalRate, skills.MaxCriticalRateSP - skills.CriticalRateSP); }
    public void AddCriticalPower() { Add(CriticalPower, skills.MaxCriticalPowerSP - skills.CriticalPowerSP); }

    /// <summary>
    /// Moves one free point, if any is left, into the skill; room is how many more points it may
    /// take (the critical skills are capped).
    /// </summary>
    private void Add(int skill, int room)
    {
        if (moved[skill] >= room || freePoints <= 0)
        {
            return;
        }

        SoundManager.Instance.Button();
        freePoints--;
        moved[skill]++;
        UpdateTexts();
    }

    public void Apply()
    {
        skills.HealthSP += moved[Health];
        skills.ManaSP += moved[Mana];
        skills.AttackSP += moved[Attack];
        skills.DefenceSP += moved[Defence];
        skills.CastSpeedSP += moved[CastSpeed];
        skills.CriticalRateSP += moved[CriticalRate];
        skills.CriticalPowerSP += moved[CriticalPower];
        character.SkillPoints = freePoints;
        System.Array.Clear(moved, 0, moved.Length);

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
