// The rig every level (2–21) shares: game master, sound, camera, pools, the HUD canvas "UI", the
// wizard "Character" and a floor with walls. Scenes lay their content along the floor (x 0..length,
// top at y 0); the wizard starts at (2, 1).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using EleckTek;
using static SceneKit;

public static partial class Scenes
{
    /// <summary>Trigger zones (enemy sight ranges) sit on Ignore Raycast; shots on their own layer pass them.</summary>
    internal const int ZoneLayer = 2, ShotLayer = 10;

    public class Rig
    {
        public GameObject Character, Floor, UI, Camera, GameMaster;
    }

    private static Rig LevelRig(int index, float floorLength)
    {
        Rig rig = new Rig();
        rig.GameMaster = Obj("GameMaster");
        Add<GameMaster>(rig.GameMaster, g => g.LevelName = "Stage " + ((index - 2) / 5 + 1) + "-" + ((index - 2) % 5 + 1));
        Add<AudioSource>(Obj("2DSoundSource", rig.GameMaster.transform));
        GameObject lootAnimation = Obj("LootAnimation", rig.GameMaster.transform);
        TeleportAnimation(lootAnimation);
        Add<AudioSource>(lootAnimation).clip = Clip("loot");
        GameObject bottle = Pickup<InstHPBottle>(Prefab(Obj("HPBottleLoot"))).gameObject;
        Add<LootSystem>(rig.GameMaster, l =>
        {
            l.LootTable = new[] { new LootSystem.Loot { Item = bottle, Chance = 50, YOffset = 0.5f } };
            l.BossLootTable = new[] { new LootSystem.Loot { Item = bottle, Chance = 100, YOffset = 0.5f } };
        });

        Sounds(Add<SoundManager>(Obj("SoundManager")));

        // The quake shakes its own local position, and the camera under it with it.
        GameObject quake = Obj("Earthquake");
        Add<AudioSource>(quake, a => { a.clip = Clip("earthquake", 2); a.loop = true; a.playOnAwake = false; });
        Add<Earthquake>(quake);
        rig.Camera = Obj("Main Camera", quake.transform, 2, 1);
        rig.Camera.tag = "MainCamera";
        rig.Camera.transform.position = new Vector3(2, 1, -10);
        Add<Camera>(rig.Camera);
        Add<CameraFollow>(rig.Camera);
        Add<tk2dCamera>(rig.Camera);
        Add<FPSCounter>(rig.Camera);

        GameObject floatingText = Prefab(Obj("FloatingText"));
        Add<FloatingText>(floatingText);
        Add<PooledObject>(floatingText);
        Pool("FloatingTextPool", floatingText, 10);
        Pool("FireballPool", Shot<Fireball_2>("Fireball"), 10);
        Pool("PlayerFireballPool", Shot<Fireball_2>("PlayerFireball"), 10);
        Pool("AcidPool", Shot<Fireball_2>("Acid"), 5);
        Pool("ThrowablePool", Shot<Throwable>("Spear"), 5);
        Pool("TowerProjectilePool", Shot<TowerProjectile>("TowerProjectile"), 5);
        // Boss3_AI throws its rocks as Fireball_2 shots from "RocksPool".
        Pool("RocksPool", Shot<Fireball_2>("ThrownRock"), 5);

        rig.UI = HUD();
        rig.Character = Wizard();
        PauseMenu(rig.UI);
        rig.Floor = Solid("Floor", floorLength / 2, -0.5f, floorLength, 1);
        Solid("WallLeft", -0.5f, 10, 1, 20);
        Solid("WallRight", floorLength + 0.5f, 10, 1, 20);
        return rig;
    }

    /// <summary>Gives every unset AudioClip (or AudioClip[]) field of the script a placeholder sound.</summary>
    internal static T Sounds<T>(T script) where T : Component
    {
        foreach (FieldInfo f in script.GetType().GetFields())
            if (f.FieldType == typeof(AudioClip) && f.GetValue(script) == null) f.SetValue(script, Clip(f.Name));
            else if (f.FieldType == typeof(AudioClip[])) f.SetValue(script, new[] { Clip(f.Name) });
        return script;
    }

    internal static GameObjectsPool Pool(string name, GameObject prefab, int size, Transform parent = null)
    {
        return Add<GameObjectsPool>(Obj(name, parent), p => { p.GameObjectPrefab = prefab; p.InitialSize = size; });
    }

    /// <summary>An EarthquakeZone's own pools: falling stalactites and rocks.</summary>
    internal static void QuakePools(Transform zone, int size)
    {
        GameObject stal = Obj("Stalactite");
        Sprite(stal, 0.5f, 1);
        Box(stal, 0.5f, 1, true);
        Add<AudioSource>(stal, a => { a.clip = Clip("stalBreak"); a.playOnAwake = false; });
        Animator animator = Add<Animator>(stal);
        for (int state = 1; state < 10; state += 2) animator.AddClipEvent("State", state, 0.3f, "DestroyStal");
        Add<PooledObject>(stal);
        Add<Stal>(stal);
        Pool("StalactitePool", Prefab(stal), size, zone);

        GameObject rock = Obj("FallingRock");
        Sprite(rock, 0.5f, 0.5f);
        Add<Rock>(rock, r => { r.FloorLayer = FloorMask; r.Textures = new[] { rock.GetComponent<SpriteRenderer>().sprite, UnityEngine.Sprite.Create("Rock2", 0.5f, 0.5f) }; });
        Add<PooledObject>(rock);
        GameObject impact = Obj("Impact", rock.transform);
        Add<Animator>(impact).AddClipEvent(null, 0, 1.5f, "OnAnimationDone");
        Add<RockImpactDestroy>(impact);
        Pool("RocksPool", Prefab(rock), size, zone);
    }

    /// <summary>
    /// A pickup on the object: a small trigger with the item script, falling to the floor. With a pickup
    /// animation (shown on the wizard when taken) it also gets an Animator, which stops it on landing.
    /// </summary>
    internal static T Pickup<T>(GameObject go, GameObject animation = null, Action<T> init = null) where T : PickableItem
    {
        Sprite(go, 0.5f, 0.5f);
        Box(go, 0.5f, 0.5f, true);
        if (animation != null) Add<Animator>(go);
        return Add<T>(go, p => { p.myTransform = go.transform; p.Floor = FloorMask; p.PickupAnimation = animation; init?.Invoke(p); });
    }

    /// <summary>
    /// An Interactable (a door, a lever...): a group holding the object "Door", a trigger on the zone
    /// layer (shots pass it), and its sibling "Canvas" with the hidden "UseButton" it shows on entry.
    /// </summary>
    internal static T Usable<T>(string name, float x, Action<T> init = null, float width = 2) where T : Interactable
    {
        Transform group = Obj(name, null, x, 1).transform;
        GameObject use = Button("UseButton", Obj("Canvas", group).transform).gameObject;
        use.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Add<Animator>(use).AddClipEvent(null, 0, 0.3f, "AnimationEnded");
        Add<StopAnimation>(use);
        Add<TouchButton>(use);
        use.SetActive(false);
        return Sounds(Add(Trigger("Door", 0, 0, width, 2, group), init));
    }

    /// <summary>A projectile prefab: a small trigger with the shot script (and its PooledObject).</summary>
    internal static GameObject Shot<T>(string name) where T : BaseProjectile2D
    {
        GameObject go = Prefab(Obj(name));
        go.layer = ShotLayer;
        Sprite(go, 0.5f, 0.5f);
        Box(go, 0.5f, 0.5f, true);
        Add<T>(go);
        return go;
    }

    /// <summary>A TeleportAnim, hidden until StartAnimation; its clip ends with AnimationDone.</summary>
    private static void TeleportAnimation(GameObject go)
    {
        Sprite(go).enabled = false;
        Add<Animator>(go, a => { a.enabled = false; a.AddClipEvent(null, 0, 0.5f, "AnimationDone"); });
        Add<TeleportAnim>(go);
    }

    private static GameObject HUD()
    {
        GameObject canvas = Obj("UI");
        UI ui = Add<UI>(canvas);
        Transform bars = Obj("HPMPEXP", canvas.transform).transform;
        ui.HP = Add<SmoothedProgressBar>(Obj("HP", bars));
        ui.MP = Add<SmoothedProgressBar>(Obj("MP", bars));
        ui.EXP = Add<SmoothedProgressBar>(Obj("EXP", bars));
        ui.Level = Text("Level", bars);
        Add<ScoreCounter>(Obj("Money", canvas.transform));

        // The pause menu hides "Touch Controlls"; the Pause button beside it stays, to resume.
        Add<TouchControls>(canvas);
        GameObject touch = Obj("Touch Controlls", canvas.transform);
        foreach (string button in new[] { "Backward", "Forward", "Jump", "Fire" }) Image(button, touch.transform);
        Image("PauseButton", canvas.transform);

        Add<EffectsPanel>(Obj("EffectsPanel", canvas.transform));
        Add<BloodedScreen>(Image("BloodedScreen", canvas.transform).gameObject);
        ui.LevelUpMsg = Obj("LevelUpMsg", canvas.transform);
        Add<LevelUp>(ui.LevelUpMsg);
        Add<Animator>(ui.LevelUpMsg).AddClipEvent(null, 0, 2, "OnAnimationEnd");
        ui.LevelUpMsg.SetActive(false);
        ui.LvlUpBtn = Button("LvlUpBtn", canvas.transform).gameObject;
        ui.GameOverText = Text("GameOverText", canvas.transform, "Game Over").gameObject;
        ui.GameOverText.SetActive(false);
        ui.BossHP = Obj("BossHP", canvas.transform);
        ui.BossHPBar = Add<SmoothedProgressBar>(Obj("BossHPBar", ui.BossHP.transform));
        ui.BossHP.SetActive(false);
        ui.LevelNameMsg = Obj("LevelNameMsg", canvas.transform);
        ui.LevelNameText = Text("LevelNameText", ui.LevelNameMsg.transform);
        ui.LevelNameMsg.SetActive(false);
        return canvas;
    }

    /// <summary>
    /// The pause menu, made after the wizard: his input's Escape runs before the menu's own, so the
    /// menu's one-frame lock keeps the press that opens it from closing it.
    /// </summary>
    private static void PauseMenu(GameObject canvas)
    {
        GameObject pauseObject = Obj("Pause", canvas.transform);
        Pause pause = Add<Pause>(pauseObject, p =>
        {
            p.Phoenix = UnityEngine.Sprite.Create("Phoenix", 1, 1);
            p.PhoenixBnW = UnityEngine.Sprite.Create("PhoenixBnW", 1, 1);
            p.LotteryTicket = UnityEngine.Sprite.Create("LotteryTicket", 1, 1);
            p.LotteryTicketBnW = UnityEngine.Sprite.Create("LotteryTicketBnW", 1, 1);
        });
        Transform menu = Obj("Interface", pauseObject.transform).transform;
        foreach (string icon in new[] { "LevelKey", "BossKey_1", "BossKey_2", "BossKey_3" }) Image(icon, menu);
        foreach (string count in new[] { "MPBottle", "HPBottle", "Phoenix", "Ticket" })
        {
            Image image = Image(count, menu);
            Add<Animator>(image.gameObject);
            Text("Text", image.transform, "00");
        }
        Button("Resume", menu, pause.OnPause);
        Button("Talents", menu, pause.OnTalents);
        Button("Exit", menu, pause.OnExit);
        menu.gameObject.SetActive(false);
        SkillsMenuScreen(pauseObject.transform, pause);
        canvas.GetComponent<UI>().LvlUpBtn.GetComponent<Button>().onClick.AddListener(pause.OnPauseAndTalents);
    }

    private static void SkillsMenuScreen(Transform pause, Pause pauseMenu)
    {
        GameObject screen = Obj("SkillsMenu", pause);
        SkillsMenu menu = Add<SkillsMenu>(screen);
        menu.SkillPointsText = Text("SkillPoints", screen.transform);
        menu.HealthText = Text("Health", screen.transform);
        menu.ManaText = Text("Mana", screen.transform);
        menu.AttackText = Text("Attack", screen.transform);
        menu.DefenceText = Text("Defence", screen.transform);
        menu.CastSpeedText = Text("CastSpeed", screen.transform);
        menu.CriticalRateText = Text("CriticalRate", screen.transform);
        menu.CriticalPowerText = Text("CriticalPower", screen.transform);
        Button("AddHealth", screen.transform, menu.AddHealth);
        Button("AddMana", screen.transform, menu.AddMana);
        Button("AddAttack", screen.transform, menu.AddAttack);
        Button("AddDefence", screen.transform, menu.AddDefence);
        Button("AddCastSpeed", screen.transform, menu.AddCastSpeed);
        Button("AddCriticalRate", screen.transform, menu.AddCriticalRate);
        Button("AddCriticalPower", screen.transform, menu.AddCriticalPower);
        Button("Apply", screen.transform, menu.Apply);
        Button("Back", screen.transform, pauseMenu.OnTalentsBack);
        screen.SetActive(false);
    }

    private static GameObject Wizard()
    {
        // The sprite is made first so its animation updates before the input fires again: a held
        // fire button then leaves the attack state between shots, as the attack clip's end would.
        GameObject sprite = Obj("Sprite");
        GameObject character = Obj("Character", null, 2, 1);
        character.tag = "Player";
        Box(character, 1, 2);
        Add<Rigidbody2D>(character);
        RaycastCharacterController2D controller = Add<RaycastCharacterController2D>(character, c => c.solidLayers = FloorMask);
        Add<CharacterMobileInput>(character);
        Add<BaseWeapon>(character);
        Add<Inventory>(character);
        Add<Skills>(character);
        Add<Poisoning>(character, p =>
        {
            p.NormalHPBar = UnityEngine.Sprite.Create("HPBar", 1, 1);
            p.PoisonedHPBar = UnityEngine.Sprite.Create("PoisonedHPBar", 1, 1);
        });
        Character wizard = Add<Character>(character, c => c.FloorLayer = FloorMask);

        sprite.transform.SetParent(character.transform);
        sprite.transform.localPosition = Vector3.zero;
        Sprite(sprite, 1, 2);
        Animator animator = Add<Animator>(sprite);
        animator.AddClipEvent("State", (int)CharState.ATTACK, 0.3f, "OnEndAttack");
        animator.AddClipEvent("State", (int)CharState.LVLUP, 1, "OnEndLvlUp");
        Add<AudioSource>(sprite);
        Add<CharacterAnimation>(sprite, a => { a.controller = controller; a.character = wizard; a.animator = animator; });

        TeleportAnimation(Obj("TeleportAnim", character.transform));
        Sprite(Obj("Halo", character.transform), 0.5f, 0.5f);
        Obj("PoisionEffect", character.transform).SetActive(false);
        return character;
    }
}
