/*
 * Builds two enemy kinds and a bare player for the enemy tests, filling each script's fields by
 * name through Level.Add. Body gives every enemy the same collider, audio source, navigation agent
 * and a first child "model" that holds the animator and a hidden renderer.
 */
using UnityEngine;

/// <summary>The other enemies, built as their prefabs would hold them.</summary>
public static class Enemies
{
    static GameObject Body(string name, Vector3 position, string tag)
    {
        var e = Level.Make(name, position, null, tag);
        Level.Add<BoxCollider>(e, ("size", new Vector3(1, 2, 1)));
        e.AddComponent<AudioSource>();
        e.AddComponent<UnityEngine.AI.NavMeshAgent>();
        var model = Level.Make("model", Vector3.zero, e.transform);
        model.AddComponent<Animator>();
        model.AddComponent<MeshRenderer>().enabled = false;
        return e;
    }

    public static FollowingShootingEnemy Chaser(Vector3 position, float health = 100)
    {
        var e = Body("chaser", position, "Enemy2");
        var gib = Host.Prefab("gib");
        // enemy1 is child 0, the model Body makes first, so that child must stay first. The two
        // gun tips sit half a unit left and right, so shots leave from both sides. One gib prefab
        // serves as both gore sound and gib effect.
        return Level.Add<FollowingShootingEnemy>(e, ("health", health), ("enemy1", e.transform.GetChild(0).gameObject),
            ("gunTip", new[] { Level.Make("tip L", new Vector3(-0.5f, 0.5f, 1), e.transform).transform, Level.Make("tip R", new Vector3(0.5f, 0.5f, 1), e.transform).transform }),
            ("muzzleFlashGunTips", e.transform), ("bulletPrefab", Level.BulletPrefab(10, true)), ("audio1", e.GetComponent<AudioSource>()),
            ("attackrange", 3f), ("whatisplayer", 1 << Level.PlayerLayer), ("timeShooting", 2), ("triggerGib", 50f),
            ("goresound", gib), ("gibEffectPrefab", gib), ("EnergyPrefab", Level.Prefab("energy")), ("HealthPrefab", Level.Prefab("health")));
    }

    public static RunningEnemy Runner(Vector3 position, float health = 100)
    {
        var e = Body("runner", position, "Enemy3");
        var gib = Host.Prefab("gib");
        // audio2 is a second AudioSource added here, apart from Body's audio1. 1 << PlayerLayer is
        // a mask holding only the player's layer bit; layer 8, for example, would give 256.
        return Level.Add<RunningEnemy>(e, ("health", health), ("enemy1", e.transform.GetChild(0).gameObject),
            ("audio1", e.GetComponent<AudioSource>()), ("audio2", e.AddComponent<AudioSource>()), ("attackrange", 2f),
            ("whatisplayer", 1 << Level.PlayerLayer), ("maxDistance", 3f), ("damage", 10), ("triggerGib", 50f),
            ("goresound", gib), ("gibEffectPrefab", gib), ("EnergyPrefab", Level.Prefab("energy")), ("HealthPrefab", Level.Prefab("health")));
    }

    /// <summary>A plain body tagged player with the stats and ammo that pickups and damage use.</summary>
    public static GameObject Player(Vector3 position)
    {
        var p = Level.Make("player", position, null, "player");
        p.layer = Level.PlayerLayer;
        p.AddComponent<CapsuleCollider>();
        p.AddComponent<Rigidbody>().useGravity = false;
        p.AddComponent<PlayerStatsUi>();
        p.AddComponent<Ammo>();
        return p;
    }
}
