// Jobs 14 (traps), 15 (moving platforms) and 21 (scene helpers) in the traps scene (4), through the
// start's commands.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrapsTests : GameTest
{
    /// <summary>
    /// Reads the alpha of the flame sprite under the flametrap named for its control mode, so 0
    /// means the flame is invisible and 1 means it is fully shown.
    /// </summary>
    private static float Flame(string control)
    {
        return Get<SpriteRenderer>("Flametrap" + control + "/Flame").color.a;
    }

    [Fact]
    public void TrapsShowHurtAndKill()
    {
        Begin();
        Run("load 4");
        Place(8);
        Run("frames 2");
        // Two frames at x 8 already turn the hidden thorns to their shown sprite, before the
        // wizard reaches them at x 12.
        Assert.Equal("ThornsShown", Get<SpriteRenderer>("HiddenThorns").sprite.name);
        Place(12);
        Run("frames 50");
        Assert.Equal("ThornsShown", Get<SpriteRenderer>("HiddenThorns").sprite.name);
        // After 50 frames on the thorns health is down by 5 and the thorns stay shown; 15 frames
        // later they hide again.
        Assert.Equal(95, Wizard.Health);
        Run("frames 15");
        Assert.Equal("HiddenThorns", Get<SpriteRenderer>("HiddenThorns").sprite.name);
        Run("frames 150");
        // 150 more frames cost only another 5, so 215 frames near the thorns take 10 health in
        // all.
        Assert.Equal(90, Wizard.Health);
        Place(94);
        Run("frames 2");
        Assert.True(Wizard.isDead);
    }

    [Fact]
    public void FlametrapsBurnByTimerSwitchTriggerAndVariable()
    {
        Begin();
        Run("load 4", "frames 50");
        // Fifty frames after loading, the timer and trigger flames are out while the switch and
        // variable flames burn.
        Assert.Equal(new[] { 0f, 1, 0, 1 }, new[] { Flame("TIMER"), Flame("SWITCH"), Flame("TRIGGER"), Flame("VARIABLE") });
        Run("frames 50");
        Assert.Equal(1, Flame("TIMER"));
        Place(16);
        Run("frames 2");
        // Stepping into the lit timer flame at x 16 takes 25 health in two frames, and its cycle
        // puts it out again within 180 frames.
        Assert.Equal(75, Wizard.Health);
        Run("frames 180");
        Assert.Equal(0, Flame("TIMER"));

        Place(19);
        // Each button is clicked two frames after the wizard is placed by its switch.
        Run("frames 2", "click FlameSwitch/Canvas/UseButton");
        Place(32);
        Run("frames 2", "click ParamSwitch/Canvas/UseButton");
        Place(27);
        Run("frames 40");
        // After the clicks FlameSwitch's flame is out, FlameParam is true and the variable flame
        // is out, while standing at x 27 lights the trigger flame.
        Assert.Equal(new[] { 0f, 1, 0 }, new[] { Flame("SWITCH"), Flame("TRIGGER"), Flame("VARIABLE") });
        Assert.True(Get<BoolParam>("FlameParam").Value);
        Place(24);
        Run("frames 40");
        // Moving back to x 24 puts the trigger flame out within 40 frames.
        Assert.Equal(0, Flame("TRIGGER"));
    }

    [Fact]
    public void LaserHurtsUntilItsSwitchTurnsItOffInACutScene()
    {
        Begin();
        Run("load 4");
        Place(44);
        Run("frames 2");
        // Health after the first hit is kept, so the last check proves the switched-off laser
        // deals no more damage.
        float health = Wizard.Health;
        Assert.True(health < 100);
        // Index 1 is the far end of the ray, checked at y 2 while the beam is on.
        Assert.Equal(2, Get<LineRenderer>("LaserRay").positions[1].y);

        Place(40);
        Run("frames 2", "click LaserSwitch/Canvas/UseButton", "frames 150");
        // 150 frames in, the camera is at the laser, zoomed to 1.5, with following, the UI and the
        // ray all off; 150 frames later zoom and control return while the ray stays off.
        Assert.Equal(new Vector3(44, 3, -10), Find("Main Camera").transform.position);
        Assert.Equal(1.5f, Get<tk2dCamera>("Main Camera").ZoomFactor);
        Assert.False(Get<CameraFollow>("Main Camera").enabled || Find("UI").activeSelf || Find("LaserRay").activeSelf);
        Run("frames 150");
        Assert.Equal(1, Get<tk2dCamera>("Main Camera").ZoomFactor);
        Assert.True(Get<CameraFollow>("Main Camera").enabled && Find("UI").activeSelf);

        Place(44);
        Run("frames 10");
        Assert.Equal(health, Wizard.Health);
    }

    [Fact]
    public void FlamelineRisesHoldsTheCameraAboveItAndKills()
    {
        Begin();
        Run("load 4", "frames 60");
        // After 60 frames the flameline has risen 0.25 from -20, compared to three decimal places.
        Assert.Equal(-20 + 0.25f, Find("Flameline").transform.position.y, 3);
        Run("set Flameline Transform.position (107,4)", "frames 2");
        // With the flameline at y 4 the camera's lower limit sits 4.514129 above it, and the
        // camera rests on that limit.
        Assert.Equal(Find("Flameline").transform.position.y + 4.514129f, Get<CameraFollow>("Main Camera").minY);
        Assert.Equal(Get<CameraFollow>("Main Camera").minY, Find("Main Camera").transform.position.y, 2);
        Run("set Flameline Transform.position (107,1.5)");
        Place(107);
        Run("frames 2");
        Assert.True(Wizard.isDead);
    }

    [Fact]
    public void EarthquakeZoneShakesAndDropsWhileTheWizardIsInside()
    {
        Begin();
        Run("load 4");
        Place(52);
        Run("frames 30");
        // Thirty frames in the zone leave at least one active child in each pool.
        Assert.True(Active("StalactitePool") > 0 && Active("RocksPool") > 0);
        Vector3 shake = Find("Earthquake").transform.position;
        // The camera under Earthquake tracks the wizard's x plus the shake offset, and one more
        // frame moves the shake.
        Assert.Equal(Wizard.transform.position.x + shake.x, Find("Earthquake/Main Camera").transform.position.x, 4);
        Run("frames 1");
        Assert.NotEqual(shake, Find("Earthquake").transform.position);

        Place(60);
        Run("frames 1");
        shake = Find("Earthquake").transform.position;
        Run("frames 200");
        // After leaving at x 60 the shake stays frozen for 200 frames and no pooled rock or
        // stalactite stays active.
        Assert.Equal(shake, Find("Earthquake").transform.position);
        Assert.Equal(0, Active("StalactitePool") + Active("RocksPool"));
    }

    [Fact]
    public void BrokenStalactiteHurtsNoMore()
    {
        Begin();
        Run("load 4", "frames 2");
        Place(47.2f, frames: 30);
        Place(62, frames: 1);
        Stal broken = null;
        // Until polls, with a limit of 120, for a stalactite whose animator State is odd; full
        // health before and after standing under it shows it does not hurt.
        Until(() => (broken = Object.FindObjectsOfType<Stal>().FirstOrDefault(s => s.GetComponent<Animator>().GetInteger("State") % 2 == 1)) != null, 120);
        Assert.Equal(100, Wizard.Health);
        Place(broken.transform.position.x, frames: 2);
        Assert.Equal(100, Wizard.Health);
    }

    /// <summary>
    /// Counts the pool's direct children whose own active flag is set, regardless of their parents'
    /// state.
    /// </summary>
    private static int Active(string pool)
    {
        int n = 0;
        foreach (Transform t in Find("EarthquakeZone/" + pool).transform) n += t.gameObject.activeSelf ? 1 : 0;
        return n;
    }

    [Fact]
    public void PlatformWaitsAtItsStopWithItsSoundsAndCarriesTheWizard()
    {
        Begin();
        Run("load 4");
        Place(62, 2.6f);
        Run("frames 20");
        Transform platform = Find("PlatformH").transform;
        AudioSource audio = Get<AudioSource>("PlatformH");
        // Twenty frames after boarding at (62, 2.6) the stopping clip is set; by frame 80 the
        // platform waits at x 63 with the character parented to it.
        Assert.Equal("platformStoping", audio.clip.name);
        Run("frames 60");
        Assert.Equal(63, platform.position.x);
        Assert.Same(platform, Find("Character").transform.parent);
        // The offset from the stop is kept to show the character rides along unchanged once the
        // platform passes x 64.
        float offset = Find("Character").transform.position.x - 63;
        Run("frames 60");
        Assert.True(platform.position.x > 64);
        Assert.Equal(offset, Find("Character").transform.position.x - platform.position.x, 3);
        Assert.True(audio.loop && audio.isPlaying && audio.clip.name == "platformMoving");
    }

    [Fact]
    public void UpAndDownPlatformLeavesItsStop()
    {
        Begin();
        Run("load 4");
        Place(72, 2.6f);
        Run("frames 100");
        // PlatformV waits at y 3.5, then rises above 4 with the character held 1.25 above it.
        Assert.Equal(3.5f, Find("PlatformV").transform.position.y);
        Run("frames 60");
        Assert.True(Find("PlatformV").transform.position.y > 4);
        Assert.Equal(Find("PlatformV").transform.position.y + 1.25f, Find("Character").transform.position.y, 3);
    }

    [Fact]
    public void SceneHelpersSpawnTileFlickerSlowAndOrder()
    {
        Begin();
        Run("load 4", "frames 30");
        Assert.Null(Find("Spawner"));
        Assert.Null(Find("SpawnPoint"));
        float sum = 0;
        foreach (string item in new[] { "Ticket", "BossKey1", "BossKey2", "BossKey3" }) sum += Find(item + "(Clone)").transform.position.x;
        // The four spawned items stand at x 84, 86, 88 and 90, checked through their sum of 348.
        Assert.Equal(84 + 86 + 88 + 90, sum);
        Assert.Equal(4, Find("Column").transform.childCount);
        Assert.Equal(1, Get<SpriteRenderer>("Column/New Game Object(Clone)").bounds.size.y, 3);
        Assert.NotEqual(0.35f, Get<SpriteRenderer>("Torch").color.a);
        Assert.Equal(0.35f, Get<SpriteRenderer>("Torch2").color.a);
        Assert.Equal(3, Get<ParticleSystem>("Torch/Sparks").renderer.sortingOrder);
        // Both commands set component fields, and the checks show the changes reach the particle
        // renderer, Time.timeScale, the controller's TimeDivider and the torch material's _Smooth
        // value.
        Run("set Torch/Sparks SetParticleSystemOrder.Order 7", "set SlowMo SlowMo.TimeScale 0.5");
        Assert.Equal(7, Get<ParticleSystem>("Torch/Sparks").renderer.sortingOrder);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(0.5f, Get<RaycastCharacterController2D>("Character").TimeDivider);
        Assert.Equal(0.5f, Get<SpriteRenderer>("Torch").materials[0].GetFloat("_Smooth"));

        Place(Find("Ticket(Clone)").transform.position.x);
        Run("frames 2");
        // Picking up the ticket adds a flash under the character that is gone 70 frames later.
        Assert.NotNull(Find("Character/PickupFlash(Clone)"));
        Run("frames 70");
        Assert.Null(Find("Character/PickupFlash(Clone)"));

        // Log captures the output of the walk to the laser switch and the press that is never
        // released.
        string log = Log(() =>
        {
            Place(40);
            Run("frames 60", "touch LaserSwitch/Canvas/UseButton down");
        });
        Assert.Contains("Pointer down", log);
        Assert.Equal(1, Get<Image>("LaserSwitch/Canvas/UseButton").color.a);
        Assert.False(Get<Animator>("LaserSwitch/Canvas/UseButton").enabled);
    }

    [Fact]
    public void SpawnerSkipsKeyPartsAlreadyHeld()
    {
        // Keys 0b101 has bits 0 and 2 set, marking parts 1 and 3 as held, so only the ticket and
        // BossKey2 spawn.
        Begin(("Keys", 0b101));
        Run("load 4", "frames 1");
        Assert.NotNull(Find("Ticket(Clone)"));
        Assert.NotNull(Find("BossKey2(Clone)"));
        Assert.Null(Find("BossKey1(Clone)") ?? Find("BossKey3(Clone)"));
        Assert.Null(Find("SpawnPoint"));
    }
}
