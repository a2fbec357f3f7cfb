// The traps level (4, 9, 14, 19): along the floor from the left, torch, hidden thorns, damage zone,
// the four flame traps, the laser, the earthquake zone, the moving platforms, the portal, the
// spawner, thorns, a tiled column and the rising flame line.
using System;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    private static void TrapsScene(int index)
    {
        LevelRig(index, 112);
        Add<SlowMo>(Obj("SlowMo"));
        // Torch returns the light object, so the sparks become its child at x 5.
        GameObject sparks = Obj("Sparks", Torch("Torch", 5).transform);
        Add<ParticleSystem>(sparks);
        Add<SetParticleSystemOrder>(sparks, s => s.Order = 3);

        GameObject hidden = Trigger("HiddenThorns", 8, 0.5f, 2, 1);
        Add<AudioSource>(hidden).playOnAwake = false;
        Add<HiddenThorns>(hidden, h =>
        {
            // The hidden look reuses the placeholder sprite Trigger gave this object; only the
            // shown look is new.
            h.HiddenSprite = hidden.GetComponent<SpriteRenderer>().sprite;
            h.ShowenSprite = UnityEngine.Sprite.Create("ThornsShown", 2, 1);
            h.showSound = Clip("thornsShow");
            h.hideSound = Clip("thornsHide");
        });
        Add<DamageZone>(Trigger("Acid", 12, 0.5f, 2, 1), d => d.DamageAmount = 5);

        // One flame trap for each control mode, left to right: timer alone, switch, trigger zone
        // and named flag.
        FlameJet(16, Flametrap.EControl.TIMER);
        Switch flameSwitch = Lever("FlameSwitch", 19, s => { s.StartState = true; s.CanBeOff = true; });
        FlameJet(22, Flametrap.EControl.SWITCH, t => t.Switch = flameSwitch);
        // The zone's box, 4 wide centred on x 28, spans 26 to 30, so the trap at 29 stands inside
        // it.
        TriggerZone zone = Add<TriggerZone>(Trigger("FlameTrigger", 28, 1, 4, 2));
        FlameJet(29, Flametrap.EControl.TRIGGER, t => { t.Trigger = zone; t.StartOn = false; });
        // This object's name, FlameParam, must match the ParamName of the lever and the
        // VariableName of the trap below, since both reach it by that name.
        Add<BoolParam>(Obj("FlameParam"));
        Lever("ParamSwitch", 32, s => { s.SetVariable = true; s.ParamName = "FlameParam"; s.CanBeOff = true; });
        FlameJet(35, Flametrap.EControl.VARIABLE, t => t.VariableName = "FlameParam");

        Switch laserSwitch = Lever("LaserSwitch", 40, s =>
        {
            s.StartState = true;
            s.ShowCutScene = true;
            // The cut-scene camera aims at x 44, the laser's x.
            s.TargetPosition = new Vector3(44, 3, -10);
            s.ZoomFactor = 1.5f;
        });
        GameObject laser = Obj("Laser", null, 44, 5);
        // A z rotation of 270 degrees turns the object's local x axis to point straight down.
        laser.transform.localEulerAngles = new Vector3(0, 0, 270);
        Sprite(laser, 0.5f, 0.5f);
        // FloorMask is bit 8 (256); or-ing in 1 adds layer 0, giving 257.
        Add<Laser>(laser, l => { l._switch = laserSwitch; l.Obstacles = FloorMask | 1; l.material = new Material("Laser"); });

        // The quake zone is 10 wide at x 52, so it spans 47 to 57.
        Quake(52);
        // The one moving clip is both each platform's looping AudioSource clip and its
        // MovingSound.
        AudioClip moving = Clip("platformMoving", 1), stoping = Clip("platformStoping");
        Platform<BackAndForthPlatform2D>("PlatformH", 62, moving, p =>
        {
            // The platform starts at x 62 inside its bounds 58 to 68, with one stop at 63.
            p.leftBound = 58;
            p.rightBound = 68;
            p.Stops = new float[] { 63 };
            p.speed = 2;
            p.delay = 1;
            p.MovingSound = moving;
            p.StopingSound = stoping;
        });
        Platform<UpAndDownPlatform2D>("PlatformV", 72, moving, p =>
        {
            // Platform puts the object at y 1.25, so it starts at its lowest point.
            p.minHeight = 1.25f;
            p.maxHeight = 6;
            p.Stops = new[] { 3.5f };
            p.speed = 2;
            p.delay = 1;
            p.MovingSound = moving;
            p.StopingSound = stoping;
        });

        Switch portalSwitch = Lever("PortalSwitch", 77, s => s.CanBeOff = true);
        Transform exit = Obj("PortalExit", null, 98, 1).transform;
        // Starts inactive and is tied to the PortalSwitch lever at x 77; its exit stands at x 98.
        Portal portal = Usable<Portal>("Portal", 80, p =>
        {
            p.target = exit;
            p.IsActive = false;
            p.PortalSwitch = portalSwitch;
            p.UseIcon = UnityEngine.Sprite.Create("PortalUse", 1, 1);
            p.NoPowerIcon = UnityEngine.Sprite.Create("PortalNoPower", 1, 1);
        });
        portal.gameObject.AddComponent<Animator>();
        // Four points tagged SpawnPoint, from 84 to 90 two apart, around the spawner at 87.
        foreach (float x in new float[] { 84, 86, 88, 90 }) Obj("SpawnPoint", null, x, 1).tag = "SpawnPoint";
        GameObject flash = Prefab(Obj("PickupFlash"));
        Sprite(flash);
        Add<Animator>(flash).AddClipEvent(null, 0, 0.5f, "AnimationEnd");
        Add<DestroyAfterAnim>(flash);
        // Each entry is an out-of-scene prefab made into a pickup that shares the flash prefab;
        // Spawnable wraps its object as an enabled entry.
        Add<Spawner>(Obj("Spawner", null, 87, 1), s => s.Objects = new[]
        {
            Spawnable(Pickup<Ticket>(Prefab(Obj("Ticket")), flash)),
            Spawnable(Pickup<BossKey>(Prefab(Obj("BossKey1")), flash, k => k.Part = 1)),
            Spawnable(Pickup<BossKey>(Prefab(Obj("BossKey2")), flash, k => k.Part = 2)),
            Spawnable(Pickup<BossKey>(Prefab(Obj("BossKey3")), flash, k => k.Part = 3)),
        });

        Add<Thorns>(Trigger("Thorns", 94, 0.5f, 1, 1));
        GameObject column = Obj("Column", null, 101, 4);
        // Scaled 4 in y at centre y 4, the 1-unit sprite stands from y 2 to 6.
        column.transform.localScale = new Vector3(1, 4, 1);
        Sprite(column);
        Add<SpriteTiling>(column);
        Torch("Torch2", 103);
        // The flame line starts at y -20, far below the other objects, and is enabled from the
        // start.
        Add<Flameline>(Trigger("Flameline", 107, -20, 8, 1), f => { f.isEnabled = true; f.MoveSpeed = 0.25f; });
    }

    private static GameObject Trigger(string name, float x, float y, float width, float height, Transform parent = null)
    {
        GameObject go = Obj(name, parent, x, y);
        // Register sets this zone layer to ignore the shot layer, so shots go through these
        // trigger zones.
        go.layer = ZoneLayer;
        Sprite(go, width, height);
        Box(go, width, height, true);
        return go;
    }

    private static GameObject Torch(string name, float x)
    {
        SpriteRenderer light = Sprite(Obj(name, null, x, 2.5f));
        light.color = new Color(1, 1, 1, 0.35f);
        light.materials = new[] { new Material("ItemsLit") };
        Add<FlameLight>(light.gameObject);
        return light.gameObject;
    }

    private static void FlameJet(float x, Flametrap.EControl control, Action<Flametrap> init = null)
    {
        // Named from the mode, as FlametrapTIMER; 3 tall at y 1.5, the trap reaches from y 0 to 3.
        GameObject trap = Trigger("Flametrap" + control, x, 1.5f, 1, 3);
        Sprite(Obj("Flame", trap.transform));
        // ControlledBy is set before the caller's init, so init may change it as well as add its
        // own settings.
        Add<Flametrap>(trap, t => { t.ControlledBy = control; init?.Invoke(t); });
    }

    private static Switch Lever(string name, float x, Action<Switch> init)
    {
        return Usable<Switch>(name, x, s =>
        {
            s.OnImage = UnityEngine.Sprite.Create("LeverOn", 1, 1);
            s.OffImage = UnityEngine.Sprite.Create("LeverOff", 1, 1);
            // The icons come first, so the caller's init may replace them.
            init(s);
        });
    }

    private static void Quake(float x)
    {
        GameObject zone = Trigger("EarthquakeZone", x, 3, 10, 6);
        zone.tag = "DontStopProjectiles";
        Add<EarthquakeZone>(zone);
        QuakePools(zone.transform, 5);
    }

    private static void Platform<T>(string name, float x, AudioClip moving, Action<T> init) where T : Platform2D
    {
        GameObject platform = Obj(name, null, x, 1.25f);
        // On the floor layer with a 3 by 0.5 solid box, so it counts in FloorMask like floors and
        // walls.
        platform.layer = FloorLayer;
        Sprite(platform, 3, 0.5f);
        Box(platform, 3, 0.5f);
        Add<Animator>(platform);
        Add<AudioSource>(platform, a => { a.clip = moving; a.loop = true; });
        // The Platform2D subtype goes on last, once the collider, Animator and AudioSource are in
        // place.
        Add(platform, init);
    }

    private static Spawner.SpawnObject Spawnable(Component prefab)
    {
        // Only the object is kept; the component just picks it out.
        return new Spawner.SpawnObject { Prefab = prefab.gameObject, Enabled = true };
    }
}
