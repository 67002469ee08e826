/*
 * Builds a level in code in place of a scene: objects are made with an optional parent and tag,
 * and components are added with their inspector fields filled in by name through reflection. The
 * player builder wires a rig of physics, HUD, camera chain and movement scripts together and
 * returns the pieces in a Rig. The weapon and switcher builders take that Rig. Weapons must be
 * built before the switcher, because it collects only the slots present when it is made. Templates
 * for bullets, pickups and effects are kept out of the scene through Host, and the enemy builder
 * gives a shooter whose bullets can hurt the player.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The player rig and what it needs, built in code as a level's scene would hold them. Fields that
/// the inspector would set are set here by name.
/// </summary>
public class Rig
{
    /// <summary>
    /// pauseMenu is the empty HUD object handed to the pauseMenu component, and that component is
    /// kept in pause; camera is the Main Camera object at the end of the camera chain.
    /// </summary>
    public GameObject player, camera, pauseMenu;
    public Rigidbody body;
    public playermovement movement;
    public PlayerStatsUi stats;
    public Ammo ammo;
    public pauseMenu pause;
    public cameramovement look;
    public grappling grapple;
    public new_sliding slide;
    public dashing dash;
    public PickUpDrop drop;
    public AudioSource audio;
    /// <summary>
    /// Parent of the weapon slots; its child order is the slot order that Arm hands to the
    /// switcher.
    /// </summary>
    public Transform guns;
    public Image crosshair;
    /// <summary>
    /// Null until Arm is called.
    /// </summary>
    public gunshwith switcher;
}

public static class Level
{
    /// <summary>
    /// These are layer indices, not masks: the grapple's mask is built as 1 &lt;&lt; GrappleLayer,
    /// which is 128.
    /// </summary>
    public const int WallLayer = 6, GrappleLayer = 7, PlayerLayer = 8;

    /// <summary>
    /// With no parent the position is a world position; with a parent it is set after parenting, so
    /// it becomes an offset from that parent.
    /// </summary>
    public static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.parent = parent;
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>Adds a component and sets its fields by name, as the inspector would.</summary>
    public static T Add<T>(GameObject g, params (string field, object value)[] fields) where T : Component
    {
        var c = g.AddComponent<T>();
        // Each pair goes through Set, so an unknown field name throws and stops the build.
        foreach (var (field, value) in fields) Set(c, field, value);
        return c;
    }

    public static void Set(object target, string field, object value)
    {
        // Walks from the runtime type up through its base types, because GetField does not return
        // private fields declared on a base class; the first type that declares the name wins.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f == null) continue;
            // Reflection won't convert an int to a LayerMask, so an int bound for a LayerMask
            // field is cast first: passing 128 sets a mask holding layer 7 only. Every other value
            // must already match the field's type.
            f.SetValue(target, value is int i && f.FieldType == typeof(LayerMask) ? (LayerMask)i : value);
            return;
        }
        // Reached only when no type in the chain declares the field, so a misspelt name fails here
        // instead of being ignored.
        throw new ArgumentException(target.GetType().Name + " has no field " + field);
    }

    public static GameObject Box(string name, Vector3 position, Vector3 size, string tag = "Untagged", bool trigger = false)
    {
        // Only a collider and no Rigidbody; with trigger set it becomes an overlap volume instead
        // of a solid.
        var g = Make(name, position, null, tag);
        Add<BoxCollider>(g, ("size", size), ("isTrigger", trigger));
        return g;
    }

    /// <summary>A floor whose top is at the given height.</summary>
    public static GameObject Ground(float top = 0, float size = 100) => Box("ground", new Vector3(0, top - 2, 0), new Vector3(size, 4, size), "Ground");

    /// <summary>A template with a body and a small collider, for bullets, pickups and effects.</summary>
    public static GameObject Prefab(string name, string tag = "Untagged", bool gravity = false)
    {
        // Host.Prefab keeps the template out of the scene, so it gets no callbacks until it is
        // copied; gravity is off unless asked for.
        var p = Host.Prefab(name);
        p.tag = tag;
        Add<Rigidbody>(p, ("useGravity", gravity));
        Add<BoxCollider>(p, ("size", new Vector3(0.2f, 0.2f, 0.2f)));
        return p;
    }

    public static GameObject BulletPrefab(float damage = 25f, bool canDamagePlayer = false)
    {
        // One effect template fills all three impact fields; by default a bullet deals 25 and
        // can't hurt the player.
        var p = Prefab("bullet", "bullet");
        var effect = Host.Prefab("effect");
        Add<bullet>(p, ("damage", damage), ("CanDamagePlayer", canDamagePlayer), ("impactEffect", effect), ("impactEnemy", effect), ("impactSoundEnemy", effect));
        return p;
    }

    public static TextMeshProUGUI Text(Transform parent, string name) => Make(name, Vector3.zero, parent).AddComponent<TextMeshProUGUI>();

    /// <summary>The player tagged and named player, standing with its feet at the given point.</summary>
    public static Rig Player(Vector3 feet)
    {
        var r = new Rig();
        // Raised one unit so the player's origin sits above the feet; the ground check below is
        // placed back at local -1, which is at the feet.
        r.player = Make("player", feet + Vector3.up, null, "player");
        r.player.layer = PlayerLayer;
        r.body = r.player.AddComponent<Rigidbody>();
        r.player.AddComponent<CapsuleCollider>();
        r.audio = r.player.AddComponent<AudioSource>();

        // The HUD canvas is a separate root, not a child of the player, and the texts and
        // crosshair hang under it.
        var hud = Make("HUD", Vector3.zero);
        hud.AddComponent<Canvas>();
        r.crosshair = Make("Crosshair", Vector3.zero, hud.transform).AddComponent<Image>();
        r.stats = Add<PlayerStatsUi>(r.player, ("HealthText", Text(hud.transform, "health")), ("ArmourText", Text(hud.transform, "armour")),
            ("EnergyText", Text(hud.transform, "energy")), ("AmmoText", Text(hud.transform, "ammo")),
            ("MessageText", Text(hud.transform, "message")), ("OpenDoorText", Text(hud.transform, "door text")),
            ("GloryKillAnimator", Make("glory kill", Vector3.zero, hud.transform).AddComponent<Animator>()));
        r.ammo = r.player.AddComponent<Ammo>();
        r.pauseMenu = Make("pause menu", Vector3.zero, hud.transform);
        // The pause component lives on the player and is given the empty pause-menu object under
        // the HUD.
        r.pause = Add<pauseMenu>(r.player, ("pauseMenuPrefab", r.pauseMenu));

        var check = Make("ground check", new Vector3(0, -1, 0), r.player.transform);
        // A thin trigger at the feet, for CheckIfGrounded.
        Add<BoxCollider>(check, ("size", new Vector3(0.5f, 0.2f, 0.5f)), ("isTrigger", true));
        check.AddComponent<CheckIfGrounded>();

        // The camera sits at the end of a chain: sliding animation, recoiloncamera, cam holder,
        // Main Camera. The holder lifts it 0.6 above the player's origin, which is 1.6 above the
        // feet. The components on each link are handed to the slide and movement scripts below.
        var slidingAnimation = Make("sliding animation", Vector3.zero, r.player.transform);
        var tilt = slidingAnimation.AddComponent<kołysanie>();
        var recoil = Make("recoiloncamera", Vector3.zero, slidingAnimation.transform);
        var tilt2 = recoil.AddComponent<kołysanie>();
        var hop = recoil.AddComponent<jumpAnim>();
        var holder = Make("cam holder", new Vector3(0, 0.6f, 0), recoil.transform);
        r.camera = Make("Main Camera", Vector3.zero, holder.transform);
        r.camera.AddComponent<Camera>().fieldOfView = 80;
        r.camera.AddComponent<Animator>();
        // Field values are read when Add runs. So look must exist before grapple, dash and slide
        // take it as a value, and dash and hop must exist before movement.
        r.look = Add<cameramovement>(r.camera, ("player", r.player.transform), ("Camera", r.camera.transform));
        r.drop = Add<PickUpDrop>(r.camera, ("HoldArea", Make("hold area", new Vector3(0, 0, 2), r.camera.transform).transform));
        var grappleGun = Make("grapple gun", new Vector3(0.3f, -0.3f, 0.5f), r.camera.transform);
        grappleGun.AddComponent<Animator>();
        r.grapple = Add<grappling>(r.camera, ("cam", r.camera.transform), ("cum", r.look), ("gunTip", grappleGun.transform),
            ("gun", grappleGun), ("rb", r.body), ("audiosource", r.audio), ("whatIsGrappable", (LayerMask)(1 << GrappleLayer)),
            ("maxGrappleDistanse", 50f), ("grappleDelayTime", 0.25f), ("overShootYAxis", 2f), ("grappleCd", 1f),
            ("GrapplingAnim", "grapple"), ("Grapplingclip", new AudioClip("grapple")));
        // Weapon slots go under guns, which sits under a gunsHolder child of the camera.
        r.guns = Make("guns", Vector3.zero, Make("gunsHolder", Vector3.zero, r.camera.transform).transform).transform;

        r.dash = Add<dashing>(r.player, ("co", r.look), ("maxDashes", 3f));
        // slidingCam and originalCam are marker objects 0.4 below and 0.6 above the player's
        // origin; cam is the holder that carries the camera.
        r.slide = Add<new_sliding>(r.player, ("orientation", r.player.transform), ("cum", r.look), ("ko", tilt), ("ko2", tilt2),
            ("player", r.player.transform), ("cam", holder.transform), ("slidingCam", Make("sliding cam", new Vector3(0, -0.4f, 0), r.player.transform).transform),
            ("originalCam", Make("original cam", new Vector3(0, 0.6f, 0), r.player.transform).transform),
            ("reduceheight", 0.5f), ("maxSlideTime", 0.75f), ("slideForce", 200f), ("maxDistance", 1.5f));
        r.movement = Add<playermovement>(r.player, ("cam", tilt), ("dash", r.dash), ("jump", hop), ("orientation", r.player.transform),
            ("JumpSound", new AudioClip("jump")), ("audioMixer", new AudioMixer("CutOff")), ("timeToReachSpeed", 1f));
        return r;
    }

    /// <summary>
    /// A weapon slot at the child path that medkit's AddWeapon names, holding a weapon of type T
    /// with its gun model, tips and crosshair; the first slot is owned from the start.
    /// </summary>
    public static T Weapon<T>(Rig r, string name, GameObject bulletPrefab = null) where T : MonoBehaviour
    {
        var slot = Make(name, Vector3.zero, r.guns);
        slot.SetActive(false);
        // The slot has just been added, so childCount is 1 only for the first slot built on this
        // rig. That slot gets m_InitialActiveState true and every later one gets false.
        Add<HasWeapon>(slot, ("m_InitialActiveState", r.guns.childCount == 1));
        var model = Make(name + " model", Vector3.zero, slot.transform);
        model.AddComponent<Animator>();
        var tip = Make("tip", new Vector3(0, 0, 1), slot.transform).transform;
        var weapon = slot.AddComponent<T>();
        // One list serves every weapon type: a field is set only when T has a public field of that
        // name, so a name the weapon lacks is skipped instead of making Set throw. The values are
        // built up front, so every slot gets an AudioSource, and without a bulletPrefab argument
        // its own fresh bullet template, whether or not T uses them.
        foreach (var (field, value) in new (string, object)[] { ("bulletGunTip", tip), ("muzzleFlashGunTips", new[] { tip }),
            ("bulletPrefab", bulletPrefab ?? BulletPrefab()), ("gun", model), ("cam", r.camera), ("stats", r.stats),
            ("audioSource", slot.AddComponent<AudioSource>()), ("image", r.crosshair), ("Grappling", r.grapple) })
            if (typeof(T).GetField(field) != null) Set(weapon, field, value);
        return weapon;
    }

    /// <summary>The weapon switcher over the slots made so far.</summary>
    public static gunshwith Arm(Rig r)
    {
        // Copies the slots in their current child order; slots added later are not in the
        // switcher's array.
        var slots = new GameObject[r.guns.childCount];
        for (int i = 0; i < slots.Length; i++) slots[i] = r.guns.GetChild(i).gameObject;
        // The switcher is also stored on the rig.
        return r.switcher = Add<gunshwith>(r.player, ("slots", slots));
    }

    /// <summary>A roaming shooter standing at the given point, aiming with a bullet that hurts the player.</summary>
    public static enemy2 Enemy2(Vector3 position, float health = 100)
    {
        // Tagged Enemy, with a 1 by 2 by 1 collider, an audio source and a NavMeshAgent on the
        // root; the animated body is a child, passed in as enemy1.
        var e = Make("enemy", position, null, "Enemy");
        Add<BoxCollider>(e, ("size", new Vector3(1, 2, 1)));
        e.AddComponent<AudioSource>();
        e.AddComponent<UnityEngine.AI.NavMeshAgent>();
        var body = Make("body", Vector3.zero, e.transform);
        body.AddComponent<Animator>();
        var tip = Make("gun tip", new Vector3(0, 0.5f, 1), e.transform).transform;
        var effect = Host.Prefab("gib");
        // Its bullets deal 10 and can hurt the player. The ground mask 1 holds layer 0 only, and
        // one gib template fills both the sound and the effect fields.
        return Add<enemy2>(e, ("health", health), ("enemy1", body), ("gunTip", tip), ("muzzleFlashGunTips", tip),
            ("bulletPrefab", BulletPrefab(10, true)), ("audio1", e.GetComponent<AudioSource>()), ("ground", (LayerMask)1),
            ("walkpointrange", 3f), ("goresound", effect), ("gibEffectPrefab", effect),
            ("EnergyPrefab", Prefab("energy")), ("HealthPrefab", Prefab("health")), ("triggerGib", 50f));
    }
}
