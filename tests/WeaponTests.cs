/*
 * Checks weapon scripts on a standing player rig: stock spending, bullet counts, switching,
 * reloads and adrenaline. Armed gives the rig an owned slot 0 and puts weapon T, owned, in slot 1.
 * Its callback can add slots or parts before Level.Arm wires the switcher, and then slot 1 is
 * equipped. Bullets come from a template carrying Spawned, so Spawned.all counts what was fired.
 * Fire holds the left button for a span and then releases it; EquipFiring switches with fire
 * already held; InSlot0 shows a weapon falling back after running dry.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests : Scene
{
    // A standing rig with a plain slot 0 and the weapon T, owned, in slot 1 and switched to.
    static (Rig, T) Armed<T>(string name, Action<Rig> before, params (string field, object value)[] fields) where T : MonoBehaviour
    {
        Physics.gravity = Vector3.zero;
        Level.Ground();
        var rig = Level.Player(Vector3.zero);
        Level.Add<HasWeapon>(Level.Make("sword1", Vector3.zero, rig.guns), ("m_InitialActiveState", true));
        var bulletPrefab = Level.BulletPrefab();
        bulletPrefab.AddComponent<Spawned>();
        var weapon = Level.Weapon<T>(rig, name, bulletPrefab);
        foreach (var (field, value) in fields) Level.Set(weapon, field, value);
        // Marked owned before Arm, so the switch to slot 1 below is allowed.
        weapon.GetComponent<HasWeapon>().IsWeaponActive = true;
        // The callback runs after the weapon exists but before Arm, so any slot it adds, such as
        // slot 2, is in place when the switcher is wired.
        before?.Invoke(rig);
        Level.Arm(rig);
        Host.Step();
        rig.switcher.SwitchToSlot(1);
        Host.Step();
        return (rig, weapon);
    }

    static (Rig, T) Armed<T>(string name, params (string field, object value)[] fields) where T : MonoBehaviour => Armed<T>(name, null, fields);

    static void Fire(float seconds)
    {
        Host.SetKey(KeyCode.Mouse0, true);
        Host.Run(seconds);
        Host.SetKey(KeyCode.Mouse0, false);
        // The step after release lets the weapon see the button up.
        Host.Step();
    }

    // The first equip of a weapon with an empty stock, fire held: nothing may be fired.
    static void EquipFiring(Rig rig, int slot)
    {
        Host.SetKey(KeyCode.Mouse0, true);
        rig.switcher.SwitchToSlot(slot);
        Host.Step();
        // Released without a step; the caller checks the stock right away, so the held button
        // covered only the equip frame.
        Host.SetKey(KeyCode.Mouse0, false);
    }

    static bool InSlot0(Rig rig) => rig.guns.GetChild(0).gameObject.activeSelf && !rig.guns.GetChild(1).gameObject.activeSelf;

    [Fact]
    public void J12_WeaponSwitching_scrolls_to_owned_slots_only()
    {
        Physics.gravity = Vector3.zero;
        Level.Ground();
        var rig = Level.Player(Vector3.zero);
        // Slot 1 is unowned and scrolling skips it: up from 0 goes to 2 and wraps back to 0, and
        // down from 0 goes to 2.
        var owned = new[] { true, false, true };
        for (int i = 0; i < owned.Length; i++)
            Level.Add<HasWeapon>(Level.Make("slot" + i, Vector3.zero, rig.guns), ("m_InitialActiveState", owned[i]));
        var switcher = Level.Arm(rig);
        Host.Step();
        bool Active(int i) => rig.guns.GetChild(i).gameObject.activeSelf;
        Assert.True(Active(0) && !Active(1) && !Active(2));

        void Scroll(float value) { Host.SetAxis("Mouse ScrollWheel", value); Host.Step(); Host.SetAxis("Mouse ScrollWheel", 0); }
        Scroll(0.1f);
        Assert.True(Active(2) && !Active(0));
        Scroll(0.1f);
        Assert.True(Active(0));
        Scroll(-0.1f);
        Assert.True(Active(2));

        // Scrolling is ignored while paused and while the player is dead.
        rig.pause.pauseGame();
        Scroll(0.1f);
        Assert.True(Active(2));
        rig.pause.resumeGame();
        rig.stats.isDead = true;
        Scroll(0.1f);
        Assert.True(Active(2));

        // SwitchToSlot reaches the unowned slot 1, and an out-of-range slot 7 leaves the current
        // one.
        switcher.SwitchToSlot(1);
        Assert.True(Active(1) && !Active(2));
        switcher.SwitchToSlot(7);
        Assert.True(Active(1));

        // A separate inventory of 20 slots starts with only slot 0 shown; once an item is placed
        // under slot 2, two scrolls up end on slot 3.
        var equip = Level.Make("inventory", Vector3.zero).AddComponent<gunsEquip>();
        Host.Step();
        Assert.Equal(20, equip.sloty.Length);
        Assert.Equal(new[] { 0 }, Enumerable.Range(0, 20).Where(i => equip.sloty[i].activeSelf));
        Level.Make("item", Vector3.zero, equip.sloty[2].transform);
        Scroll(0.1f);
        Scroll(0.1f);
        Assert.Equal(new[] { 3 }, Enumerable.Range(0, 20).Where(i => equip.sloty[i].activeSelf));
    }

    [Fact]
    public void J13_Pistols_spend_ammo_fire_spread_bullets_and_fall_back_when_empty()
    {
        // The callback adds a second pistol, oneHowdah, in slot 2 with a 4-round magazine.
        var (rig, gun) = Armed<handGun>("howdahHolder", r => Level.Weapon<handGun>(r, "oneHowdah").magazine = 4, ("magazine", 4), ("muzzleFlashPrefab", Host.Prefab("flash")),
            ("target", 0.3f), ("originalScale1", 1f), ("maxValue", 2f), ("fireRate", 0.5f), ("MaxSpread", 20f));
        // With 3 pistol rounds, the first press spends one and fires 5 bullets at speed 10 with
        // spread, and the crosshair grows from scale 1 by target 0.3 to 1.3.
        rig.ammo.pistolammo = 3;
        Host.SetKey(KeyCode.Mouse0, true);
        Host.Step();
        Assert.Equal(2, rig.ammo.pistolammo);
        Assert.Equal(5, Spawned.all.Count);
        Assert.All(Spawned.all, b => Assert.Equal(10f, b.GetComponent<Rigidbody>().velocity.magnitude, 2));
        Assert.Contains(Spawned.all, b => Vector3.Distance(b.transform.forward, Vector3.forward) > 0.01f);
        Assert.NotNull(GameObject.Find("flash(Clone)"));
        Assert.Equal(1.3f, rig.crosshair.rectTransform.localScale.x, 2);
        Host.Run(0.2f);
        Assert.Null(GameObject.Find("flash(Clone)"));
        // Held on at fire rate 0.5, the gun spends the other two rounds, 15 bullets in all, and
        // then stops firing while the stock is 0.
        Host.Run(1.2f);
        Assert.Equal(0, rig.ammo.pistolammo);
        Assert.Equal(15, Spawned.all.Count);
        Host.Run(0.6f);
        Assert.Equal(15, Spawned.all.Count);
        // Releasing with an empty stock falls back to slot 0.
        Host.SetKey(KeyCode.Mouse0, false);
        Host.Step();
        Assert.True(InSlot0(rig));
        // Equipping the second pistol with fire held must not take the stock below 0.
        EquipFiring(rig, 2);
        Assert.Equal(0, rig.ammo.pistolammo);
    }

    [Fact]
    public void J13_Howdah_spends_its_magazine_and_reloads_from_the_pool()
    {
        // This howdah empties its 2-round magazine in 0.5 s at fire rate 0.3 without touching the
        // 200-round pool; after 1.5 s more it has reloaded 2 from the pool, leaving 198.
        var (rig, gun) = Armed<handGun>("howdahHolder", ("howdah", true), ("magazine", 2), ("maxammo", 2), ("fireRate", 0.3f));
        Fire(0.5f);
        Assert.Equal(0, gun.magazine);
        Assert.Equal(200, rig.ammo.pistolammo);
        Host.Run(0.3f);
        // canShoot stays false in the middle of the reload.
        Assert.False(gun.canShoot);
        Host.Run(1.2f);
        Assert.Equal(2, gun.magazine);
        Assert.Equal(198, rig.ammo.pistolammo);
        Assert.True(gun.canShoot);
    }

    [Fact]
    public void J14_AssaultRifle_spends_riffleammo_with_growing_spread_and_slow_pitch()
    {
        // spreadAngle starts at 1, reads 2.9 after the first shot, grows while firing and is back
        // at 1 after release.
        var (rig, rifle) = Armed<assoultRiffle>("assoultRiffle2", ("spreadAngle", 1f), ("MaxSpread", 10f), ("target", 2f),
            ("MinusAmount", 0.1f), ("fireRate", 0.2f), ("bulletsPerShot", 1), ("AnimName", "fire"));
        var gun = rifle.gun.GetComponent<Animator>();
        Host.SetKey(KeyCode.Mouse0, true);
        Host.Step();
        Assert.Equal(199, rig.ammo.riffleammo);
        Assert.Equal(2.9f, rifle.spreadAngle, 3);
        Assert.Equal("fire", gun.currentState);
        // Pitch varies around 1; with slowsound set, it falls to about 0.5.
        Assert.InRange(rifle.audioSource.pitch, 0.9f, 1.1f);
        // At fire rate 0.2, 0.45 s more adds two shots, taking 199 to 197.
        Host.Run(0.45f);
        Assert.Equal(197, rig.ammo.riffleammo);
        Assert.True(rifle.spreadAngle > 2.9f);
        rig.stats.slowsound = true;
        Host.Run(0.3f);
        Assert.InRange(rifle.audioSource.pitch, 0.4f, 0.6f);
        Host.SetKey(KeyCode.Mouse0, false);
        Host.Run(0.7f);
        // After release the animator goes back to New State.
        Assert.Equal("New State", gun.currentState);
        Assert.Equal(1f, rifle.spreadAngle, 3);
    }

    [Fact]
    public void J15_HuntingRifle_spends_huntingriffleammo_and_ejects_a_shell()
    {
        var shell = Host.Prefab("shell");
        // One shot spends one hunting round and fires one bullet; the shell appears after
        // ejectionTime 0.2 and is gone after lifeTime 1.
        var (rig, rifle) = Armed<HuntingRiffle>("hntr", ("bulletsPerShot", 1), ("shellPrefab", shell), ("ejectionTime", 0.2f), ("lifeTime", 1f));
        // Ejecting from the gun tip gives the shell a place to spawn.
        rifle.ejectionPoint = rifle.bulletGunTip;
        Fire(0.05f);
        Assert.Equal(19, rig.ammo.huntingriffleammo);
        Assert.Single(Spawned.all);
        Host.Run(0.25f);
        Assert.NotNull(GameObject.Find("shell(Clone)"));
        Host.Run(1f);
        Assert.Null(GameObject.Find("shell(Clone)"));
    }

    [Fact]
    public void J16_Minigun_spends_minigunAmmo_and_spins_down_on_release()
    {
        // Held for 0.3 s, the minigun spends 3 rounds at two bullets each, 6 in all, and releasing
        // sets its stop animation.
        var (rig, minigun) = Armed<Minigun>("Minigun2", ("bulletsPerShot", 2), ("fireRate", 0.09f));
        Fire(0.3f);
        Assert.Equal(197, rig.ammo.minigunAmmo);
        Assert.Equal(6, Spawned.all.Count);
        Assert.Equal("Minigun2Stop", minigun.gun.GetComponent<Animator>().currentState);
    }

    [Fact]
    public void J17_RocketLauncher_spends_rockets_and_falls_back_when_empty()
    {
        // ammoussage 2: with 3 rockets, the first fire leaves 1. The second fire still goes off
        // and leaves -1, and the rig then falls back to slot 0.
        var (rig, riveter) = Armed<Riveter>("riveter1", r => Level.Weapon<Riveter>(r, "riveter2"), ("bulletsPerShot", 3), ("ammoussage", 2));
        rig.ammo.rockets = 3;
        Fire(0.05f);
        Assert.Equal(1, rig.ammo.rockets);
        Assert.Equal(3, Spawned.all.Count);
        Host.Run(1.1f);
        Fire(0.05f);
        Assert.Equal(-1, rig.ammo.rockets);
        Assert.True(InSlot0(rig));
        // Reset to 0 so the test can check that equipping riveter2 with fire held spends nothing.
        rig.ammo.rockets = 0;
        EquipFiring(rig, 2);
        Assert.Equal(0, rig.ammo.rockets);
    }

    [Fact]
    public void J18_WeakShotgun_fires_its_two_barrels_and_reloads_from_the_shells()
    {
        // The weak shotgun has two barrels: each shot takes one from magazineSize 2 and leaves the
        // shells alone. After the reload animation it refills to 2 from the 50 shells, leaving 48,
        // and two shots of 5 bullets make the 10 spawned.
        var (rig, shotgun) = Armed<shootgun>("db1", ("isweakShotgun", true), ("fireRate", 0.2f));
        Fire(0.05f);
        Assert.Equal(1, shotgun.magazineSize);
        Assert.Equal(50, rig.ammo.shootgunsheels);
        Host.Run(0.2f);
        Fire(0.05f);
        Assert.Equal(0, shotgun.magazineSize);
        Host.Run(0.3f);
        Assert.Equal("doubleBarrel2Reload", shotgun.gun.GetComponent<Animator>().currentState);
        Host.Run(1.2f);
        Assert.Equal(2, shotgun.magazineSize);
        Assert.Equal(48, rig.ammo.shootgunsheels);
        Assert.Equal(10, Spawned.all.Count);
    }

    [Fact]
    public void J18_DoubleAndPlainShotguns_pay_per_shot_and_need_their_shells()
    {
        // At 2 shells per shot, 3 shells go to 1, too few for another shot, so the gun falls back
        // to slot 0.
        var (rig, shotgun) = Armed<shootgun>("db2", ("isShotgun", true), ("ammoussage", 2));
        rig.ammo.shootgunsheels = 3;
        Fire(0.05f);
        Assert.Equal(1, rig.ammo.shootgunsheels);
        Assert.True(InSlot0(rig));

        // As a plain shotgun paying 1 per shot, it spends the last shell and falls back again.
        shotgun.isShotgun = false;
        shotgun.ammoussage = 1;
        rig.switcher.SwitchToSlot(1);
        Host.Step();
        Fire(0.05f);
        Assert.Equal(0, rig.ammo.shootgunsheels);
        Assert.True(InSlot0(rig));
    }

    [Fact]
    public void J19_GrenadeLauncher_spends_grenades_and_turns_zoom_off_while_held()
    {
        WeaponAim aim = null;
        // The callback gives the camera a WeaponAim with zoom enabled and adds a second launcher,
        // mortar2, in slot 2.
        var (rig, launcher) = Armed<louncher>("mortar", r =>
        {
            var sword = Level.Make("sword", Vector3.zero);
            sword.SetActive(false);
            aim = Level.Add<WeaponAim>(r.camera, ("co", r.look), ("zoom1", r.camera.AddComponent<cameraZoom1>()),
                ("sword", sword.AddComponent<Sword>()), ("canzoom", true));
            Level.Weapon<louncher>(r, "mortar2");
        }, ("bulletsPerShot", 1));
        // Equipping the launcher turned zoom off; switching to slot 0 below turns it back on.
        Assert.False(aim.canzoom);
        Fire(0.05f);
        Assert.Equal(49, rig.ammo.grenades);
        Assert.Single(Spawned.all);
        rig.switcher.SwitchToSlot(0);
        Assert.True(aim.canzoom);
        rig.ammo.grenades = 0;
        EquipFiring(rig, 2);
        Assert.Equal(0, rig.ammo.grenades);
    }

    [Fact]
    public void J20_EnergyBow_spends_energy_and_locks_below_ten()
    {
        // Each bow shot costs 10 energy: 100 to 90, then 15 to 5. Below 10, canShoot goes false
        // and no third arrow comes, and releasing falls back to slot 0.
        var (rig, bow) = Armed<BowScript>("bow", ("bulletsPerShot", 1), ("fireRate", 0.2f));
        Fire(0.05f);
        Assert.Equal(90f, rig.stats.Energy);
        rig.stats.Energy = 15;
        Host.Run(0.3f);
        Host.SetKey(KeyCode.Mouse0, true);
        Host.Step();
        Assert.Equal(5f, rig.stats.Energy);
        Host.Run(0.3f);
        Assert.False(bow.canShoot);
        Assert.Equal(2, Spawned.all.Count);
        Host.SetKey(KeyCode.Mouse0, false);
        Host.Step();
        Assert.True(InSlot0(rig));
    }

    [Fact]
    public void J21_Sword_damages_the_first_enemy_or_glory_kills_and_spins()
    {
        var hole = Host.Prefab("hole");
        // The callback sets the ammo display for handGun before the sword is equipped; equipping
        // the sword leaves the text empty.
        var (rig, sword) = Armed<Sword>("sword", r => r.stats.SetCurrentAmmo("handGun"), ("maxDistance", 3f), ("damage", 30), ("rate", 0.5f), ("prefab", hole),
            ("Anim", "swing"), ("SpinAnim", "spin"), ("spinTime", 0.5f));
        Assert.Equal("", rig.stats.AmmoText.text);
        var enemy = Level.Enemy2(new Vector3(0, 1, 2));
        // A second enemy stands behind the first, and only the nearer one, within maxDistance 3,
        // is hit: 100 minus 30 leaves 70.
        Level.Enemy2(new Vector3(0, 1, 4));
        Host.Step();
        Fire(0.05f);
        Assert.Equal(70f, enemy.health);
        Assert.NotNull(GameObject.Find("hole(Clone)"));
        Assert.Equal("swing", sword.gun.GetComponent<Animator>().currentState);

        Host.Run(0.6f);
        // R plays the spin animation instead of the swing.
        Press(KeyCode.R);
        Assert.Equal("spin", sword.gun.GetComponent<Animator>().currentState);
        rig.switcher.SwitchToSlot(0);
        rig.switcher.SwitchToSlot(1);
        Host.Run(0.6f);

        // A glory-killable enemy is destroyed by the swing instead, with KillName played on the
        // glory-kill animator and glorykill lasting KillTime 1 s.
        enemy.CanGloryKill = true;
        enemy.KillName = "rip";
        enemy.KillTime = 1f;
        Fire(0.05f);
        Assert.True(rig.stats.glorykill);
        Assert.Equal("rip", rig.stats.GloryKillAnimator.currentState);
        Assert.True(enemy == null);
        Host.Run(1.1f);
        Assert.False(rig.stats.glorykill);

        // With energy 19, the swing leaves the remaining enemy at full health.
        rig.stats.Energy = 19;
        var second = GameObject.FindWithTag("Enemy").GetComponent<enemy2>();
        Fire(0.05f);
        Assert.Equal(100f, second.health);
    }

    [Fact]
    public void J22_ClickEffects_play_the_double_barrel_animation_and_eject_shells()
    {
        // Left click plays the double barrel animation and ejects one shell along z at
        // ejectionForce 4; the shell is gone after lifeTime 1, and later the animator returns to
        // New State.
        var gun = Level.Make("db", Vector3.zero);
        var anim = gun.AddComponent<Animator>();
        Level.Add<recoilDBS>(gun, ("gun", gun));
        var shell = Level.Prefab("shell");
        shell.AddComponent<Spawned>();
        Level.Add<ShellEjection>(gun, ("ejectionPoint", gun.transform), ("shellPrefab", shell), ("ejectionForce", 4f), ("lifeTime", 1f));
        Host.Step();
        Press(KeyCode.Mouse0);
        Assert.Equal("double barrel animation", anim.currentState);
        Assert.Equal(4f, Spawned.all.Single().GetComponent<Rigidbody>().velocity.z, 2);
        Host.Run(1.1f);
        Assert.True(Spawned.all.Single() == null);
        Host.Run(0.8f);
        Assert.Equal("New State", anim.currentState);
    }

    [Fact]
    public void J23_Adrenaline_makes_weapons_fire_one_and_a_half_times_as_often()
    {
        // FastTime 2 bounds the adrenaline: fire rate 0.3 becomes 0.2, divided by 1.5, and is back
        // to 0.3 once Fast clears after 2 s.
        var (rig, rifle) = Armed<assoultRiffle>("assoultRiffle2", ("fireRate", 0.3f));
        rig.stats.FastTime = 2f;
        // Placed half a unit ahead so the rig overlaps it.
        var pickup = Level.Box("adrenaline", new Vector3(0, 1, 0.5f), Vector3.one);
        Level.Add<medkit>(pickup, ("fastShooting", true), ("prefabrykatObiektu", Host.Prefab("effect")));
        Host.Step(0.02f);
        Host.Step(0.02f);
        Assert.True(pickup == null);
        Assert.True(rig.stats.Fast);
        Assert.Equal(0.2f, rifle.fireRate, 3);
        Host.Run(2f);
        Assert.False(rig.stats.Fast);
        Assert.Equal(0.3f, rifle.fireRate, 3);
    }

    [Fact]
    public void J23_Pistol_and_bow_speed_up_again_on_every_adrenaline()
    {
        BowScript bow = null;
        // Under Fast the pistol goes from 0.3 to 0.15 and the bow to 0.2. Both are checked over
        // two rounds, so each adrenaline must start from the base rate and not compound.
        var (rig, gun) = Armed<handGun>("howdahHolder", r => bow = Level.Weapon<BowScript>(r, "bow"), ("magazine", 4), ("fireRate", 0.3f));
        bow.fireRate = 0.3f;
        void TwoAdrenalines(Func<float> rate, float fast)
        {
            for (int round = 0; round < 2; round++)
            {
                rig.stats.Fast = true;
                Host.Step();
                Assert.Equal(fast, rate(), 3);
                rig.stats.Fast = false;
                Host.Step();
                Assert.Equal(0.3f, rate(), 3);
            }
        }
        TwoAdrenalines(() => gun.fireRate, 0.15f);
        rig.switcher.SwitchToSlot(2);
        Host.Step();
        TwoAdrenalines(() => bow.fireRate, 0.2f);
    }
}
