// Levels 2, 7, 12, 17 (and 5, 10, 15, 20 with DisableInvul): the rig, then one of each enemy along
// the floor, the level key and the exit.
using System.Linq;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    private static void EnemiesScene(int index)
    {
        // The floor is 132 units long. Enemies stand every 10 to 14 units from x 20 to 114,
        // followed by the key, the exit, a pillar and the wall gun near the right wall at 132.5.
        LevelRig(index, 132);
        // The ledge's top lies at 2.0 (1.9 + 0.2 / 2), and Platform2D is added on it.
        Solid("Ledge", 7, 1.9f, 3, 0.2f).AddComponent<Platform2D>();
        Solid("Mound", 20, 0.25f, 6, 0.5f);
        Solid("Mound", 58, 0.25f, 6, 0.5f);
        ClipEvents(Mob<Bug>("Bug", 20, 1, 1, 1), (2, 0.3f, "EndAttackAnimation"), (4, 1, "EndStunAttack"), (3, 1, "DestroyObject"));
        // The SmallBug and the PoisonBug differ only in their explosion state (10 or 11) and
        // PoisonDamage. ClipEvents returns its argument, which lets these calls chain.
        Add<PooledObject>(ClipEvents(Mob<SmallBug>("SmallBug", 30, 0.5f, 1, 1), (10, 0.5f, "OnExplodeDone")).gameObject);
        SmallBug poison = ClipEvents(Mob<SmallBug>("PoisonBug", 44, 0.5f, 1, 1), (11, 0.5f, "OnExplodeDone"));
        poison.PoisonDamage = true;
        Add<PooledObject>(poison.gameObject);

        // With hittable false, the hit box of DropAI, like ShadowWizardAI's below, starts
        // inactive.
        DropAI drop = Mob<DropAI>("DropAI", 58, 4, 1, 1, false);
        // The 2×8 zone is centred 2 below the enemy at y 4. It covers world y -2 to 6 and x 57 to
        // 59.
        Zone(drop, 2, 8).center = new Vector2(0, -2);
        ClipEvents(drop, (1, 0.5f, "OnPhase1_end"), (3, 0.5f, "OnPhase3_end"), (5, 0.3f, "EndAttackAnimation"),
            (7, 1, "EndStunAnimation"), (1000, 1, "DestroyObject"));
        ClipEvents(Mob<ShadowAI>("ShadowAI", 72, 1, 1, 2), (2, 0.5f, "EndAttackAnimation")).AttackRange = 5;
        ShadowWizardAI wizard = Mob<ShadowWizardAI>("ShadowWizardAI", 86, 1, 1, 2, false);
        Zone(wizard, 8, 2);
        ClipEvents(wizard, (1, 1, "OnPhase1_end"), (4, 0.3f, "EndAttackAnimation"), (1000, 1, "DestroyObject")).AttackRange = 5;
        TowerAI tower = Mob<TowerAI>("TowerAI", 100, 1, 1, 2);
        Zone(tower, 12, 2);
        ClipEvents(tower, (1, 0.5f, "OnAnimationDone"), (1000, 1, "DestroyObject"));

        // The bat sees through a radius-5 trigger, and its LostDistance of 10 is twice that
        // radius.
        TheBatAI bat = Mob<TheBatAI>("TheBat", 114, 3, 1, 0.5f);
        bat.gameObject.layer = ZoneLayer;
        Add<CircleCollider2D>(bat.gameObject, c => { c.radius = 5; c.isTrigger = true; });
        Add<Pathfinding.Seeker>(bat.gameObject);
        ClipEvents(bat, (2, 1, "DestroyObject")).LostDistance = 10;

        Pickup<LevelKey>(Obj("LevelKey", null, 122, 0.25f));
        Usable<LevelExit>("LevelExit", 125, width: 1).ClosedDoor = UnityEngine.Sprite.Create("ClosedDoor", 1, 2);

        Solid("Pillar", 128, 0.75f, 0.5f, 1.5f);
        GameObject gun = Obj("WallGun", null, 131.5f, 1);
        Sprite(gun);
        Add<Animator>(gun);
        Add<AudioSource>(gun);
        // PoolName must match the "TowerProjectilePool" that LevelRig creates. Sounds then fills
        // the gun's unset clips.
        Sounds(Add<WallGun>(gun, g => { g.Side = WallGun.Direction.RIGHT; g.PoolName = "TowerProjectilePool"; }));
    }

    private static void DisableInvulScene(int index)
    {
        // A single object carrying DisableInvul; index is not read.
        Add<DisableInvul>(Obj("DisableInvul"));
    }

    /// <summary>An enemy: sprite, animator, sound, body and a "HitBox" child tagged Enemy that player shots hit.</summary>
    private static T Mob<T>(string name, float x, float y, float width, float height, bool hittable = true) where T : Enemy
    {
        GameObject go = Obj(name, null, x, y);
        Sprite(go, width, height);
        Add<Animator>(go);
        Add<AudioSource>(go).clip = Clip(name);
        Add<Rigidbody2D>(go);
        GameObject hitBox = Obj("HitBox", go.transform);
        hitBox.tag = "Enemy";
        // The hit box has the same size as the sprite.
        Box(hitBox, width, height, true);
        hitBox.SetActive(hittable);
        return Sounds(Add<T>(go, e =>
        {
            e.levelTable = Enumerable.Range(1, 16).ToArray();
            e.FloorLayer = FloorMask;
            e.SeeDistance = 6;
            // SeeDistance 6 applies to every enemy, while patrol and hearing distances of 3 apply
            // only to EnemyAI subclasses. Sounds runs on the finished script afterwards.
            if (e is EnemyAI ai) ai.PatrolDistanceLeft = ai.PatrolDistanceRight = ai.HeardDistance = 3;
        }));
    }

    /// <summary>The enemy's own trigger (its sight or wake range), on the zone layer shots pass.</summary>
    private static BoxCollider2D Zone(Component enemy, float width, float height)
    {
        // The layer change moves the whole enemy object onto layer 2, not just the new box. The
        // box is returned so callers can shift its center.
        enemy.gameObject.layer = ZoneLayer;
        return Box(enemy.gameObject, width, height, true);
    }

    /// <summary>Clip events on the object's animator: when State becomes s, after t seconds, call m.</summary>
    private static T ClipEvents<T>(T script, params (int state, float seconds, string method)[] events) where T : Component
    {
        // The Animator is looked up on the script's own object, so the script must sit beside it,
        // as Mob and Foe arrange.
        Animator animator = script.GetComponent<Animator>();
        foreach (var e in events) animator.AddClipEvent("State", e.state, e.seconds, e.method);
        return script;
    }
}
