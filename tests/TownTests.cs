// The town scene (3): pickups, doors and portals, the shop, the slot machine, the pause menu.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TownTests : GameTest
{
    /// <summary>
    /// Item count in the wizard's inventory.
    /// </summary>
    private static int Count(Inventory.E_ITEM item)
    {
        return Bag.GetItemCount(item);
    }

    /// <summary>The wizard put at x in the town (scene 3), after its start.</summary>
    private void Town(float x, params (string, int)[] prefs)
    {
        // Starts with the prefs, loads the town, runs 2 frames so it has started, then moves the
        // wizard to x and runs 2 more.
        Begin(prefs);
        Run("load 3", "frames 2");
        Place(x, frames: 2);
    }

    [Fact]
    public void WalkingPicksUpTicketPhoenixEffectAndKeyParts()
    {
        Begin();
        // Running right for 180 frames picks up the ticket, a phoenix (4 in all), boss key part 1
        // and the attack effect. The bottles stay because the wizard is at full health and mana.
        Run("load 3", "frames 2", "down left shift", "down right", "frames 180", "up right");
        Assert.Equal(1, Count(Inventory.E_ITEM.LOTTERY_TICKET));
        Assert.Equal(4, Count(Inventory.E_ITEM.PHOENIX));
        Assert.True(Bag.IsHasBossKey(1));
        Assert.True(Find("InstHPBottle").activeSelf);
        Assert.True(Find("InstMPBottle").activeSelf);
        Assert.NotNull(Find("UI/EffectsPanel/AttackEffect(Clone)"));
        // The effect raises Attack to 20; the next case sees it drop back to 10.
        Assert.Equal(20, Wizard.GetState(CharacterAttribute.Attack));
    }

    [Fact]
    public void BottlesOnlyWhenNotFullAndEffectEndsAndKeyPartsStayTaken()
    {
        Town(8);
        Wizard.TakeDamage(250);
        Wizard.DecreaseMana(50);
        Place(9, frames: 2);
        Place(11, frames: 2);
        Assert.False(Find("InstHPBottle").activeSelf);
        Assert.False(Find("InstMPBottle").activeSelf);
        // Mana 100 − 50 leaves 50, and the bottle brings it to 70. Health ends at 70 as well; both
        // bottles are used.
        Assert.Equal(70, Wizard.Mana, 0);
        Assert.Equal(70, Wizard.Health, 0);

        // At 1792 frames the effect is still on; 20 frames later its icon is gone and Attack is
        // back to 10.
        Place(13, frames: 1792);
        Assert.Equal(20, Wizard.GetState(CharacterAttribute.Attack));
        Run("frames 20");
        Assert.Null(Find("UI/EffectsPanel/AttackEffect(Clone)"));
        Assert.Equal(10, Wizard.GetState(CharacterAttribute.Attack));

        Place(15, frames: 2);
        Run("load 3", "frames 2");
        // After reloading the town, the key part taken earlier is still gone while BossKey2
        // remains.
        Assert.False(Find("BossKey1").activeSelf);
        Assert.True(Find("BossKey2").activeSelf);
    }

    [Fact]
    public void LowHealthBarBlinksUntilABottleLiftsIt()
    {
        PlayerPrefs.SetFloat("Health", 10);
        Town(8);
        Run("set UI/HPMPEXP/HP SmoothedProgressBar.Blink true");
        Image hp = Get<Image>("UI/HPMPEXP/HP");
        // With Blink set, the 10-health bar's alpha reaches 0 within 30 frames.
        Assert.True(Until(() => hp.color.a == 0, 30));
        Place(9, frames: 60);
        Assert.Equal(30, Wizard.Health);
        // The bottle lifts health from 10 to 30 and the bar stops blinking, back to plain white.
        Assert.Equal(Color.white, hp.color);
    }

    [Fact]
    public void BossDoorOpensWithTheThreePartsThenLoadsTheBoss()
    {
        Town(48, ("Keys", 3));
        Run("click BossDoor/Canvas/UseButton", "frames 2");
        // With the Keys pref at 3 the door stays shut; AddBossKey(1, 3) must complete the set.
        Assert.False(Get<BossDoor>("BossDoor/Door").IsOpened);
        Bag.AddBossKey(1, 3);
        Run("click BossDoor/Canvas/UseButton", "frames 2");
        Assert.True(Get<BossDoor>("BossDoor/Door").IsOpened);
        // The click that opens the door does not load; the next click loads scene 6 within 300
        // frames.
        Assert.DoesNotContain("scene 6 loaded", Output.ToString());
        Run("click BossDoor/Canvas/UseButton", "frames 300");
        Assert.Contains("scene 6 loaded", Output.ToString());
    }

    [Fact]
    public void SubLevelDoorKeepsItsParams()
    {
        Town(42);
        // SubLevelParams(Clone) outlives the load, so the value set here must still be true in
        // scene 4.
        Get<BoolParam>("SubLevelParams(Clone)/FlameParam").Value = true;
        Run("click SubLevelDoor/Canvas/UseButton", "frames 300");
        Assert.Contains("scene 4 loaded", Output.ToString());
        Assert.True(Get<BoolParam>("SubLevelParams(Clone)/FlameParam").Value);
        // The lever on that param can still be turned back.
        Place(32, frames: 2);
        Run("click ParamSwitch/Canvas/UseButton");
        Assert.False(Get<BoolParam>("SubLevelParams(Clone)/FlameParam").Value);
        Run("click ParamSwitch/Canvas/UseButton");
        Run("load 3", "frames 2");
        // Exactly one FlameParam exists after returning to the town, and it is true after the
        // lever was turned twice.
        Assert.True(Assert.Single(Object.FindObjectsOfType<BoolParam>(), p => p.name == "FlameParam").Value);
    }

    [Fact]
    public void PortalTeleportsToItsTargetOrLocation()
    {
        Town(36);
        Run("click Portal/Canvas/UseButton", "frames 10");
        // While teleporting, the sprite is faded below full alpha.
        Assert.True(Get<SpriteRenderer>("Character/Sprite").color.a < 1);
        Run("frames 200");
        Assert.Equal(56, Find("Character").transform.position.x, 1);
        Assert.Equal(1, Get<SpriteRenderer>("Character/Sprite").color.a);

        // In Location mode the portal sends the wizard to the given point, x 40, instead of its
        // target at 56.
        Run("set Portal/Door Portal.Mode Location", "set Portal/Door Portal.location (40,1)");
        Place(36, frames: 2);
        Run("click Portal/Canvas/UseButton", "frames 200");
        Assert.Equal(40, Find("Character").transform.position.x, 1);
    }

    [Fact]
    public void ShopSellsWhatTheMoneyAffords()
    {
        Town(24, ("Money", 3000));
        Run("click Store/Canvas/UseButton", "click Store/Canvas/StoreInterface/Phoenix");
        // 3000 money can't buy the phoenix, so Buy is disabled.
        Assert.False(Get<Button>("Store/Canvas/StoreInterface/Buy").interactable);
        Run("click Store/Canvas/StoreInterface/HPBottle", "click Store/Canvas/StoreInterface/Buy");
        // An HP bottle costs 2500, leaving 500, which is too little for another. The 500 ticket
        // then empties the purse.
        Assert.Equal(500, Bag.Money);
        Assert.Equal(1, Count(Inventory.E_ITEM.HP_BOTTLE));
        Assert.False(Get<Button>("Store/Canvas/StoreInterface/Buy").interactable);
        Run("click Store/Canvas/StoreInterface/Ticket", "click Store/Canvas/StoreInterface/Buy");
        Assert.Equal(0, Bag.Money);
        Assert.Equal(1, Count(Inventory.E_ITEM.LOTTERY_TICKET));
        Assert.Equal("Quantity: 01", Get<Text>("Store/Canvas/StoreInterface/Count").text);
    }

    private const string Machine = "SlotMachine/Canvas/Interface/";

    [Fact]
    public void SlotMachineSpinTakesATicketAndPaysAPair()
    {
        Town(30, ("Tickets", 2));
        Run("click SlotMachine/Canvas/UseButton", "click " + Machine + "Start", "frames 760");
        // One spin uses one ticket. After 760 frames all reels have stopped on frames ≡ 1 mod 3.
        Assert.Equal(1, Count(Inventory.E_ITEM.LOTTERY_TICKET));
        int[] g = new int[3];
        for (int i = 0; i < 3; i++)
        {
            SlotMachine_Baraban reel = Get<SlotMachine_Baraban>(Machine + "Baraban/Baraban_" + (i + 1));
            Assert.False(reel.IsSpinning());
            g[i] = reel.GetCurrentFrame();
            Assert.Equal(1, g[i] % 3);
        }
        // With the host's seed at 1 the reels stop on 13, 4, 4, a pair that gives effect 1 for 30.
        Assert.Equal(new[] { 13, 4, 4 }, g);
        Assert.Equal(30, Wizard.FindEffect(1).Duration);
    }

    /// <summary>A spin whose reels stand still on the given frames (an Inspector edit of each reel).</summary>
    private void Spin(params int[] frames)
    {
        // Setting maxSpeed to 0 keeps each reel on the frame written after it, so the spin's
        // result is fixed; 70 frames let the spin finish.
        for (int i = 0; i < 3; i++)
            Run("set " + Machine + "Baraban/Baraban_" + (i + 1) + " SlotMachine_Baraban.maxSpeed 0",
                "set " + Machine + "Baraban/Baraban_" + (i + 1) + " SlotMachine_Baraban.currentFrame " + frames[i]);
        Run("click " + Machine + "Start", "frames 70");
    }

    [Fact]
    public void SlotMachinePaysTriplesTenTimesAndPairsOnce()
    {
        Town(30, ("Tickets", 4));
        Run("click SlotMachine/Canvas/UseButton");
        Spin(7, 7, 7);
        // A triple of 7 adds ten phoenixes, 3 to 13.
        Assert.Equal(13, Count(Inventory.E_ITEM.PHOENIX));
        Spin(10, 1, 10);
        // A pair of 10 gives one HP bottle and no MP bottle.
        Assert.Equal(1, Count(Inventory.E_ITEM.HP_BOTTLE));
        Assert.Equal(0, Count(Inventory.E_ITEM.MP_BOTTLE));
        Spin(13, 13, 13);
        // A triple of 13 gives effect 2 for 300, ten times the pair's 30, with Defence at 10.
        Assert.Equal(300, Wizard.FindEffect(2).Duration);
        Assert.Equal(10, Wizard.GetState(CharacterAttribute.Defence));
        Spin(1, 4, 7);
        Assert.Equal(0, Count(Inventory.E_ITEM.MP_BOTTLE));
        // 1, 4, 7 pays nothing and uses the last of the four tickets.
        Assert.Equal(0, Count(Inventory.E_ITEM.LOTTERY_TICKET));
        Spin(7, 7, 7);
        // With no ticket left, another triple of 7 pays nothing and the phoenixes stay at 13.
        Assert.Equal(13, Count(Inventory.E_ITEM.PHOENIX));
    }

    [Fact]
    public void PauseMenuOpensClosesShowsTalentsAndExits()
    {
        Town(15, ("Tickets", 2));
        // The pause button acts on release, and each press toggles pause. Paused, the HUD hides
        // and the pause panel shows tickets and boss key parts.
        Run("touch PauseButton up", "frames 2");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Find("UI/HPMPEXP").activeSelf);
        Assert.Equal("02", Get<Text>("UI/Pause/Interface/Ticket/Text").text);
        Assert.True(Find("UI/Pause/Interface/BossKey_1").activeSelf);
        Assert.False(Find("UI/Pause/Interface/BossKey_2").activeSelf);
        Run("touch PauseButton up", "frames 2");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Find("UI/HPMPEXP").activeSelf);
        Assert.True(Find("UI/Touch Controlls").activeSelf);
        Assert.False(Find("UI/Pause/Interface").activeSelf);

        // Escape toggles pause the same way.
        Run("tap escape", "frames 2");
        Assert.Equal(0, Time.timeScale);
        Run("tap escape", "frames 2");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Find("UI/Pause/Interface").activeSelf);
        Run("tap escape", "frames 2");
        Run("click UI/Pause/Interface/Talents");
        Assert.True(Find("UI/Pause/SkillsMenu").activeSelf);
        // From the talents screen the pause button goes back to the pause panel, still paused.
        Run("touch PauseButton up");
        Assert.True(Find("UI/Pause/Interface").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Run("click UI/Pause/Interface/Exit", "frames 2");
        // Exit loads scene 1 and restores timeScale to 1.
        Assert.Contains("scene 1 loaded", Output.ToString());
        Assert.Equal(1, Time.timeScale);
    }
}
