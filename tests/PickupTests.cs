/*
 * Drives pickups in a simulated scene and checks what they do to the player's stocks and stats by
 * reading fields after stepping time. Drop lets a small rigidbody box fall under gravity onto a
 * player created at Vector3.up. Pickup places a weightless medkit box wherever it is asked and
 * sets its flags by field name. Each test starts from the scene the Scene base constructor resets,
 * so gravity and stock changes don't carry over. A pickup counts as taken when its GameObject
 * compares equal to null after the run, which is how a destroyed object reads.
 */
using UnityEngine;
using Xunit;

public class PickupTests : Scene
{
    // A pickup box falling onto the player from just above its head.
    static GameObject Drop<T>(params (string field, object value)[] fields) where T : Component
    {
        // Starts at y 2.8, so with the player at y 1 the box lands on it within the run below; the
        // pickup type's name becomes the object's name.
        var pickup = Level.Box(typeof(T).Name, new Vector3(0, 2.8f, 0), new Vector3(0.5f, 0.5f, 0.5f));
        pickup.AddComponent<Rigidbody>();
        // Fields are set by name, so a tuple such as ("a", a) hands the pickup the player's Ammo
        // component.
        Level.Add<T>(pickup, fields);
        // Runs 0.5 s in 0.02 s physics steps so the contact resolves, then returns the box so the
        // caller can see whether it was consumed.
        Host.Run(0.5f, 0.02f);
        return pickup;
    }

    [Fact]
    public void J28_AmmoPickups_falling_onto_the_player_add_to_the_stock_unless_full()
    {
        var player = Enemies.Player(Vector3.up);
        var a = player.GetComponent<Ammo>();
        // Each stock starts below its cap so each pickup's increment shows: grenades 40 to 50,
        // pistol 150 to 185, hunting 10 to 15, shells 20 to 35, rifle 100 to 150.
        a.grenades = 40; a.pistolammo = 150; a.huntingriffleammo = 10; a.shootgunsheels = 20; a.riffleammo = 100;
        Assert.True(Drop<Addgrenades>(("a", a)) == null);
        Assert.Equal(50, a.grenades);
        Assert.True(Drop<AddGunAmmo>(("a", a)) == null);
        Assert.Equal(185, a.pistolammo);
        Assert.True(Drop<HuntingRiffleAmmoAdd>(("a", a)) == null);
        Assert.Equal(15, a.huntingriffleammo);
        Assert.True(Drop<shotgunSheels>(("a", a)) == null);
        Assert.Equal(35, a.shootgunsheels);
        // This pickup gets an assoult flag rather than the Ammo reference, yet the rifle stock
        // still rises by 50.
        Assert.True(Drop<AddAssoultAmmo>(("assoult", true)) == null);
        Assert.Equal(150, a.riffleammo);

        // Rockets are never set above but read 25 after the drop, and the box survives: at that
        // stock a rocket pickup is left in place.
        var full = Drop<AddRockets>(("a", a));
        Assert.True(full != null);
        Assert.Equal(25, a.rockets);
        // The untaken box is removed so it can't be collected later, once rockets have dropped to
        // 20.
        Object.Destroy(full);
        a.rockets = 20;
        // From 20 the pickup is taken, and the stock ends at 25.
        Assert.True(Drop<AddRockets>(("a", a)) == null);
        Assert.Equal(25, a.rockets);

        // MaxAmmo sets each listed stock to the values the assertion expects: 50 grenades, 25
        // rockets, 50 shells, 200 rifle and 200 pistol rounds, and 20 hunting rounds.
        Assert.True(Drop<MaxAmmo>(("a", a)) == null);
        Assert.Equal((50, 25, 50, 200, 200, 20), (a.grenades, a.rockets, a.shootgunsheels, a.riffleammo, a.pistolammo, a.huntingriffleammo));
    }

    static (GameObject, PlayerStatsUi) StatsPlayer()
    {
        // Zero gravity keeps the player and the weightless pickups at their heights, so only
        // overlap or the pickups' own motion brings them together.
        Physics.gravity = Vector3.zero;
        var player = Enemies.Player(Vector3.up);
        var stats = player.GetComponent<PlayerStatsUi>();
        // Gives the stats a text element for pickup messages so the tests can read them back.
        stats.MessageText = Level.Text(null, "message");
        return (player, stats);
    }

    static GameObject Pickup(Vector3 at, params (string field, object value)[] fields)
    {
        var pickup = Level.Box("pickup", at, Vector3.one);
        var rb = pickup.AddComponent<Rigidbody>();
        // With gravity off the pickup hangs where it was placed, overlapping a player at the same
        // spot.
        rb.useGravity = false;
        // Every pickup made here is a medkit holding an effect prefab and its rigidbody; the
        // effect's copies are named effect(Clone), which the tests look up.
        Level.Add<medkit>(pickup, ("prefabrykatObiektu", Host.Prefab("effect")), ("rb", rb));
        // Flags such as HealthPickUp choose what the medkit grants and are set once the component
        // exists.
        foreach (var (field, value) in fields) Level.Set(pickup.GetComponent<medkit>(), field, value);
        return pickup;
    }

    [Fact]
    public void J29_HealthArmourAndEnergy_pickups_add_show_their_message_and_drift_to_the_player()
    {
        var (player, stats) = StatsPlayer();
        stats.health = 70;
        stats.Energy = 50;
        var health = Pickup(Vector3.up, ("HealthPickUp", true));
        // Two fixed 0.02 s steps are enough for an overlapping pickup to be taken and destroyed.
        Host.Step(0.02f);
        Host.Step(0.02f);
        Assert.True(health == null);
        // Health goes from 70 to 100 with no HealthAmount given.
        Assert.Equal(100f, stats.health);
        Assert.Equal("you got the Health", stats.MessageText.text);
        Assert.NotNull(GameObject.Find("effect(Clone)"));

        // Two pickups in one run: armour from 0 gains 50, energy from 50 gains 25 to reach 75, and
        // the message left afterwards is the energy one.
        Pickup(Vector3.up, ("ArmourPickUp", true), ("HealthAmount", 50f));
        Pickup(Vector3.up, ("EnergyPickUp", true), ("HealthAmount", 25f));
        Host.Run(0.1f, 0.02f);
        Assert.Equal(50f, stats.Armour);
        Assert.Equal(75f, stats.Energy);
        Assert.Equal("you got the Energy", stats.MessageText.text);
        // At 120 armour, a further armour pickup leaves it unchanged.
        stats.Armour = 120;
        Pickup(Vector3.up, ("ArmourPickUp", true));
        Host.Run(0.1f, 0.02f);
        Assert.Equal(120f, stats.Armour);
        // After 3.5 s more, the message text is cleared to an empty string.
        Host.Run(3.5f);
        Assert.Equal("", stats.MessageText.text);

        // Placed 3 units to the side with moveSpeed 2, it drifts toward the player. After 0.3 s
        // its x has fallen from 4 into the range 3 to 3.7 while y holds at 1.5. Within 2 s more it
        // arrives and is taken, and energy 75 plus 25 makes 100.
        var drifting = Pickup(new Vector3(4, 1.5f, 0), ("EnergyPickUp", true), ("HealthAmount", 25f), ("moveSpeed", 2f));
        Host.Run(0.3f, 0.02f);
        Assert.InRange(drifting.transform.position.x, 3f, 3.7f);
        Assert.Equal(1.5f, drifting.transform.position.y, 3);
        Host.Run(2f, 0.02f);
        Assert.True(drifting == null);
        Assert.Equal(100f, stats.Energy);
    }

    [Fact]
    public void J29_Board_breaks_after_two_bullets()
    {
        StatsPlayer();
        var board = Pickup(new Vector3(0, 1, 10), ("deska", true));
        var bullet = Level.BulletPrefab();
        // The board is 10 units ahead. Each bullet starts 2 units short of it at 20 per second and
        // gets 0.2 s to arrive, so the board survives the first hit and is gone after the second.
        for (int i = 0; i < 2; i++)
        {
            Assert.True(board != null);
            Object.Instantiate(bullet, new Vector3(0, 1, 8), Quaternion.identity).GetComponent<Rigidbody>().velocity = Vector3.forward * 20;
            Host.Run(0.2f, 0.02f);
        }
        Assert.True(board == null);
    }

    [Fact]
    public void J30_WeaponAndPowerUpPickups_unlock_switch_add_ammo_and_slow_time()
    {
        Physics.gravity = Vector3.zero;
        var rig = Level.Player(Vector3.zero);
        // Three weapon slots, of which only sword1 in slot 0 is owned at the start.
        foreach (var name in new[] { "sword1", "howdahHolder", "doublehowdahHolder (1)" })
            Level.Add<HasWeapon>(Level.Make(name, Vector3.zero, rig.guns), ("m_InitialActiveState", name == "sword1"));
        Level.Arm(rig);
        Host.Step();
        // Active reads whether a slot is the one shown, while Owned reads
        // HasWeapon.IsWeaponActive; an owned slot need not be the shown one.
        bool Active(int i) => rig.guns.GetChild(i).gameObject.activeSelf;
        bool Owned(int i) => rig.guns.GetChild(i).GetComponent<HasWeapon>().IsWeaponActive;

        // The first Howdah pickup grants the pistol in slot 1 and switches to it. The second
        // grants the one in slot 2. A third, with both owned, adds 4 pistol rounds, so 100 becomes
        // 104.
        Pickup(Vector3.up, ("Howdah", true));
        Host.Run(0.1f, 0.02f);
        Assert.True(Owned(1) && Active(1) && !Owned(2));
        Assert.Equal("you got the Pistol", rig.stats.MessageText.text);
        Pickup(Vector3.up, ("Howdah", true));
        Host.Run(0.1f, 0.02f);
        Assert.True(Owned(2) && Active(2));
        rig.ammo.pistolammo = 100;
        Pickup(Vector3.up, ("Howdah", true));
        Host.Run(0.1f, 0.02f);
        Assert.Equal(104, rig.ammo.pistolammo);

        var key = Pickup(Vector3.up, ("Key", true));
        // Key and slowTime pickups are taken in the same run; slow time sets timeScale to
        // SlowTimeScale and raises both slow flags.
        Pickup(Vector3.up, ("slowTime", true));
        Host.Run(0.1f, 0.02f);
        Assert.True(key == null);
        Assert.True(rig.stats.SlowTime && rig.stats.slowsound);
        Assert.Equal(rig.stats.SlowTimeScale, Time.timeScale);
        // Waits SlowTimeLength divided by SlowTimeScale plus a 0.1 s margin; for example, a length
        // of 2 at scale 0.5 gives 4.1 s. After that, both flags clear and timeScale is back to 1.
        Host.Run(rig.stats.SlowTimeLength / rig.stats.SlowTimeScale + 0.1f);
        Assert.False(rig.stats.SlowTime || rig.stats.slowsound);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void J31_Breakable_loses_drop_and_goes_at_zero()
    {
        // A hit of 1.5 leaves drop at 0.5, so the crate survives; a further 0.5 brings it to zero,
        // and the crate is destroyed by the next step.
        var crate = Level.Make("crate", Vector3.zero).AddComponent<Inventory>();
        crate.Commence(1.5f);
        Host.Step();
        Assert.True(crate != null);
        Assert.Equal(0.5f, crate.drop);
        crate.Commence(0.5f);
        Host.Step();
        Assert.True(crate == null);
    }

    [Fact]
    public void J32_CarryAndPress_picks_up_holds_drops_throws_and_presses_buttons()
    {
        Physics.gravity = Vector3.zero;
        Level.Ground();
        var rig = Level.Player(Vector3.zero);
        // The crate sits 3.5 ahead at eye height, tagged Pickable, which is what E picks up.
        var crate = Level.Box("crate", new Vector3(0, 1.6f, 3.5f), new Vector3(0.5f, 0.5f, 0.5f), "Pickable");
        var body = crate.AddComponent<Rigidbody>();
        Host.Step();
        // Picking it up turns gravity off, raises drag to 10 and freezes rotation; over 2 s the
        // crate settles within 0.3 of a point 2 units ahead.
        Press(KeyCode.E);
        Assert.True(rig.drop.holding);
        Assert.False(body.useGravity);
        Assert.Equal(10f, body.drag);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);
        Host.Run(2f);
        Assert.True(Vector3.Distance(crate.transform.position, new Vector3(0, 1.6f, 2)) < 0.3f);
        // Dropping it restores gravity and a drag of 1.
        Press(KeyCode.E);
        Assert.False(rig.drop.holding);
        Assert.True(body.useGravity);
        Assert.Equal(1f, body.drag);

        body.velocity = Vector3.zero;
        Press(KeyCode.E);
        Assert.True(rig.drop.holding);
        // T throws: the crate leaves the hold with a forward speed above 100.
        Press(KeyCode.T);
        Assert.False(rig.drop.holding);
        Assert.True(body.velocity.z > 100);

        crate.transform.position = new Vector3(0, 1.6f, 3);
        body.velocity = Vector3.zero;
        Press(KeyCode.E);
        Assert.True(rig.drop.holding);
        // Moving the held crate 30 units away makes the hold let go within two steps.
        crate.transform.position = new Vector3(0, 1.6f, 30);
        Host.Step();
        Host.Step();
        Assert.False(rig.drop.holding);
        Object.Destroy(crate);

        var door = Level.Box("door", new Vector3(5, 1.5f, 5), new Vector3(2, 3, 0.3f));
        door.AddComponent<AudioSource>();
        var button = Level.Box("button", new Vector3(0, 1.6f, 3), new Vector3(0.3f, 0.3f, 0.3f), "Button");
        button.AddComponent<AudioSource>();
        // The button's DoorToOPen field gets the door; E on a Button-tagged object starts the door
        // rising and shows the open-door text.
        Level.Add<Button>(button, ("DoorToOPen", door.AddComponent<Door>()));
        Host.Step();
        Press(KeyCode.E);
        Assert.True(door.GetComponent<Door>().czyDrzwiPodnoszaSie);
        Assert.Equal("A door has opened", rig.stats.OpenDoorText.text);
        // Retagged EndButton, the same object sets Ended when E is pressed.
        button.tag = "EndButton";
        Press(KeyCode.E);
        Assert.True(rig.stats.Ended);
    }
}
