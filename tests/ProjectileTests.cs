/*
 * Fires bullets, arrows and grenades in a zero-gravity scene and checks who takes damage, what is
 * destroyed and which effects are spawned. Launch instantiates a prefab facing along its velocity
 * and sets that velocity, so projectiles fly straight. Enemy targets are read by reflection from
 * private player fields, because retargeting shows nowhere else.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ProjectileTests : Scene
{
    /// <summary>
    /// Runs after the Scene base constructor has reset the scene, so every test here starts with no
    /// gravity.
    /// </summary>
    public ProjectileTests() => Physics.gravity = Vector3.zero;

    static GameObject Launch(GameObject prefab, Vector3 from, Vector3 velocity)
    {
        // LookRotation of the velocity points the projectile the way it moves.
        var b = Object.Instantiate(prefab, from, Quaternion.LookRotation(velocity));
        b.GetComponent<Rigidbody>().velocity = velocity;
        return b;
    }

    [Fact]
    public void J24_Bullets_damage_each_enemy_by_tag_the_player_when_allowed_and_mark_the_ground()
    {
        var shooter = Level.Enemy2(new Vector3(0, 1, 5));
        var chaser = Enemies.Chaser(new Vector3(10, 1, 5));
        var runner = Enemies.Runner(new Vector3(20, 1, 5));
        var player = Enemies.Player(new Vector3(30, 1, 5));
        var ground = Level.Ground(-5);
        Host.Step();
        // Both prefabs deal 25. The second is the enemy kind: it hurts the player, and bullets[4]
        // shows it passes an enemy without being spent.
        var ours = Level.BulletPrefab(25);
        var theirs = Level.BulletPrefab(25, true);
        // One bullet per target, fired along +z at 20 per second from 2 units short; then an enemy
        // bullet aimed back at the shooter, and one fired down into the ground 5 below.
        var bullets = new[] { Launch(ours, new Vector3(0, 1, 3), Vector3.forward * 20), Launch(ours, new Vector3(10, 1, 3), Vector3.forward * 20),
            Launch(ours, new Vector3(20, 1, 3), Vector3.forward * 20), Launch(theirs, new Vector3(30, 1, 3), Vector3.forward * 20),
            Launch(theirs, new Vector3(0, 1, 9), -Vector3.forward * 20), Launch(ours, new Vector3(40, -4, 0), Vector3.down * 20) };
        // Our bullet aimed at the player from the far side must pass without being destroyed.
        var passing = Launch(ours, new Vector3(30, 1, 7), -Vector3.forward * 20);
        Host.Run(0.3f, 0.02f);
        // Each hit takes 25 off 100.
        Assert.Equal(75f, shooter.health);
        Assert.Equal(75f, chaser.health);
        Assert.Equal(75f, runner.health);
        Assert.Equal(75f, player.GetComponent<PlayerStatsUi>().health);
        Assert.All(bullets.Take(4), b => Assert.True(b == null));
        Assert.True(bullets[4] != null);
        Assert.True(bullets[5] == null);
        // The ground hit leaves an effect parented to the ground at the impact height of -5.
        Assert.Equal("effect(Clone)", ground.transform.GetChild(0).name);
        Assert.Equal(-5f, ground.transform.GetChild(0).position.y, 3);
        Assert.True(passing != null);
    }

    [Fact]
    public void J25_Arrows_home_in_and_damage_or_make_the_enemy_change_target()
    {
        var enemy = Level.Enemy2(new Vector3(0, 1, 8));
        var chaser = Enemies.Chaser(new Vector3(0, 1, 20));
        var player = Enemies.Player(new Vector3(0, 1, -10));
        var homing = Level.Prefab("arrow");
        // A homing arrow started 1.2 units off the enemy's line must curve into it within a second
        // and is not destroyed by the hit.
        Level.Add<Strzala>(homing, ("HomingArrow", true), ("speed", 10f), ("impactEnemy", Host.Prefab("hit")), ("impactEffect", Host.Prefab("hit")));
        var arrow = Object.Instantiate(homing, new Vector3(1.2f, 1, 0), Quaternion.identity);
        Host.Run(1f, 0.02f);
        Assert.True(enemy.health < 100);
        Assert.True(arrow != null);

        // The enemy's private player field is its current target, which is the player before any
        // plain hit.
        var playerTarget = typeof(enemy2).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(player.transform, playerTarget.GetValue(enemy));
        var plain = Level.Prefab("arrow");
        Level.Add<Strzala>(plain, ("impactEnemy", Host.Prefab("hit")));
        // A plain arrow that hits the enemy is spent and switches the enemy's target to the
        // chaser, 12 units beyond it.
        var shot = Launch(plain, new Vector3(0, 1, 0), Vector3.forward * 20);
        Host.Run(0.5f, 0.02f);
        Assert.True(shot == null);
        Assert.Equal(chaser.transform, playerTarget.GetValue(enemy));
        // Nothing ahead of the chaser but itself: it keeps the player.
        var chaserTarget = typeof(FollowingShootingEnemy).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance);
        shot = Launch(plain, new Vector3(0, 1, 12), Vector3.forward * 20);
        Host.Run(0.5f, 0.02f);
        Assert.True(shot == null);
        Assert.Equal(player.transform, chaserTarget.GetValue(chaser));
        // With the target gone and no enemy ahead, a retargeted enemy keeps none, without an error.
        var lone = Level.Enemy2(new Vector3(0, 1, -5));
        lone.transform.rotation = Quaternion.Euler(0, 180, 0);
        lone.HangeTarget();
        Object.Destroy(player);
        // Errors captures what is written to the error stream during the run, so an empty string
        // means the lost target raised nothing.
        Assert.Equal("", Errors(() => Host.Run(0.2f)));
    }

    static greanade Grenade(Vector3 at, bool enemyGrenade = false, float delay = 1f)
    {
        var prefab = Level.Prefab("grenade");
        prefab.AddComponent<AudioSource>();
        // delay sets the fuse, and CanDamagePlayer marks an enemy grenade.
        Level.Add<greanade>(prefab, ("delay", delay), ("CanDamagePlayer", enemyGrenade), ("prefabrykatObiektu", Host.Prefab("smoke")),
            ("explosioneffect", Host.Prefab("boom")), ("impact", new AudioClip("clink")));
        return Object.Instantiate(prefab, at, Quaternion.identity).GetComponent<greanade>();
    }

    [Fact]
    public void J26_Grenade_explodes_after_its_delay_with_falloff_damage_and_knockback()
    {
        var enemy = Level.Enemy2(new Vector3(4, 1, 0));
        var player = Enemies.Player(new Vector3(0, 1, -3));
        var grenade = Grenade(new Vector3(0, 1, 0));
        // With a 1 s fuse, nothing has happened at 0.9 s and the grenade has exploded by 1.1 s.
        Host.Run(0.9f);
        Assert.True(grenade != null);
        Assert.Equal(100f, enemy.health);
        Host.Run(0.2f);
        Assert.True(grenade == null);
        // Damage falls with distance: the enemy 4 away loses 12, and the player 3 away loses 14/3,
        // about 4.67.
        Assert.Equal(88f, enemy.health, 3);
        Assert.Equal(100f - 14f / 3f, player.GetComponent<PlayerStatsUi>().health, 3);
        // Knockback pushes the player away from the grenade, toward -z, and upward.
        var push = player.GetComponent<Rigidbody>().velocity;
        Assert.True(push.z < 0 && push.y > 0);
        Assert.NotNull(GameObject.Find("boom(Clone)"));
    }

    [Fact]
    public void J26_Grenade_goes_off_on_right_click_or_on_the_other_side()
    {
        var enemy = Level.Enemy2(new Vector3(0, 1, 10));
        var player = Enemies.Player(new Vector3(20, 1, 0));
        var ours = Grenade(new Vector3(0, 1, 7), delay: 10);
        var theirs = Grenade(new Vector3(20, 1, 3), enemyGrenade: true, delay: 10);
        Host.Step();
        // Right click sets off the player's grenade, hurting the enemy 3 away, but not the enemy
        // grenade.
        Press(KeyCode.Mouse1);
        Assert.True(ours == null);
        Assert.True(theirs != null);
        Assert.True(enemy.health < 100);

        // Sent toward -z, the enemy grenade goes off; our grenade sent toward the enemy at +z goes
        // off too, both long before their 10 s fuses.
        theirs.GetComponent<Rigidbody>().velocity = -Vector3.forward * 10;
        var thrown = Grenade(new Vector3(0, 1, 7), delay: 10);
        thrown.GetComponent<Rigidbody>().velocity = Vector3.forward * 10;
        Host.Run(0.3f, 0.02f);
        Assert.True(theirs == null);
        Assert.True(thrown == null);
        Assert.True(player.GetComponent<PlayerStatsUi>().health < 100);
    }

    [Fact]
    public void J26_CitrusGrenade_bursts_into_fragments_only_on_a_fast_impact()
    {
        var enemy = Level.Enemy2(new Vector3(0, 1, 5));
        Enemies.Player(new Vector3(0, 1, -30));
        var fragment = Level.BulletPrefab();
        // Spawned records each fragment copied from this template.
        fragment.AddComponent<Spawned>();
        var prefab = Level.Prefab("citrus");
        Level.Add<cytrusGranat>(prefab, ("prefabrykatObiektu", Host.Prefab("smoke")), ("explosioneffect", Host.Prefab("boom")),
            ("bulletPrefab", fragment), ("numberOfBullets", 6), ("bulletSpeed", 5f));
        // At 5 per second the impact is too slow: the grenade stays and the enemy is untouched.
        var slow = Launch(prefab, new Vector3(0, 1, 3), Vector3.forward * 5);
        Host.Run(0.5f, 0.02f);
        Assert.True(slow != null);
        Assert.Equal(100f, enemy.health);
        Object.Destroy(slow);
        // At 15 per second it bursts into exactly numberOfBullets fragments, each moving at
        // bulletSpeed 5.
        var fast = Launch(prefab, new Vector3(0, 1, 2), Vector3.forward * 15);
        Host.Run(0.3f, 0.02f);
        Assert.True(fast == null);
        Assert.True(enemy.health < 100);
        Assert.Equal(6, Spawned.all.Count);
        Assert.All(Spawned.all, f => Assert.Equal(5f, f.GetComponent<Rigidbody>().velocity.magnitude, 2));
    }
}
