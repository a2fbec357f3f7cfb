// The town (3, 8, 13, 18), along the floor: the pickups, the shop, the slot machine, a portal, the
// sub-level door with its params, and the door to the stage's boss.
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    private static void TownScene(int index)
    {
        LevelRig(index, 60);
        // One attack prefab serves both the effect bottle below and the slot machine, so a change
        // to it reaches both.
        GameObject attack = Effect("AttackEffect", 1, CharacterAttribute.Attack);
        GameObject defence = Effect("DefenceEffect", 2, CharacterAttribute.Defence);
        GameObject sparkle = Obj("PickupAnimation");
        Add<Animator>(sparkle).AddClipEvent(null, 0, 0.5f, "AnimationEnd");
        Add<DestroyAfterAnim>(sparkle);
        // Made a prefab only after its Animator and DestroyAfterAnim are added, so copies made by
        // Instantiate carry both.
        Prefab(sparkle);

        Pickup<Ticket>(Obj("Ticket", null, 5, 1), sparkle);
        Pickup<Fenix>(Obj("Fenix", null, 7, 1), sparkle);
        Pickup<InstHPBottle>(Obj("InstHPBottle", null, 9, 1), sparkle);
        Pickup<InstMPBottle>(Obj("InstMPBottle", null, 11, 1), sparkle);
        Pickup<EffectBottle>(Obj("EffectBottle", null, 13, 1), sparkle).EffectPrefab = attack;
        // Keys for parts 1 to 3 stand at x 15, 17 and 19, two units apart after the effect bottle
        // at 13.
        for (int part = 1; part <= 3; part++) Pickup<BossKey>(Obj("BossKey" + part, null, 13 + 2 * part, 1), sparkle).Part = part;

        Store store = Usable<Store>("Store", 24);
        // The shop panel goes under the child named Canvas of the store's parent, so this lookup
        // depends on that child being there.
        Transform shop = Obj("StoreInterface", store.transform.parent.Find("Canvas")).transform;
        store.Description = Text("Description", shop);
        store.Cost = Text("Cost", shop);
        store.Count = Text("Count", shop);
        Button("MPBottle", shop, store.OnMPBottle);
        Button("HPBottle", shop, store.OnHPBottle);
        Button("Phoenix", shop, store.OnPhoenix);
        Button("Ticket", shop, store.OnTicket);
        Button("Buy", shop, store.OnBuyItem);
        Button("Close", shop, store.OnClose);
        // Hidden only after its texts and buttons are wired; the store's fields keep pointing at
        // them while the panel is inactive.
        shop.gameObject.SetActive(false);

        SlotMachine slots = Usable<SlotMachine>("SlotMachine", 30);
        slots.AttackEffectPrefab = attack;
        slots.DefenceEffectPrefab = defence;
        // AmbientSound is read once here, so a clip assigned to it later does not reach this
        // AudioSource.
        Add<AudioSource>(slots.gameObject, a => { a.clip = slots.AmbientSound; a.loop = a.playOnAwake = true; });
        Transform machine = Obj("Interface", slots.transform.parent.Find("Canvas")).transform;
        Transform reels = Obj("Baraban", machine).transform;
        Text("TicketsCount", Obj("Tickets", reels).transform);
        Sprite[] frames = new Sprite[18];
        for (int i = 0; i < frames.Length; i++) frames[i] = UnityEngine.Sprite.Create("Frame" + i, 1, 1);
        // All three reels, Baraban_1 to Baraban_3, share the same 18-frame array rather than a
        // copy each.
        for (int i = 1; i <= 3; i++) Add<SlotMachine_Baraban>(Image("Baraban_" + i, reels).gameObject).Frames = frames;
        GameObject hand = Obj("Hand", reels);
        Add<Animator>(hand).AddClipEvent(null, 0, 1, "OnAnimationEnd");
        Add<SlotMachineHand>(hand);
        Button("Start", machine, slots.OnStart);
        Button("Close", machine, slots.OnClose);
        machine.gameObject.SetActive(false);

        Portal portal = Usable<Portal>("Portal", 36);
        Add<Animator>(portal.gameObject);
        // The portal at x 36 sends to x 56 in the same level, past the boss door at 48.
        portal.target = Obj("PortalTarget", null, 56, 1).transform;

        GameObject subLevelParams = Obj("SubLevelParams");
        Add<BoolParam>(Obj("FlameParam", subLevelParams.transform));
        // Prefab runs inside the init, after FlameParam was added, so the block's target is the
        // prefab holding that flag.
        Add<ParamBlock44>(Obj("ParamBlock44"), p => p.target = Prefab(subLevelParams));
        // Unity names an Instantiate copy after its source with "(Clone)" appended, so this string
        // names a copy of SubLevelParams.
        Usable<SubLevelDoor>("SubLevelDoor", 42).savedObject = "SubLevelParams(Clone)";

        BossDoor bossDoor = Usable<BossDoor>("BossDoor", 48);
        Add<Animator>(bossDoor.gameObject);
        // Points three scenes ahead: town 3 leads to 6, where (6 - 2) % 5 is 4, the boss case in
        // Build.
        bossDoor.TargetLevel = index + 3;
        bossDoor.UseIcon = UnityEngine.Sprite.Create("UseIcon", 1, 1);
        bossDoor.NeedKeyIcon = UnityEngine.Sprite.Create("NeedKeyIcon", 1, 1);
        bossDoor.OpenDoorIcon = UnityEngine.Sprite.Create("OpenDoorIcon", 1, 1);
    }

    /// <summary>A timed effect prefab: its HUD icon with a "Border", doubling one stat.</summary>
    private static GameObject Effect(string name, int id, CharacterAttribute stat)
    {
        GameObject go = Image(name, null).gameObject;
        Image("Border", go.transform).rectTransform.sizeDelta = new Vector2(32, 32);
        Add<BaseEffect>(go, e =>
        {
            // Id tells the two effects apart: 1 for attack, 2 for defence, as TownScene passes
            // them.
            e.Id = id;
            e.AffectedStats = new[] { new BaseEffect.StatMod { Stat = stat, Multiplier = true, Amount = 2 } };
        });
        return Prefab(go);
    }
}
