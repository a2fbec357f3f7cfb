/*
 * Drives the three boss scenes (6, 16 and 21) through the shared host. Each case stores progress,
 * loads a scene and advances frames, then checks the boss, the wizard's health and stun, the boss
 * bar and which scene loads after the boss dies. Until advances one frame at a time, so every wait
 * has a frame budget and its result is asserted. Damage is applied by calling TakeDamage directly,
 * not by shooting, so only the boss's own rules decide whether it counts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests : GameTest
{
    /// <summary>
    /// Fill of the boss bar. In scene 6 the checks are consistent with 1 - damage/360: 270 leaves
    /// 0.25, 180 leaves 0.5, and 90 more after 270 ends the fight.
    /// </summary>
    private static float BossBar() => Get<Image>("UI/BossHP/BossHPBar").fillAmount;

    [Fact]
    public void Boss2RollsIntoTheWizardWithBugsAndQuakeAndItsDeathOpensTheNextScene()
    {
        // Keys bits 0–2 and doors bit 4 are set first so the end checks can see them change: Keys
        // must end at 0, and of doors bits 4 and 5 only bit 5 may remain.
        Begin(("Keys", 7), ("doors", 1 << 4));
        Run("load 6", "set Boss Boss2_AI.MobSpawnDist 0.5");
        Character wizard = Get<Character>("Character");
        // Frames run until the boss's impact stuns the wizard, with up to 800 allowed; by then the
        // wizard has lost health and the boss has rolled left of x 6.
        Assert.True(Until(() => Get<RaycastCharacterController2D>("Character").IsStunned(), 800));
        Assert.True(wizard.Health < 90);
        Assert.True(Find("Boss").transform.position.x < 6);
        Run("frames 10");
        // Two distinct PoisonDamage values means the bugs spawned during the fight are not all
        // alike.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<SmallBug>().Select(b => b.PoisonDamage).Distinct().Count());
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Stal>());

        Get<Boss2_AI>("Boss").TakeDamage(270);
        Run("frames 60");
        // The bar is read 60 frames after the hit and compared to two decimals.
        Assert.Equal(0.25f, BossBar(), 2);
        Get<Boss2_AI>("Boss").TakeDamage(90);
        Run("frames 410");
        // Animator state 4 is reached within 410 frames of the killing blow, but scene 7 must not
        // load until a further 410 frames have passed.
        Assert.Equal(4, Get<Animator>("Boss").GetInteger("State"));
        Assert.DoesNotContain("scene 7 loaded", Output.ToString());
        Run("frames 410");
        Assert.Contains("scene 7 loaded", Output.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("Keys"));
        Assert.Equal(1 << 5, PlayerPrefs.GetInt("doors") & (3 << 4));
    }

    [Fact]
    public void Boss2TakesNoDamageFromWindUpToImpact()
    {
        Begin();
        Run("load 6", "frames 500");
        // The 100 damage lands during the wind-up, 500 frames in, and the bar stays full. Once the
        // impact has stunned the wizard, 180 damage counts and halves the bar.
        Get<Boss2_AI>("Boss").TakeDamage(100);
        Run("frames 60");
        Assert.Equal(1f, BossBar());
        Assert.True(Until(() => Get<RaycastCharacterController2D>("Character").IsStunned(), 300));
        Get<Boss2_AI>("Boss").TakeDamage(180);
        Run("frames 60");
        Assert.Equal(0.5f, BossBar(), 2);
    }

    [Fact]
    public void Boss3AppearsThrowsRocksSlamsTeleportsAndItsDeathOpensTheNextScene()
    {
        Begin();
        Run("load 16", "frames 130");
        Transform boss = Find("Boss").transform;
        float appeared = boss.position.x;
        // The boss appears at one of three fixed x positions. The teleport case below expects to
        // see all three.
        Assert.Contains(appeared, new[] { 12f, 18f, 26f });
        Character wizard = Get<Character>("Character");
        Assert.True(Until(() => wizard.Health < 100, 600));
        Assert.True(Until(() => wizard.transform.position.x < 1, 60));
        Assert.True(Until(() => Get<RaycastCharacterController2D>("Character").IsStunned(), 900));
        // Each wait starts where the last one ended: hit, pushed left of x 1, stunned, then the
        // boss leaves its first point.
        Assert.True(Until(() => boss.position.x != appeared, 1500));

        // Boss3_AI sits on Boss/Sprite, not on Boss, so damage goes there.
        Get<Boss3_AI>("Boss/Sprite").TakeDamage(1200);
        Run("frames 820");
        Assert.Contains("scene 17 loaded", Output.ToString());
        Assert.Equal(1 << 15, PlayerPrefs.GetInt("doors") & (3 << 14));
    }

    [Fact]
    public void Boss3TeleportsToEachPointBeforeReusingOne()
    {
        Begin(("HealthSP", 50));
        // Pinning both teleport waits to 1 keeps the boss moving often enough to visit three
        // points within 900 frames.
        Run("load 16", "set Boss/Sprite Boss3_AI.TeleportMinTime 1", "set Boss/Sprite Boss3_AI.TeleportMaxTime 1");
        List<float> points = new List<float>();
        Until(() =>
        {
            float x = Find("Boss").transform.position.x;
            // A point is recorded only while state is 1 and only if it differs from the last
            // recorded one, so standing still adds nothing. A revisit such as 12, 18, 12 would
            // sort to 12, 12, 18 and fail the comparison.
            if (Get<Animator>("Boss/Sprite").GetInteger("State") == 1 && (points.Count == 0 || points[points.Count - 1] != x)) points.Add(x);
            return points.Count == 3;
        }, 900);
        Assert.Equal(new[] { 12f, 18f, 26f }, points.OrderBy(x => x));
    }

    [Fact]
    public void Boss3SlamSparesAWizardInTheAir()
    {
        Begin();
        Run("load 16");
        Assert.True(Until(() => Get<Animator>("Boss/Sprite").GetInteger("State") == 4, 1200));
        float health = Get<Character>("Character").Health;
        // The space tap comes 75 frames into state 4, so the wizard is airborne when the slam
        // lands. Twenty frames later the boss is back in state 0 and the wizard is neither stunned
        // nor hurt.
        Run("frames 75", "tap space", "frames 20");
        Assert.Equal(0, Get<Animator>("Boss/Sprite").GetInteger("State"));
        Assert.False(Get<RaycastCharacterController2D>("Character").IsStunned());
        Assert.Equal(health, Get<Character>("Character").Health);
    }

    [Fact]
    public void Boss3HurtsOnTouch()
    {
        Begin();
        Run("load 16", "frames 130");
        Place(Find("Boss").transform.position.x - 2, frames: 2);
        Assert.True(Get<Character>("Character").Health < 100);
    }

    [Fact]
    public void Boss4ShieldsSummonsMirrorsComesBackWhenTheyDieAndItsDeathLoadsTheCredits()
    {
        // Damage is ignored while the shield is up. Mirrors then take over; they shoot and hide
        // the halo and hitbox until all three die, and holding x kills them.
        Begin(("AttackSP", 20));
        Run("load 21", "frames 750");
        Boss4_AI boss = Get<Boss4_AI>("Boss/Sprite");
        boss.TakeDamage(100);
        Run("frames 30");
        Assert.Equal(1f, BossBar());
        Run("frames 300");
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Boss4Mirror_AI>().Length);
        Assert.False(Find("Boss/Halo").activeSelf);
        Assert.False(Find("Boss/Sprite/HitBox").activeSelf);
        Assert.True(Until(() => UnityEngine.Object.FindObjectsOfType<Fireball_2>().Any(f => f.isEnemy), 120));

        Run("down x");
        Assert.True(Until(() => UnityEngine.Object.FindObjectsOfType<Boss4Mirror_AI>().Length == 0, 600));
        Assert.True(Until(() => Find("Boss/Sprite/HitBox").activeSelf, 120));
        Assert.True(Find("Boss/Halo").activeSelf);
        Run("up x");
        boss.TakeDamage(100);
        Run("frames 30");
        Assert.True(BossBar() < 1);
        boss.TakeDamage(800);
        Run("frames 1");
        Assert.True(Find("Boss/Explosion").activeSelf);
        // A nonzero Earthquake offset one frame after the killing blow shows the shake has
        // started; scene 22 follows within 820 frames.
        Assert.NotEqual(Vector3.zero, Find("Earthquake").transform.localPosition);
        Run("frames 820");
        Assert.Contains("scene 22 loaded", Output.ToString());
    }
}
