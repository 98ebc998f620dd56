/*
 * Build resets the engine and sets the static depth. It then lays out four walls, Cyrus, the music
 * manager, one enemy for each requested entry and, last, a room manager holding the vampires, and
 * returns Cyrus so the caller can watch his health. Each enemy kind has its own builder, which
 * makes the object tree and wires fields through Set, as a scene or prefab would. AddComponent
 * sends Awake at once, so fields that Set fills afterwards are still empty during Awake.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;

// Plays Unity's part: builds what the game's scene would hold, the room, Cyrus, the managers, the prefabs and the enemies.
public static class Room
{
    /// <summary>
    /// These are the names Program accepts. Place sends any string outside its first three arms to
    /// Witch, so any other string would still build a witch.
    /// </summary>
    public static readonly string[] Kinds = { "skeleton", "sludge", "vampire", "witch" };

    public static GameObject Build(int depth, bool chilled, params string[] kinds)
    {
        // Clearing first drops the objects, coroutines, trigger contacts, frame count and clock
        // left by any earlier build.
        Engine.Clear();
        RoomManager.currentDepth = depth;
        // The four walls close the room. The side walls are 1 wide and 15 tall at x = ±12.5, so
        // their inner faces are at x = ±12. The floor and ceiling, centred at y = -6.5 and y =
        // 7.5, leave the inner space from y = -6 to y = 7.
        Wall(-12.5f, 0.5f, 1, 15);
        Wall(12.5f, 0.5f, 1, 15);
        Wall(0, -6.5f, 26, 1);
        Wall(0, 7.5f, 26, 1);

        GameObject cyrus = Make("Cyrus", Vector2.zero);
        cyrus.tag = "Player";
        cyrus.AddComponent<BoxCollider2D>();
        cyrus.AddComponent<Rigidbody2D>();
        cyrus.AddComponent<PlayerHealth>();

        GameObject music = Make("MusicManager", Vector2.zero);
        // MusicManager's Awake runs inside AddComponent, before its audioSource is filled here.
        // PlaySFX only reads that field later, so this order works.
        Set(music.AddComponent<MusicManager>(), ("audioSource", music.AddComponent<AudioSource>()));

        // Each entry gets its own enemy, so a repeated kind, as in skeleton skeleton, gives two
        // skeletons on the same spot at (-6, 0).
        GameObject[] enemies = kinds.Select(Place).ToArray();
        foreach (GameObject enemy in enemies)
        {
            enemy.GetComponent<EnemyHealth>().isChilled = chilled;
        }
        // The room manager is made last, after every vampire exists, so its field holds them all
        // when its Start runs on the first engine step.
        VampireAI[] vampires = enemies.Select(e => e.GetComponent<VampireAI>()).Where(v => v != null).ToArray();
        Set(Make("RoomManager", Vector2.zero).AddComponent<RoomManager>(), ("vampires", vampires));
        return cyrus;
    }

    static GameObject Place(string kind) => kind switch
    {
        "skeleton" => Skeleton(new Vector2(-6, 0)),
        "sludge" => Sludge(new Vector2(6, 3)),
        "vampire" => Vampire(new Vector2(0, 4)),
        _ => Witch(new Vector2(3, -3)),
    };

    // Fills serialized fields, private ones too, as Unity does from the scene.
    public static T Set<T>(T component, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            // The field is looked up on the static type T, the type given to AddComponent. A wrong
            // field name gives null from GetField and a NullReferenceException here, and a value
            // of the wrong type makes SetValue throw.
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        }
        return component;
    }

    static GameObject Make(string name, Vector2 position, GameObject parent = null, bool active = true)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = position;
        // The position is set before the parent, so a child keeps the world position it was given
        // and then follows its parent at that offset.
        gameObject.transform.parent = parent?.transform;
        // Objects made inactive here act as templates: the engine skips their messages until
        // Instantiate copies them into an active clone.
        gameObject.SetActive(active);
        return gameObject;
    }

    static void Wall(float x, float y, float width, float height)
    {
        GameObject wall = Make("Wall", new Vector2(x, y));
        wall.tag = "Wall";
        // This puts the wall on the Walls layer, so raycasts and overlap checks masked to that
        // layer find it.
        wall.layer = LayerMask.NameToLayer("Walls");
        wall.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
    }

    static (GameObject, EnemyHealth, GameObject, GameObject) Enemy(string name, Vector2 at, bool active = true)
    {
        GameObject enemy = Make(name, at, null, active);
        enemy.AddComponent<BoxCollider2D>();
        // The warning sign sits 1.5 above the enemy and the health bar 1 above it. Both are
        // children, so they move with the enemy, and the sign starts hidden.
        GameObject warningSign = Make("WarningSign", at + new Vector2(0, 1.5f), enemy);
        warningSign.SetActive(false);
        return (enemy, enemy.AddComponent<EnemyHealth>(), Make("HealthBar", at + new Vector2(0, 1), enemy), warningSign);
    }

    public static GameObject Skeleton(Vector2 at, bool active = true)
    {
        // active is false only when the witch makes her skeleton template.
        var (skeleton, health, healthBar, warningSign) = Enemy("Skeleton", at, active);
        skeleton.AddComponent<Rigidbody2D>();
        // The attack clip is as long as lungeDuration, 0.6 s, and fires DamageEnabled 0.05 s into
        // it.
        skeleton.AddComponent<Animator>().AddClip("SkeletonAttackAnimation", 0.6f, "DamageEnabled", 0.05f);
        SkeletonAI ai = Set(skeleton.AddComponent<SkeletonAI>(), ("enemyHealth", health), ("healthBar", healthBar), ("warningSign", warningSign),
            ("shadow", Make("Shadow", at - new Vector2(0, 1), skeleton).transform), ("moveSpeed", 2f), ("spacingDistance", 3f),
            ("lungeDuration", 0.6f), ("lungeHeight", 0.5f), ("lungeCooldown", 1f), ("preLungeDelay", 0.5f));
        // The hitbox is a trigger circle on a child at the skeleton's spot. It reports overlaps
        // without blocking movement, and its SkeletonDamage is handed the AI.
        GameObject hitbox = Make("Hitbox", at, skeleton);
        hitbox.AddComponent<CircleCollider2D>().isTrigger = true;
        Set(hitbox.AddComponent<SkeletonDamage>(), ("damage", 10f), ("skeletonAI", ai));
        return skeleton;
    }

    public static GameObject Sludge(Vector2 at)
    {
        var (sludge, health, healthBar, warningSign) = Enemy("Sludge", at);
        sludge.AddComponent<Rigidbody2D>();
        Animator animator = sludge.AddComponent<Animator>();
        // The spit clip lasts 1 s and fires SpitBoolean halfway through, at 0.5 s.
        animator.AddClip("SlimeSpit", 1f, "SpitBoolean", 0.5f);
        // The spit and its line are inactive templates outside the sludge's tree, so they stay put
        // and receive no messages until they are copied.
        GameObject spit = Make("Spit", Vector2.zero, null, false);
        spit.AddComponent<Rigidbody2D>();
        spit.AddComponent<CircleCollider2D>().isTrigger = true;
        Set(spit.AddComponent<SludgeSpitDamage>(), ("linePrefab", Make("SpitLine", Vector2.zero, null, false)), ("damage", 5f), ("spitSpeed", 6f));
        Set(sludge.AddComponent<SludgeAI>(), ("enemyHealth", health), ("healthBar", healthBar), ("warningSign", warningSign), ("spit", spit),
            ("animator", animator), ("moveSpeed", 0.5f), ("spitSound", new AudioClip("SludgeSpit")));
        return sludge;
    }

    public static GameObject Vampire(Vector2 at)
    {
        var (vampire, health, healthBar, warningSign) = Enemy("Vampire", at);
        BoxCollider2D body = vampire.GetComponent<BoxCollider2D>();
        // The vampire has no Rigidbody2D and its body is a trigger, so physics neither moves it
        // nor treats it as a wall, but it still takes part in trigger checks.
        body.isTrigger = true;
        // The bat, like its warning, line and chill icon, starts inactive and unparented. Its
        // BatDamage gets the same trigger circle that serves as its hitbox.
        GameObject bat = Make("Bat", Vector2.zero, null, false);
        CircleCollider2D hitbox = bat.AddComponent<CircleCollider2D>();
        hitbox.isTrigger = true;
        BatDamage batDamage = Set(bat.AddComponent<BatDamage>(), ("damage", 10f), ("hitbox", hitbox));
        Set(bat.AddComponent<BatAI>(), ("warning", Make("BatWarning", Vector2.zero, null, false)), ("line", Make("BatLine", Vector2.zero, null, false)),
            ("batDamage", batDamage), ("spriteRenderer", bat.AddComponent<SpriteRenderer>()), ("chillIcon", Make("ChillIcon", Vector2.zero, null, false)), ("moveSpeed", 6f));
        Set(vampire.AddComponent<VampireAI>(), ("bat", bat), ("spriteRenderer", vampire.AddComponent<SpriteRenderer>()), ("healthBar", healthBar),
            ("boxCollider2D", body), ("warningSign", warningSign), ("enemyHealth", health), ("batSound", new AudioClip("BatScreech")));
        return vampire;
    }

    public static GameObject Witch(Vector2 at)
    {
        // The witch's own EnemyHealth and warning sign are discarded here; her AI gets only the
        // health bar's transform.
        var (witch, _, healthBar, _) = Enemy("Witch", at);
        witch.AddComponent<Rigidbody2D>();
        witch.AddComponent<Animator>();
        GameObject goblin = Make("Goblin", Vector2.zero, null, false);
        // The goblin template has health, a collider and a body, but no AI.
        goblin.AddComponent<EnemyHealth>();
        goblin.AddComponent<BoxCollider2D>();
        goblin.AddComponent<Rigidbody2D>();
        // The skeleton template is a full skeleton built inactive at the origin, so its AI waits
        // until it is copied.
        Set(witch.AddComponent<WitchAI>(), ("healthBar", healthBar.transform), ("enemySpawnParticle", Make("SpawnParticle", Vector2.zero, null, false)),
            ("speed", 2f), ("radius", 9f), ("goblinPrefab", goblin), ("skeletonPrefab", Skeleton(Vector2.zero, false)));
        return witch;
    }
}
