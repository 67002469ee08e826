/*
 * Checks the enemy scripts against a bare player one unit above the ground with gravity off. It
 * covers waking, chasing, shooting, melee on a cooldown, pain, death, gibbing, a boss bar, a
 * patrol and a walking bomb. xUnit builds a new instance for each test, so the constructor's level
 * and player are fresh every time. Results are read from the recorded animator state, the recorded
 * sounds, PlayerStatsUi health and Spawned.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class EnemyTests : Scene
{
    readonly GameObject player;
    readonly PlayerStatsUi stats;

    public EnemyTests()
    {
        Physics.gravity = Vector3.zero;
        Level.Ground();
        player = Enemies.Player(Vector3.up);
        stats = player.GetComponent<PlayerStatsUi>();
    }

    /// <summary>
    /// Name of the last animation state the enemy's model was told to play.
    /// </summary>
    static string State(GameObject model) => model.GetComponent<Animator>().currentState;

    [Fact]
    public void J38_RoamingShooter_wakes_on_sight_runs_to_ground_points_and_shoots()
    {
        var enemy = Level.Enemy2(new Vector3(0, 1, 6));
        enemy.wakeUp = new AudioClip("wake");
        enemy.bulletPrefab.AddComponent<Spawned>();
        // In plain sight, the enemy plays its wake sound on the first frame. By 2.1 s it attacks,
        // after 2.2 s more five bullets exist, and 1.5 s later the player is hurt while the enemy
        // runs off its spot.
        Host.Step();
        Assert.Equal("wake", enemy.audio1.played.First().name);
        Host.Run(2.1f);
        Assert.Equal("attack", State(enemy.enemy1));
        Host.Run(2.2f);
        Assert.Equal(5, Spawned.all.Count);
        Host.Run(1.5f);
        Assert.True(stats.health < 100);
        Assert.Equal("run", State(enemy.enemy1));
        Assert.NotEqual(new Vector3(0, 1, 6), enemy.transform.position);
    }

    [Fact]
    public void J38_RoamingShooter_wakes_on_damage_flinches_dies_and_gibs_into_pickups()
    {
        Level.Box("wall", new Vector3(0, 1, 3), new Vector3(4, 4, 0.5f));
        var enemy = Level.Enemy2(new Vector3(0, 1, 6));
        enemy.wakeUp = new AudioClip("wake");
        enemy.painStateChance = 1;
        enemy.EnergyPrefab.AddComponent<Spawned>();
        enemy.HealthPrefab.AddComponent<Spawned>();
        // The wall hides the player, so 0.5 s passes with no errors and no wake sound.
        Assert.Equal("", Errors(() => Host.Run(0.5f)));
        Assert.Empty(enemy.audio1.played);
        // Damage wakes it instead. A call with -30 takes 100 to 70, and painStateChance 1 forces
        // the pain state, which turns to running within 0.6 s.
        enemy.ApplyDamage(-30);
        Assert.Equal(70f, enemy.health);
        Assert.Equal("wake", enemy.audio1.played.Single().name);
        Assert.Equal("pain", State(enemy.enemy1));
        Host.Run(0.6f);
        Assert.Equal("run", State(enemy.enemy1));

        enemy.painStateChance = 0;
        // Dead, the body becomes an untagged trigger but drops nothing. A further hit destroys it
        // the next frame and scatters 20 pickups, each at speed 2.5.
        enemy.ApplyDamage(80);
        Host.Run(1.5f);
        Assert.Equal("death", State(enemy.enemy1));
        Assert.True(enemy.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal("Untagged", enemy.tag);
        Assert.Empty(Spawned.all);
        enemy.ApplyDamage(50);
        Host.Step();
        Assert.True(enemy == null);
        Assert.Equal(20, Spawned.all.Count);
        Assert.All(Spawned.all, p => Assert.Equal(2.5f, p.GetComponent<Rigidbody>().velocity.magnitude, 2));
    }

    [Fact]
    public void J39_ChasingShooter_chases_bursts_from_each_gun_tip_and_drives_the_boss_bar()
    {
        var enemy = Enemies.Chaser(new Vector3(0, 1, 8), 4000);
        enemy.bulletPrefab.AddComponent<Spawned>();
        enemy.boss = true;
        enemy.HealthBar = Level.Make("bar", Vector3.zero).AddComponent<Image>();
        enemy.bossHealth2 = Level.Text(null, "boss text");
        enemy.bossHealth = enemy.HealthBar.gameObject;
        enemy.bossHealth.SetActive(false);
        enemy.shootCooldown = 0.5f;
        enemy.Cooldown = 0.5f;
        // Within 2 s the boss comes from z = 8 past 4.6 and shows a full bar reading 4000/4000. In
        // 2 s more at least ten bullets leave tips on both sides of x = 0.
        Host.Run(2f);
        Assert.True(enemy.transform.position.z < 4.6f);
        Assert.True(enemy.bossHealth.activeSelf);
        Assert.Equal(1f, enemy.HealthBar.fillAmount, 3);
        Assert.Equal("4000/4000", enemy.bossHealth2.text);
        Host.Run(2f);
        Assert.True(Spawned.all.Count >= 10);
        Assert.Contains(Spawned.at, p => p.x < 0);
        Assert.Contains(Spawned.at, p => p.x > 0);

        enemy.painStateChance = 0;
        // Losing all 4000 health kills it and hides the bar; one more hit then destroys it.
        enemy.ApplyDamage(4000);
        Host.Step();
        Assert.Equal("death", State(enemy.enemy1));
        Assert.False(enemy.bossHealth.activeSelf);
        enemy.EnergyPrefab.AddComponent<Spawned>();
        enemy.ApplyDamage(100);
        Host.Step();
        Assert.True(enemy == null);
    }

    [Fact]
    public void J40_MeleeRunner_chases_and_hits_the_player_on_its_cooldown()
    {
        var enemy = Enemies.Runner(new Vector3(0, 1, 6));
        // Starting 6 away, it reaches attack range within 1.9 s but lands its first 10 damage only
        // by 2.1 s. The next hit comes about 2 s later, between 3.9 and 4.1 s.
        Host.Run(1.9f);
        Assert.True(enemy.playerInAttackRange);
        Assert.Equal(100f, stats.health);
        Host.Run(0.2f);
        Assert.Equal(90f, stats.health);
        Host.Run(1.8f);
        Assert.Equal(90f, stats.health);
        Host.Run(0.2f);
        Assert.Equal(80f, stats.health);

        Level.Box("wall", new Vector3(0, 1, -3), new Vector3(4, 4, 0.5f));
        Assert.Equal("", Errors(() => { Enemies.Runner(new Vector3(0, 1, -6)); Host.Step(); }));
    }

    [Fact]
    public void J40_WeepingAngel_flickers_the_lights_and_shows_itself_when_hit()
    {
        var lamp = Level.Make("lamp", Vector3.zero, player.transform);
        lamp.AddComponent<Light>();
        lamp.AddComponent<AudioSource>();
        var lights = Level.Add<FlickeringLights>(lamp, ("MinTime", 0.1f), ("MaxTime", 0.2f));
        var enemy = Enemies.Runner(new Vector3(0, 1, 8));
        enemy.weepingAngel = true;
        enemy.WeepingA = new AudioClip("weep");
        enemy.jumpscare = new AudioClip("boo");
        // The first frame starts the player's lamp flickering and loops the weep sound while the
        // model stays hidden. A hit shows the model with the boo sound, and the flicker ends
        // within 2.1 s.
        Host.Step();
        Assert.True(lights.flickering);
        Assert.True(enemy.audio2.loop);
        Assert.Equal("weep", enemy.audio2.played.First().name);
        var model = enemy.enemy1.GetComponent<MeshRenderer>();
        Assert.False(model.enabled);
        enemy.ApplyDamage(10);
        Assert.True(model.enabled);
        Assert.Equal("boo", enemy.audio1.played.Last().name);
        Host.Run(2.1f);
        Assert.False(lights.flickering);
    }

    [Fact]
    public void J41_PatrolAI_patrols_chases_in_sight_stands_in_range_and_dies()
    {
        var e = Level.Make("patroller", new Vector3(0, 1, 30));
        var agent = e.AddComponent<NavMeshAgent>();
        var ai = Level.Add<scaryenemyai>(e, ("ground", 1), ("whatisplayer", 1 << Level.PlayerLayer), ("sightRange", 10f),
            ("attackrange", 2f), ("walkpointrange", 5f), ("timebetweanattacks", 1f), ("health", 20f));
        // Starting 30 away, beyond the sight range of 10, it patrols. A walk point up to 5 off on
        // both x and z is at most 5·√2 ≈ 7.07 from the start, inside the 7.1 bound.
        Host.Run(0.5f);
        Assert.True(Vector3.Distance(agent.destination, new Vector3(0, 1, 30)) <= 7.1f);
        Assert.NotEqual(new Vector3(0, 1, 30), e.transform.position);

        e.transform.position = new Vector3(0, 1, 8);
        // At 8 away the player is in sight but not in reach, so the agent heads for the player. In
        // range, it stops by targeting its own position and faces -z, toward the player.
        Host.Step();
        Assert.True(ai.playerISINRange && !ai.playerInAttackRange);
        Assert.Equal(player.transform.position, agent.destination);
        Host.Run(2.5f);
        Assert.True(ai.playerInAttackRange);
        Assert.Equal(e.transform.position, agent.destination);
        Assert.True(Vector3.Distance(e.transform.forward, -Vector3.forward) < 0.1f);

        // The first 10 damage leaves it alive. The second brings 20 to 0, and it is gone between
        // 0.4 and 0.6 s later.
        ai.Takedamage(10);
        Host.Run(0.6f);
        Assert.True(ai != null);
        ai.Takedamage(10);
        Host.Run(0.4f);
        Assert.True(ai != null);
        Host.Run(0.2f);
        Assert.True(ai == null);
    }

    [Fact]
    public void J42_ExplodingEnemy_moves_to_its_target_and_blasts_the_player_away()
    {
        var bomber = Level.Box("bomber", new Vector3(0, 1, 6), Vector3.one);
        bomber.AddComponent<Rigidbody>().useGravity = false;
        Level.Add<explodingenemy>(bomber, ("target", player.transform), ("speed", 4f), ("explosionforce", 10f), ("explosioneffect", Host.Prefab("blast")));
        // At speed 4 for 0.5 s it moves about 2, from z = 6 to near 4. Within a further second it
        // reaches the player, is destroyed, leaves a blast clone and pushes the player along -z
        // and upward.
        Host.Run(0.5f, 0.02f);
        Assert.InRange(bomber.transform.position.z, 3.8f, 4.2f);
        Host.Run(1f, 0.02f);
        Assert.True(bomber == null);
        Assert.NotNull(GameObject.Find("blast(Clone)"));
        Vector3 push = player.GetComponent<Rigidbody>().velocity;
        Assert.True(push.z < 0 && push.y > 0);
    }
}
