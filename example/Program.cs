/*
 * Plays a short scripted run. It builds ground, a player with a single pistol slot, an ammo pickup
 * ahead, a door opened by a button, and an enemy off to the side. It then drives axes and keys
 * through Host frames and logs ammo, door height, facing and health after each stage.
 */
using UnityEngine;

/// <summary>
/// Does the engine's part for a small level: builds the scene in code, then steps frames with
/// scripted input and prints what happened.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Level.Ground();
        var rig = Level.Player(Vector3.zero);
        rig.ammo.pistolammo = 150;
        var gun = Level.Weapon<handGun>(rig, "howdahHolder");
        Level.Set(gun, "bulletSpeed", 40f);
        Level.Set(gun, "spreadAngle", 0f);
        Level.Set(gun, "bulletsPerShot", 1);
        Level.Set(gun, "fireRate", 0.3f);
        // Arm comes after Weapon so that the pistol slot is in the switcher.
        Level.Arm(rig);

        var pickup = Level.Box("pistol ammo", new Vector3(0, 1, 2), Vector3.one);
        Level.Add<AddGunAmmo>(pickup, ("a", rig.ammo));
        var door = Level.Box("door", new Vector3(4, 1.5f, 7), new Vector3(2, 3, 0.3f));
        door.AddComponent<AudioSource>();
        Level.Add<Door>(door, ("buttonDoor", true), ("openSound", new AudioClip("door")));
        var button = Level.Box("button", new Vector3(0, 1.6f, 7), new Vector3(0.3f, 0.3f, 0.3f), "Button");
        button.AddComponent<AudioSource>();
        Level.Add<Button>(button, ("DoorToOPen", door.GetComponent<Door>()), ("clip", new AudioClip("click")));
        var enemy = Level.Enemy2(new Vector3(12, 1, 5));

        // The first frame runs Awake and Start before anything is read.
        Host.Step();
        Debug.Log("Start: pistol ammo " + rig.ammo.pistolammo + ", door at " + door.transform.position.y.ToString("0.00"));

        // Forward for 2.5 seconds, then half a second with no input before the position is read.
        Host.SetAxis("Vertical", 1);
        Host.Run(2.5f);
        Host.SetAxis("Vertical", 0);
        Host.Run(0.5f);
        Debug.Log("Walked to " + rig.player.transform.position + ": pistol ammo " + rig.ammo.pistolammo + ", pickup gone: " + (pickup == null));

        // E is held for a single frame, so it counts as pressed down exactly once.
        Host.SetKey(KeyCode.E, true);
        Host.Step();
        Host.SetKey(KeyCode.E, false);
        Host.Run(1f);
        Debug.Log("Pressed E at the button: HUD says \"" + rig.stats.OpenDoorText.text + "\", door at " + door.transform.position.y.ToString("0.00"));

        // Keeps stepping with a Mouse X input until the player's yaw reaches 85 degrees, toward
        // the enemy at x 12.
        while (rig.player.transform.eulerAngles.y < 85)
        {
            Host.SetAxis("Mouse X", 0.5f);
            Host.Step();
        }
        Host.SetAxis("Mouse X", 0);
        Host.Run(0.5f);
        Debug.Log("Turned to the enemy: facing " + rig.player.transform.eulerAngles.y.ToString("0") + " degrees, enemy health " + enemy.health);

        Host.SetKey(KeyCode.Mouse0, true);
        Host.Run(1f);
        Host.SetKey(KeyCode.Mouse0, false);
        Host.Run(1f);
        Debug.Log("Fired: pistol ammo " + rig.ammo.pistolammo + ", enemy health " + enemy.health + ", player health " + rig.stats.health);
    }
}
