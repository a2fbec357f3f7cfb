// Jobs 2–8 on the enemies level (scene 2; 5 with DisableInvul): HUD, moving, shooting, enemies,
// the bat, level up and talents, damage and death, the level key and exit.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Starts the program with the given prefs, loads the scene and runs one frame so its objects
    /// have started before any Place or set.
    /// </summary>
    private void Level(int scene, params (string, int)[] prefs)
    {
        Begin(prefs);
        Run("load " + scene, "frames 1");
    }

    /// <summary>
    /// Animator state of the wizard's sprite, compared below with CharState values.
    /// </summary>
    private int State { get { return Get<Animator>("Character/Sprite").GetInteger("State"); } }

    [Fact]
    public void LevelStartFadesInNamesTheLevelAndSizesTheHudFromSavedStats()
    {
        PlayerPrefs.SetFloat("Health", 30);
        // Log captures console output during start-up; the expected show call with argument 1 must
        // appear there.
        string log = Log(() => Level(2, ("EXP", 100), ("Money", 500), ("HealthSP", 10)));
        Assert.Contains("Appodeal.show(1)", log);
        Assert.Contains(Host.GuiLabels, l => l.StartsWith("texture"));
        Run("frames 2");
        Assert.Equal("2", Get<Text>("UI/HPMPEXP/Level").text);
        // Each HealthSP point adds 10 to max health, as the talents case shows (2 points give
        // 120). So HealthSP 10 gives 200, and the saved 30 fills 30/200 = 0.15.
        Assert.Equal(0.15f, Get<Image>("UI/HPMPEXP/HP").fillAmount, 3);
        Assert.Equal(0.5f, Get<Image>("UI/HPMPEXP/EXP").fillAmount, 3);
        // Money is shown as $ followed by ten zero-padded digits.
        Assert.Equal("$0000000500", Get<Text>("UI/Money").text);
        Assert.Contains(Host.GuiLabels, l => l.Contains("FPS"));
        Assert.True(Get<Image>("UI/BloodedScreen").color.a > 0);
        Run("frames 240");
        // The fade label is gone and the level name shown after 240 frames. About 300 frames later
        // the name panel has been switched off.
        Assert.DoesNotContain(Host.GuiLabels, l => l.StartsWith("texture"));
        Assert.Equal("Stage 1-1", Get<Text>("UI/LevelNameMsg/LevelNameText").text);
        Assert.True(Get<Text>("UI/LevelNameMsg/LevelNameText").color.a > 0);
        Run("frames 300");
        Assert.False(Find("UI/LevelNameMsg").activeSelf);
    }

    [Fact]
    public void WizardWalksRunsJumpsAndDropsByKeysAndTouch()
    {
        Level(2);
        Run("down right", "frames 60");
        Assert.Equal((int)CharState.WALK, State);
        // Shift held for 30 frames makes the wizard run, so after 60 frames of walking and 30 of
        // running x must land between 7.8 and 8.2.
        Run("down left shift", "frames 30", "up left shift", "up right", "frames 1");
        Assert.InRange(Wizard.transform.position.x, 7.8f, 8.2f);
        // The camera trails the wizard by at most 0.2 and never gets ahead of it.
        Assert.InRange(Find("Main Camera").transform.position.x, Wizard.transform.position.x - 0.2f, Wizard.transform.position.x);
        Run("tap space", "frames 10");
        Assert.Equal((int)CharState.JUMP, State);
        Run("frames 60");
        Assert.Equal(3, Wizard.transform.position.y, 1);
        // Holding down during the jump switches the state to FALL.
        Run("down down", "frames 10");
        Assert.Equal((int)CharState.FALL, State);
        // The on-screen Backward button works like the left key. After 60 frames x is back at
        // about 5, on the ground at y 1 and idle.
        Run("up down", "frames 30", "touch Backward down", "frames 60", "touch Backward up", "frames 3");
        Assert.Equal(5, Wizard.transform.position.x, 1);
        Assert.Equal(1, Wizard.transform.position.y, 2);
        Assert.Equal((int)CharState.IDLE, State);
        Run("touch Jump down", "frames 5", "touch Jump up");
        Assert.True(Wizard.transform.position.y > 1);
    }

    [Fact]
    public void FireballCostsManaAndHurtsTheEnemyItHits()
    {
        Level(2);
        Place(13, frames: 5);
        Run("tap x", "frames 1");
        // A shot costs 10 mana (100 to 90), and the touch Fire button charges the same 10.
        Assert.Equal(90, Wizard.Mana);
        Assert.Equal((int)CharState.ATTACK, State);
        Run("frames 40", "gui");
        // The damage label is read from the gui dump and may show 10 or 20.
        Assert.Matches("label \"-(10|20) HP\"", Output.ToString());
        float mana = Wizard.Mana;
        Run("touch Fire down", "frames 2", "touch Fire up");
        Assert.Equal(mana - 10, Wizard.Mana);
    }

    [Fact]
    public void KilledBugGivesExpAndMoneyTheCounterCountsUp()
    {
        Level(2, ("AttackSP", 20));
        Place(13, frames: 5);
        Run("down x", "frames 120", "up x");
        // With AttackSP 20, 120 frames of held fire kill the bug, which pays 50 exp and between
        // 270 and 329 money, within 10% of 300.
        Assert.False(Find("Bug").activeSelf);
        Assert.Equal(50, Wizard.Exp);
        int money = Wizard.inventory.Money;
        Assert.InRange(money, 270, 329);
        // The money text counts up toward the new total, so right after the kill it still differs.
        // Sixty frames later it matches.
        Assert.NotEqual(money.ToString("$0000000000"), Get<Text>("UI/Money").text);
        Run("frames 60");
        Assert.Equal(money.ToString("$0000000000"), Get<Text>("UI/Money").text);

        // The same bug in stage 3 (level 9 of its table) is tougher and pays more.
        Run("load 12", "frames 1");
        Place(13, frames: 5);
        Run("down x", "frames 120", "up x");
        // In scene 12 the same 120 frames leave the bug alive and 240 more are needed. It pays 130
        // exp and 1134 to 1386 money, exactly 1260 ± 10%.
        Assert.True(Find("Bug").activeSelf);
        Run("down x", "frames 240", "up x");
        Assert.False(Find("Bug").activeSelf);
        Assert.Equal(50 + 130, Wizard.Exp);
        Assert.InRange(Wizard.inventory.Money - money, 1134, 1386);
    }

    [Fact]
    public void AmbushersWaitForTheWizardAndShootersFireFromAfar()
    {
        Level(2, ("HealthSP", 20));
        Place(54, frames: 5);
        Run("frames 60");
        // Sixty frames with the wizard at 54 leave DropAI resting at y 4.
        Assert.Equal(4, Find("DropAI").transform.position.y);
        Place(57.5f, 1.5f, frames: 5);
        // The lowest y is tracked over 180 frames so an overshoot below the floor would show, not
        // just where DropAI ends.
        float lowest = 4;
        for (int i = 0; i < 180; i++)
        {
            Run("frames 1");
            lowest = Math.Min(lowest, Find("DropAI").transform.position.y);
        }
        // It ends at about y 1 and never dips to 0.95 or below.
        Assert.Equal(1, Find("DropAI").transform.position.y, 1);
        Assert.True(lowest > 0.95f);
        Assert.True(Find("DropAI/HitBox").activeSelf);
        Place(51, frames: 5);
        float health = Wizard.Health;
        Run("frames 200");
        Assert.True(Wizard.Health < health);
        // From x 51 the wizard is hurt, and some thrown object has travelled past x 50.
        Assert.Contains(Find("ThrowablePool").transform.Cast<Transform>(), t => t.position.x > 50);
        Place(68, frames: 5);
        int fan = 0;
        for (int i = 0; i < 60; i++)
        {
            Run("frames 1");
            // The peak count of active pool fireballs over 60 frames must be exactly 5.
            fan = Math.Max(fan, Find("FireballPool").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        }
        Assert.Equal(5, fan);
        Run("frames 150");
        Place(95, frames: 5);
        Run("frames 60");
        // A tower projectile must be between x 94 and 100 within 60 frames of the wizard standing
        // at 95.
        Assert.Contains(Find("TowerProjectilePool").transform.Cast<Transform>(), t => t.position.x > 94 && t.position.x < 100);
        Run("frames 150");
        Place(84, frames: 5);
        health = Wizard.Health;
        Run("frames 120");
        Assert.True(Find("ShadowWizardAI/HitBox").activeSelf);
        Assert.True(Wizard.Health < health);
    }

    [Fact]
    public void BugPatrolsToEachOfItsLimits()
    {
        Level(2);
        // The patrol limits are edited before the bug moves. It must pass x 21.5 and then x 19.5,
        // so it goes both ways.
        Run("set Bug Bug.PatrolDistanceLeft 1", "set Bug Bug.PatrolDistanceRight 2");
        Assert.True(Until(() => Find("Bug").transform.position.x > 21.5f, 900));
        Assert.True(Until(() => Find("Bug").transform.position.x < 19.5f, 120));
    }

    [Fact]
    public void ShotFromAGrownPoolStartsAtTheWizard()
    {
        Begin();
        // With the pool's initial size at 1, the second shot 30 frames later forces the pool to
        // grow to 2 children.
        Run("load 2", "set PlayerFireballPool GameObjectsPool.InitialSize 1", "frames 2", "tap x", "frames 30", "tap x", "frames 1");
        Assert.Equal(2, Find("PlayerFireballPool").transform.childCount);
        // Both shots, including the newly grown one, must be past x 2.5, not left at the pool's
        // position.
        Assert.All(Find("PlayerFireballPool").transform.Cast<Transform>(), t => Assert.True(t.position.x > 2.5f));
    }

    [Fact]
    public void ShotSmallBugsExplodeOnceAndComeBackVisible()
    {
        PlayerPrefs.SetFloat("Health", 20);
        Level(5);
        Place(27, frames: 75);
        Run("tap x", "frames 60");
        Assert.False(Find("SmallBug").activeSelf);
        // The explosion takes 14 to 18 divided by 5, scaled as shown, so health must end between
        // 16.4 and about 17.67.
        Assert.InRange(Wizard.Health, 20 - 18 / 5f, 20 - 14 / 5f * (1 - 1 / 6f));

        Place(38, frames: 2);
        Run("tap x", "frames 60");
        Assert.False(Find("PoisonBug").activeSelf);
        // The killed PoisonBug is inactive but its alpha is back at 1.
        Assert.Equal(1, Get<SpriteRenderer>("PoisonBug").color.a);
    }

    [Fact]
    public void ShadowFadesAwayWhenKilled()
    {
        Level(2, ("AttackSP", 20));
        Place(62, frames: 5);
        // The wait lets the shadow's alpha reach 0.37 before it is shot; the wait's result is not
        // asserted.
        Until(() => Get<SpriteRenderer>("ShadowAI").color.a >= 0.37f, 900);
        Run("down x", "frames 90", "up x");
        Assert.Equal(50, Wizard.Exp);
        // Exp is paid at once, but the shadow is switched off only after 120 further frames.
        Run("frames 120");
        Assert.False(Find("ShadowAI").activeSelf);
    }

    [Fact]
    public void WallGunShootsAlongItsLine()
    {
        Level(2);
        Place(126, frames: 5);
        Run("frames 240");
        // At x 126 the gun does no harm for 240 frames; at x 130 it does.
        Assert.Equal(100, Wizard.Health);
        Place(130, frames: 5);
        Run("frames 240");
        Assert.True(Wizard.Health < 100);
    }

    [Fact]
    public void BatChasesTheWizardInSightAndFliesHomeWhenLost()
    {
        Level(2);
        Place(108, frames: 5);
        Run("frames 60");
        // The bat stays exactly at (114, 3, 0) until the wizard comes within sight.
        Assert.Equal(new Vector3(114, 3, 0), Find("TheBat").transform.position);
        Place(111, frames: 5);
        Run("frames 60");
        Assert.True(Find("TheBat").transform.position.x < 113);
        Assert.True(Wizard.Health < 100);
        Place(96, frames: 5);
        Run("frames 300");
        // After 300 frames with the wizard at 96 the bat is back at exactly its start.
        Assert.Equal(new Vector3(114, 3, 0), Find("TheBat").transform.position);
    }

    [Fact]
    public void ExpLevelsUpAndTheTalentsScreenSpendsThePoints()
    {
        Level(2, ("AttackSP", 20), ("EXP", 40), ("CriticalRateSP", 89), ("CastSpeedSP", 10));
        Place(13, frames: 5);
        Run("down x", "frames 60", "up x");
        // Starting from EXP 40, the bug's 50 exp reaches level 2 with 6 skill points.
        Assert.Equal(2, Wizard.Level);
        Assert.Equal(1, Get<Animator>("Character/Sprite").speed);
        Assert.Equal(6, Wizard.SkillPoints);
        Assert.True(Find("UI/LevelUpMsg").activeSelf);
        Run("click UI/LvlUpBtn");
        // Clicking the level-up button pauses time (timeScale 0) and opens the skills menu.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find("UI/Pause/SkillsMenu").activeSelf);
        Run("click UI/Pause/SkillsMenu/AddHealth", "click UI/Pause/SkillsMenu/AddHealth",
            "click UI/Pause/SkillsMenu/AddCriticalRate", "click UI/Pause/SkillsMenu/AddCriticalRate");
        // After two health and two critical rate clicks the label must read 3, with CriticalRateSP
        // starting at 89.
        Assert.Equal("3", Get<Text>("UI/Pause/SkillsMenu/SkillPoints").text);
        Run("click UI/Pause/SkillsMenu/Apply");
        // Apply makes the points take effect: MaxHealth is 100 + 2 × 10 and HealthSP is saved as
        // 2. The button stays while points remain.
        Assert.Equal(120, Wizard.GetState(CharacterAttribute.MaxHealth), 3);
        Assert.Equal(2, PlayerPrefs.GetInt("HealthSP"));
        Assert.True(Find("UI/LvlUpBtn").activeSelf);
        Run("click UI/Pause/SkillsMenu/AddMana", "click UI/Pause/SkillsMenu/AddDefence", "click UI/Pause/SkillsMenu/AddDefence",
            "click UI/Pause/SkillsMenu/Apply");
        // Three more clicks spend the last three points, so the level-up button hides.
        Assert.Equal(0, Wizard.SkillPoints);
        Assert.Equal(6, Wizard.GetState(CharacterAttribute.Defence), 3);
        Assert.False(Find("UI/LvlUpBtn").activeSelf);
        Run("click UI/Pause/SkillsMenu/Back", "click UI/Pause/Interface/Resume");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void DefenceDividesDamageAndTheWizardBlinks()
    {
        Level(2);
        Place(19, 1.5f, frames: 5);
        Run("frames 30");
        // One bite of 8.75 to 11.25 is divided by 5, so health lands between 97.75 and 98.25.
        Assert.InRange(Wizard.Health, 100 - 11.25f / 5, 100 - 8.75f / 5);
        Assert.True(Wizard.IsInvul());
        // The sprite is sampled over 12 frames; both shown and hidden must appear, so the wizard
        // blinks.
        bool[] shown = Enumerable.Range(0, 12).Select(i => { Run("frames 1"); return Get<SpriteRenderer>("Character/Sprite").enabled; }).ToArray();
        Assert.Contains(true, shown);
        Assert.Contains(false, shown);
        float health = Wizard.Health;
        Run("frames 90");
        // During the 90 frames of invulnerability no further damage lands.
        Assert.Equal(health, Wizard.Health);
    }

    [Fact]
    public void SmallBugsExplodeOrPoisonButNeitherKillsNorPays()
    {
        PlayerPrefs.SetFloat("Health", 20);
        Level(2);
        Place(27, frames: 5);
        Run("frames 120");
        Assert.False(Find("SmallBug").activeSelf);
        // The explosion leaves health between 17.75 and 19.125 and pays no exp.
        Assert.InRange(Wizard.Health, 20 - 11.25f / 5, 20 - 8.75f / 5 * (1 - 3 / 6f));
        Assert.Equal(0, Wizard.Exp);
        Place(41, frames: 5);
        Run("frames 300");
        Assert.True(Get<Poisoning>("Character").Active);
        Assert.Equal("PoisonedHPBar", Get<Image>("UI/HPMPEXP/HP").sprite.name);
        // Poison runs 300 frames but stops at 1 health; the HP bar sprite and blood overlay show
        // it.
        Assert.Equal(1, Wizard.Health);
        Assert.True(Get<Image>("UI/BloodedScreen").color.a > 0.5f);
    }

    [Fact]
    public void DeathWithAPhoenixRestartsTheLevelWithFullStats()
    {
        PlayerPrefs.SetFloat("Health", 1);
        Level(2, ("Money", 70));
        Place(19, 1.5f, frames: 5);
        Run("frames 30");
        Assert.True(Wizard.isDead);
        Assert.True(Find("UI/GameOverText").activeSelf);
        Run("frames 480");
        // Split drops everything up to the first load of scene 2, so this needs a second load
        // after death.
        Assert.Contains("scene 2 loaded", Output.ToString().Split("scene 2 loaded", 2)[1]);
        Run("frames 1");
        Assert.Equal(100, Wizard.Health);
        // The restart uses one phoenix and restores full health. Money is unchanged.
        Assert.Equal(2, Wizard.inventory.GetItemCount(Inventory.E_ITEM.PHOENIX));
        Assert.Equal(70, Wizard.inventory.Money);
    }

    [Fact]
    public void DeathWithoutAPhoenixWipesProgressAndGoesToTheMenu()
    {
        PlayerPrefs.SetFloat("Health", 1);
        Level(2, ("Phoenix", 0), ("Money", 70));
        Place(19, 1.5f, frames: 5);
        Run("frames 480");
        // With no phoenix, the last output line is the menu's load and the saved Money is reset to
        // 0.
        Assert.EndsWith("scene 0 loaded", Output.ToString().Trim());
        Assert.Equal(0, PlayerPrefs.GetInt("Money"));
    }

    [Fact]
    public void DisableInvulLetsEveryHitLand()
    {
        Level(5);
        Place(19, 1.5f, frames: 5);
        Run("frames 150");
        Assert.False(Wizard.IsInvul());
        // Without invulnerability, 150 frames cost more than two of the smallest bites (2 × 1.75 =
        // 3.5).
        Assert.True(Wizard.Health < 100 - 2 * 8.75f / 5);

        // Back at the bug after its stun, its bites still wait out its attack cooldown.
        Run("frames 60");
        float health = Wizard.Health;
        Place(19, 1.5f, frames: 30);
        // Thirty frames back at the bug cost between two smallest and three largest bites, 3.5 to
        // 6.75.
        Assert.InRange(health - Wizard.Health, 2 * 8.75f / 5, 3 * 11.25f / 5);
    }

    [Fact]
    public void LevelExitOpensWithTheLevelKeyThenLoadsTheNextScene()
    {
        Begin();
        Run("load 2", "frames 2");
        Place(125, frames: 60);
        AudioSource sound = Get<AudioSource>("SoundManager");
        Assert.False(sound.isPlaying);
        // Using the exit without the key plays a sound but leaves the door shut.
        Run("click LevelExit/Canvas/UseButton");
        Assert.True(sound.isPlaying);
        Assert.False(Get<LevelExit>("LevelExit/Door").IsOpened);
        Place(122, frames: 2);
        Assert.True(Bag.HasLevelKey);
        Place(125, frames: 2);
        Run("click LevelExit/Canvas/UseButton");
        Assert.True(Get<LevelExit>("LevelExit/Door").IsOpened);
        // With the key from x 122 the door opens and the key is used up. A third click loads scene
        // 3 within 300 frames.
        Assert.False(Bag.HasLevelKey);
        Run("click LevelExit/Canvas/UseButton", "frames 300");
        Assert.Contains("scene 3 loaded", Output.ToString());
    }
}
