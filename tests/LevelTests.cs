/*
 * Covers level objects the player interacts with: doors, buttons and trigger zones, secrets, sound
 * zones, and enemy and pickup spawners. The constructor zeroes gravity, builds the player one unit
 * up and wires the message and door texts on its PlayerStatsUi. Tests read results from those
 * texts, from component flags, from audio sources' played lists and from Spawned.all. Helpers
 * build doors and zones with audio sources and fill component fields by name, and StandAt moves
 * the player and steps one frame so the next key press sees the new position.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Scene
{
    /// <summary>
    /// Built fresh for every test, since xUnit creates a new instance of the class for each test.
    /// </summary>
    readonly GameObject player;
    readonly PlayerStatsUi stats;

    public LevelTests()
    {
        // With gravity off the player stays exactly where a test puts it.
        Physics.gravity = Vector3.zero;
        player = Enemies.Player(Vector3.up);
        stats = player.GetComponent<PlayerStatsUi>();
        stats.MessageText = Level.Text(null, "message");
        stats.OpenDoorText = Level.Text(null, "door text");
    }

    static Door MakeDoor(Vector3 at, params (string field, object value)[] fields)
    {
        var door = Level.Box("door", at, new Vector3(2, 3, 0.3f));
        door.AddComponent<AudioSource>();
        // Every door gets the open and locked clips. The caller's fields are appended after them,
        // so flags such as NDoor, isBkey or buttonDoor can be added per door.
        return Level.Add<Door>(door, new[] { ("openSound", (object)new AudioClip("open")), ("LockedSound", new AudioClip("locked")) }.Concat(fields).ToArray());
    }

    void StandAt(Door door)
    {
        // Puts the player 1.2 units in front of the door along -z, then steps one frame so the
        // proximity check sees the new position before E is pressed.
        player.transform.position = door.transform.position - Vector3.forward * 1.2f;
        Host.Step();
    }

    [Fact]
    public void J33_Doors_open_on_E_by_key_or_say_why_not_and_come_back()
    {
        var plain = MakeDoor(new Vector3(0, 1.5f, 2), ("NDoor", true));
        var blue = MakeDoor(new Vector3(20, 1.5f, 2), ("isBkey", true));
        var remote = MakeDoor(new Vector3(40, 1.5f, 2), ("buttonDoor", true));
        var sinking = MakeDoor(new Vector3(60, 1.5f, 2), ("NDoor", true), ("downdoor", true));
        Host.Step();
        StandAt(plain);
        Press(KeyCode.E);
        Assert.True(plain.czyDrzwiPodnoszaSie);
        // The door starts at y 1.5 and is expected to rise by about its 3-unit height within 2 s,
        // ending between 4.4 and 4.5.
        Host.Run(2f);
        Assert.InRange(plain.transform.position.y, 4.4f, 4.5f);
        Assert.Equal("open", plain.GetComponent<AudioSource>().played.Single().name);
        // The raising flag is cleared by hand before PowrocDoPozycjiPoczatkowej, and the door is
        // expected back near 1.5 after 2 s.
        plain.czyDrzwiPodnoszaSie = false;
        plain.PowrocDoPozycjiPoczatkowej();
        Host.Run(2f);
        Assert.InRange(plain.transform.position.y, 1.4f, 1.5f);

        StandAt(blue);
        // Without the blue key the door stays shut, plays only the locked clip and names the
        // missing key. Once HaveBKey is set, the same press opens it.
        Press(KeyCode.E);
        Assert.False(blue.czyDrzwiPodnoszaSie);
        Assert.Equal("locked", blue.GetComponent<AudioSource>().played.Single().name);
        Assert.Equal("I Need The Blue Key", stats.MessageText.text);
        stats.HaveBKey = true;
        Press(KeyCode.E);
        Assert.True(blue.czyDrzwiPodnoszaSie);

        StandAt(remote);
        // A door flagged buttonDoor refuses E and says it opens elsewhere.
        Press(KeyCode.E);
        Assert.False(remote.czyDrzwiPodnoszaSie);
        Assert.Equal("This door opens elsewhere", stats.MessageText.text);

        StandAt(sinking);
        Press(KeyCode.E);
        // downdoor moves the door down by the same amount instead, from 1.5 to about -1.5.
        Host.Run(2f);
        Assert.InRange(sinking.transform.position.y, -1.5f, -1.4f);

        // Twelve units from the door, E must not open it.
        player.transform.position = new Vector3(0, 1, -10);
        Host.Step();
        Press(KeyCode.E);
        Assert.False(plain.czyDrzwiPodnoszaSie);
    }

    Button Zone(Vector3 at, params (string field, object value)[] fields)
    {
        // A 2-unit untagged trigger cube with an audio source, used both as a pressable button and
        // as an enter zone.
        var zone = Level.Box("zone", at, new Vector3(2, 2, 2), "Untagged", true);
        zone.AddComponent<AudioSource>();
        return Level.Add<Button>(zone, fields);
    }

    [Fact]
    public void J34_ButtonsAndZones_open_close_and_end_the_level()
    {
        var door = MakeDoor(new Vector3(0, 1.5f, 30), ("buttonDoor", true));
        var button = Zone(new Vector3(0, 1, -30), ("DoorToOPen", door), ("clip", new AudioClip("click")));
        var opener = Zone(new Vector3(10, 1, 0), ("DoorToOPen", door), ("Trigger", true));
        var closer = Zone(new Vector3(20, 1, 0), ("DoorToOPen", door), ("nTrigger", true));
        var end = Zone(new Vector3(30, 1, 0), ("Trigger", true), ("EndLevel", true));
        stats.EndPanel = Level.Make("end panel", Vector3.zero);
        stats.EndPanel.SetActive(false);
        Host.Step();

        // A direct OpenDoor call opens the linked door, plays the button clip, shows the door
        // message and sets ButtonPressed. The message and the flag are expected to be cleared
        // after 2.1 s.
        button.OpenDoor();
        Assert.True(door.czyDrzwiPodnoszaSie);
        Assert.Equal("click", button.GetComponent<AudioSource>().played.Single().name);
        Assert.Equal("A door has opened", stats.OpenDoorText.text);
        Assert.True(stats.ButtonPressed);
        Host.Run(2.1f);
        Assert.Equal("", stats.OpenDoorText.text);
        Assert.False(stats.ButtonPressed);
        // A second call on the same button is expected to leave the door not raising.
        button.OpenDoor();
        Assert.False(door.czyDrzwiPodnoszaSie);
        Host.Run(2.1f);

        // The Trigger zone opens the door on entry without showing the door message.
        player.transform.position = opener.transform.position;
        Host.Run(0.5f, 0.02f);
        Assert.True(door.czyDrzwiPodnoszaSie);
        Assert.Equal("", stats.OpenDoorText.text);
        float raised = door.transform.position.y;
        Assert.True(raised > 1.5f);

        // The nTrigger zone stops the raise, disables the Door component and leaves the door lower
        // than its raised height.
        player.transform.position = closer.transform.position;
        Host.Run(1f, 0.02f);
        Assert.False(door.czyDrzwiPodnoszaSie);
        Assert.False(door.enabled);
        Assert.True(door.transform.position.y < raised);

        // A zone with EndLevel marks the level ended and shows the end panel.
        player.transform.position = end.transform.position;
        Host.Run(0.1f, 0.02f);
        Assert.True(stats.Ended);
        Assert.True(stats.EndPanel.activeSelf);
    }

    [Fact]
    public void J35_Secrets_count_themselves_and_report_a_find_once()
    {
        var effect = Host.Prefab("sparkle");
        var secret = Level.Box("secret", new Vector3(0, 1, 10), Vector3.one, "Untagged", true);
        Level.Add<Secrets>(secret, ("prefabrykatObiektu", effect));
        Level.Add<Secrets>(Level.Box("secret 2", new Vector3(0, 1, 20), Vector3.one, "Untagged", true), ("prefabrykatObiektu", effect));
        Host.Step();
        // Both secrets are counted into MaxSecrets after the first frame.
        Assert.Equal(2, stats.MaxSecrets);
        // Entering the first secret destroys its object, shows the find message and spawns one
        // effect clone. 4.1 s later the clone and the message are both gone.
        player.transform.position = new Vector3(0, 1, 10);
        Host.Step(0.02f);
        Assert.True(secret == null);
        Assert.Equal("You Found A Secret", stats.OpenDoorText.text);
        Assert.NotNull(GameObject.Find("sparkle(Clone)"));
        Host.Run(4.1f);
        Assert.Null(GameObject.Find("sparkle(Clone)"));
        Assert.Equal("", stats.OpenDoorText.text);
    }

    [Fact]
    public void J36_SoundZones_play_once_or_fade_ambience_in_and_out()
    {
        var once = Level.Box("scream", new Vector3(0, 1, 10), Vector3.one * 2, "Untagged", true);
        var onceSource = once.AddComponent<AudioSource>();
        Level.Add<SoundAreas>(once, ("audioClip", new AudioClip("scream")));
        var wind = Level.Box("wind", new Vector3(20, 1, 0), Vector3.one * 2, "Untagged", true);
        var windSource = wind.AddComponent<AudioSource>();
        windSource.volume = 0.8f;
        Level.Add<SoundAreas>(wind, ("audioClip", new AudioClip("wind")), ("IsAmbience", true));
        Host.Step();
        // The ambience source starts silent even though its volume was set to 0.8 first. That 0.8
        // is the level it later fades up to.
        Assert.Equal(0f, windSource.volume);

        // Two entries into the one-shot zone, with an exit between them, must play its clip only
        // once.
        for (int i = 0; i < 2; i++)
        {
            player.transform.position = once.transform.position;
            Host.Run(0.1f, 0.02f);
            player.transform.position = Vector3.up;
            Host.Run(0.1f, 0.02f);
        }
        Assert.Single(onceSource.played);

        // Standing in the wind zone for 3 s brings the volume to 0.7–0.8. After leaving, it is
        // between 0.1 and 0.4 at 1 s, and the source has stopped 5 s later.
        player.transform.position = wind.transform.position;
        Host.Run(3f);
        Assert.True(windSource.isPlaying);
        Assert.InRange(windSource.volume, 0.7f, 0.8f);
        player.transform.position = Vector3.up;
        Host.Run(1f);
        Assert.InRange(windSource.volume, 0.1f, 0.4f);
        Host.Run(5f);
        Assert.False(windSource.isPlaying);
    }

    static EnemyS Spawner(Vector3 at, params GameObject[] prefabs)
    {
        var s = Level.Make("spawner", at);
        // The spawner's own transform is its spawn point, so enemies appear at its position.
        return Level.Add<EnemyS>(s, ("enemyPrefabs", prefabs), ("spawnPoint", s.transform));
    }

    static GameObject Template(string name)
    {
        var p = Host.Prefab(name);
        // Spawned is attached to the template so each clone is recorded in Spawned.all.
        p.AddComponent<Spawned>();
        return p;
    }

    [Fact]
    public void J37_Spawners_spawn_by_name_per_room_per_interval_and_at_random()
    {
        GameObject zombie = Template("zombie"), slime = Template("slime");
        var first = Spawner(new Vector3(5, 0, 5), slime, zombie);
        // Only the zombie flag is set, and the zombie spawns although slime comes first in the
        // prefab array, so the choice goes by name, not by order.
        first.zombie = true;
        first.SpawnRandomEnemy();
        Assert.Equal("zombie(Clone)", Spawned.all.Single().name);
        Assert.Equal(new Vector3(5, 0, 5), Spawned.all[0].transform.position);

        var second = Spawner(new Vector3(-5, 0, 5), slime, zombie);
        second.slime = second.zombie = true;
        var room = Level.Box("room", new Vector3(0, 1, 20), Vector3.one * 4, "Untagged", true);
        var sky = new Material("night");
        Level.Add<NormalSpawner>(room, ("enemySpawners", new[] { first, second }), ("newSkyboxMaterial", sky));
        // Entering the room spawns from both spawners. The second has two flags set and the first
        // has one, so three clones join the zombie already in Spawned.all, giving 4.
        Host.Step();
        player.transform.position = room.transform.position;
        Host.Step(0.02f);
        Assert.Equal(4, Spawned.all.Count);
        Assert.Equal(2, stats.maxEnemies);
        // The room also swaps the skybox to its material, sets _Rotation to half of Time.time, and
        // destroys the room object.
        Assert.Same(sky, RenderSettings.skybox);
        Assert.Equal(Time.time * 0.5f, sky.GetFloat("_Rotation"), 3);
        Assert.True(room == null);

        Spawned.all.Clear();
        var waves = Level.Make("arena", new Vector3(100, 0, 0));
        // A one-second interval over 2.1 s is expected to yield three spawns from the single
        // spawner.
        Level.Add<allSpawner>(waves, ("enemySpawners", new[] { first }), ("spawnInterval", 1f));
        Host.Run(2.1f);
        Assert.Equal(3, Spawned.all.Count);
        // Destroyed and stepped so it adds nothing to the later count.
        Object.Destroy(waves);
        Host.Step();

        Spawned.all.Clear();
        var pickups = Level.Make("pickups", new Vector3(0, 0, -5));
        var spawner = Level.Add<powerupsS>(pickups, ("pickupPrefabs", new[] { Template("medkit"), Template("ammo") }), ("spawnPoint", pickups.transform));
        // Ten random picks from two pickup prefabs are expected to include both kinds.
        for (int i = 0; i < 10; i++) spawner.SpawnRandomPickup();
        Assert.Equal(10, Spawned.all.Count);
        Assert.Contains(Spawned.all, s => s.name == "medkit(Clone)");
        Assert.Contains(Spawned.all, s => s.name == "ammo(Clone)");
    }
}
