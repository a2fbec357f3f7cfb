// The boss levels: 6 and 11 Boss2_AI, 16 Boss3_AI, 21 Boss4_AI; each boss's death loads the next scene.
using System;
using System.Linq;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    /// <summary>
    /// Every boss level gets a 30-unit floor, with walls centred at x -0.5 and 30.5. Index 16
    /// builds Boss3 and 21 builds Boss4; every other index, 6 and 11 among them, falls through to
    /// Boss2.
    /// </summary>
    private static void BossScene(int index)
    {
        LevelRig(index, 30);
        if (index == 16) Boss3Scene();
        else if (index == 21) Boss4Scene();
        else Boss2Scene();
    }

    private static void Boss2Scene()
    {
        // These pool names are the same strings handed to the boss's ExplodingBugsPool and
        // PoisonBugsPool below, so renaming one side means renaming the other. Each pool starts
        // with 4 bugs.
        Pool("ExplodingBugsPool", SmallBugPrefab("ExplodingBug", false), 4);
        Pool("PoisonBugsPool", SmallBugPrefab("PoisonBug", true), 4);

        // Centred at x 15, the 28-wide trigger spans x 1 to 29, almost the whole floor. Its
        // stalactite and rock pools, 3 each, are parented under it.
        GameObject zone = Obj("EarthquakeZone", null, 15, 8);
        zone.tag = "DontStopProjectiles";
        Box(zone, 28, 1, true);
        Add<EarthquakeZone>(zone, z => z.activateByTrigger = false);
        QuakePools(zone.transform, 3);

        Boss2_AI boss = Foe<Boss2_AI>("Boss", null, 20, 0.5f, 3, 1, false, b =>
        {
            b.Health = 200;
            b.AttackRange = 2.5f;
            b.ExplodingBugsPool = "ExplodingBugsPool";
            b.PoisonBugsPool = "PoisonBugsPool";
            b.WallImpact = Clip("WallImpact");
            b.PlayerImpact = Clip("PlayerImpact");
            b.WalkSound = Clip("Walk");
            b.AttackSound = Clip("Attack");
        });
        // The body the roll hits the wizard with, narrower than the hit box so shots reach that first.
        Box(boss.gameObject, 2, 1, true);
        // When State becomes 4, OnDeathAnimationDone runs one second later.
        ClipEvents(boss, (4, 1, "OnDeathAnimationDone"));
    }

    /// <summary>
    /// Foe marks every foe a boss, so init switches ThisIsBoss back off for the pooled bugs. States
    /// 10 and 11 both end in OnExplodeDone, so one prefab serves whichever explosion state plays.
    /// </summary>
    private static GameObject SmallBugPrefab(string name, bool poison)
    {
        SmallBug bug = Foe<SmallBug>(name, null, 0, 0.5f, 1, 1, false, b =>
        {
            b.ThisIsBoss = false;
            b.PoisonDamage = poison;
            b.AttackRange = 1.5f;
            b.explodeSound = Clip("Explode");
        });
        Add<PooledObject>(bug.gameObject, p => p.AutoDestroy = false);
        ClipEvents(bug, (10, 0.5f, "OnExplodeDone"), (11, 0.5f, "OnExplodeDone"));
        return Prefab(bug.gameObject);
    }

    private static void Boss3Scene()
    {
        // The names come from i + 1, giving TeleportPoint1 to TeleportPoint3 at x 12, 18 and 26 on
        // the floor top; the boss root starts on the last one.
        Transform[] points = new[] { 12f, 18f, 26f }.Select((x, i) => Obj("TeleportPoint" + (i + 1), null, x, 0).transform).ToArray();
        // The script sits on the child "Sprite", 1.5 above the root at (26, 0), and its 3×3 hit
        // box is an edge outline rather than a box.
        Boss3_AI boss = Foe<Boss3_AI>("Sprite", Obj("Boss", null, 26, 0).transform, 0, 1.5f, 3, 3, true, b =>
        {
            b.Health = 300;
            b.teleportPoints = points.Select(p => new Boss3_AI.TeleportPoints { location = p }).ToArray();
            b.A3Sound = Clip("Slam");
            b.Collapse = Clip("Collapse");
            b.AppearSound = Clip("Appear");
            b.Before3rdAttack = Clip("BeforeSlam");
        });
        // States 5 and 4 carry two events each: state 5 launches a rock at 0.5 s and ends attack 1
        // at 1 s, and state 4 plays the slam sound at 0.5 s and ends attack 3 at 1.5 s.
        ClipEvents(boss, (2, 1, "DisappearAnimationDone"), (1, 1, "AppearAnimationDone"), (5, 0.5f, "LaunchRock"),
            (5, 1, "Attack1AnimationDone"), (4, 0.5f, "PlayAttack3Sound"), (4, 1.5f, "Attack3AnimationDone"),
            (3, 1, "DeathAnimationDone"));
    }

    private static void Boss4Scene()
    {
        // The mirror is built once and turned into a prefab. The boss receives that object as
        // MirrorPrefab, along with spawn positions at x 8, 14 and 28.
        GameObject mirror = Obj("Mirror");
        Boss4Mirror_AI copy = Foe<Boss4Mirror_AI>("Sprite", mirror.transform, 0, 0, 1, 2, false, m =>
        {
            m.Health = 20;
            m.ThisIsBoss = false;
            m.AttackRange = 12;
            m.AttackSpeed = 2;
            m.AttackSound = Clip("MirrorShot");
        });
        ClipEvents(copy, (1000, 0.5f, "DestroyMirror"));
        Prefab(mirror);

        GameObject root = Obj("Boss", null, 22, 0);
        Foe<Boss4_AI>("Sprite", root.transform, 0, 1.5f, 2, 3, false, b =>
        {
            b.Health = 200;
            b.MirrorPrefab = mirror;
            b.MirrorSpawnPoints = new[] { new Vector3(8, 1, 0), new Vector3(14, 1, 0), new Vector3(28, 1, 0) };
        });
        Sprite(Obj("Halo", root.transform, 0, 1.5f), 3, 4);
        // The explosion shares the sprite's height of 1.5 under the boss root. Its clip events use
        // no State parameter: the sound fires at 0.2 s and EndAnimation at 1 s. The object starts
        // inactive.
        GameObject explosion = Obj("Explosion", root.transform, 0, 1.5f);
        Sprite(explosion, 4, 4);
        Animator animator = Add<Animator>(explosion);
        animator.AddClipEvent(null, 0, 0.2f, "PlayExplodeSound");
        animator.AddClipEvent(null, 0, 1, "EndAnimation");
        Add<Boss4Explosion>(explosion, e => e.sound = Clip("Explosion", 1));
        explosion.SetActive(false);
    }

    /// <summary>
    /// A foe of type T with sprite, animator and sound, and the child "HitBox" (tag Enemy) the wizard's
    /// shots hurt it through; the hit box is made first, so a shot touching it and a body collider hits it.
    /// </summary>
    private static T Foe<T>(string name, Transform parent, float x, float y, float w, float h, bool edge, Action<T> init) where T : Enemy
    {
        GameObject hitBox = Obj("HitBox");
        hitBox.tag = "Enemy";
        GameObject go = Obj(name, parent, x, y);
        hitBox.transform.SetParent(go.transform);
        hitBox.transform.localPosition = Vector3.zero;
        // With w = h = 3, the five points run (-1.5,-1.5), (1.5,-1.5), (1.5,1.5), (-1.5,1.5) and
        // repeat the first, which closes the rectangle's outline.
        if (edge)
            Add<EdgeCollider2D>(hitBox, c => { c.isTrigger = true; c.points = new[] { new Vector2(-w / 2, -h / 2), new Vector2(w / 2, -h / 2), new Vector2(w / 2, h / 2), new Vector2(-w / 2, h / 2), new Vector2(-w / 2, -h / 2) }; });
        else
            Box(hitBox, w, h, true);
        Sprite(go, w, h);
        Add<Animator>(go);
        // The clip is named after the object, so a boss built on "Sprite" gets the clip "Sprite".
        Add<AudioSource>(go).clip = Clip(name);
        return Add<T>(go, e =>
        {
            // ThisIsBoss is set before init runs, so init can override it, as SmallBugPrefab and
            // the mirror do.
            e.levelTable = Enumerable.Range(1, 16).ToArray();
            e.FloorLayer = FloorMask;
            e.ThisIsBoss = true;
            init(e);
        });
    }
}
