/*
 * Drives the camera, weapon and scenery effect scripts through Host and checks what they leave
 * behind. The checks cover tweened rotations and fields of view, mouse sensitivity while aiming,
 * recoil, sway, the weapon's turn, and the recorded state of lights, sounds, particles and
 * textures. Each test builds objects with Level helpers, then alternates key changes with Host.Run
 * or Host.Step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests : Scene
{
    /// <summary>
    /// Turn angle in degrees from 2·acos(|w|), since w is the cosine of half the turn: a 90° turn
    /// has w ≈ 0.7071 and gives 2·45 = 90. Abs treats q and -q as the same turn, and Min(1, …)
    /// keeps rounding above 1 from making Acos return NaN.
    /// </summary>
    static float Angle(Quaternion q) => 2 * Mathf.Rad2Deg * (float)System.Math.Acos(System.Math.Min(1, System.Math.Abs(q.w)));

    [Fact]
    public void J11_TiltsAndZoom_tween_and_zoom_with_right_mouse()
    {
        var holder = Level.Make("holder", Vector3.zero);
        var tilt = holder.AddComponent<kołysanie>();
        tilt.DoTilte(5);
        Host.Run(0.3f);
        Assert.Equal(5f, holder.transform.localEulerAngles.z, 1);
        // The second tilt replaces the first: x reaches 10° and z returns to 0, so DoTilte2 sets
        // the whole rotation, not one axis.
        tilt.DoTilte2(10);
        Host.Run(0.3f);
        Assert.Equal(10f, holder.transform.localEulerAngles.x, 1);
        Assert.Equal(0f, holder.transform.localEulerAngles.z, 1);

        var second = holder.AddComponent<Camera>();
        holder.AddComponent<cameraZoom1>().DoFov(30);
        Host.Run(0.3f);
        Assert.Equal(30f, second.fieldOfView, 1);

        var lens = Level.Make("lens", Vector3.zero).AddComponent<Camera>();
        lens.fieldOfView = 80;
        lens.gameObject.AddComponent<camerazoom>();
        // Right mouse toggles the zoom. From 80 the field of view falls to about 20 within 1.5 s,
        // and a second press brings it back to about 80.
        Press(KeyCode.Mouse1);
        Host.Run(1.5f);
        Assert.InRange(lens.fieldOfView, 20f, 21f);
        Press(KeyCode.Mouse1);
        Host.Run(1.5f);
        Assert.InRange(lens.fieldOfView, 79f, 80f);
    }

    [Fact]
    public void J11_WeaponAim_halves_sensitivity_unless_the_sword_is_out_or_zoom_is_off()
    {
        Physics.gravity = Vector3.zero;
        Level.Ground();
        var rig = Level.Player(Vector3.zero);
        var other = Level.Make("weapon camera", Vector3.zero).AddComponent<Camera>();
        var sword = Level.Make("sword", Vector3.zero);
        sword.SetActive(false);
        var aim = Level.Add<WeaponAim>(rig.camera, ("co", rig.look), ("zoom1", other.gameObject.AddComponent<cameraZoom1>()),
            ("sword", sword.AddComponent<Sword>()), ("canzoom", true));
        Host.Step();
        // Holding right mouse for 0.3 s halves sensitivity from 10 to 5 and zooms both cameras to
        // 25. Releasing restores 10 and 80.
        Host.SetKey(KeyCode.Mouse1, true);
        Host.Run(0.3f);
        Assert.Equal(5f, rig.look.mousesensivity);
        Assert.Equal(25f, rig.camera.GetComponent<Camera>().fieldOfView, 1);
        Assert.Equal(25f, other.fieldOfView, 1);
        Host.SetKey(KeyCode.Mouse1, false);
        Host.Run(0.3f);
        Assert.Equal(10f, rig.look.mousesensivity);
        Assert.Equal(80f, rig.camera.GetComponent<Camera>().fieldOfView, 1);

        // With the sword out, and later with canzoom off, aiming leaves sensitivity at 10.
        sword.GetComponent<Sword>().SwordActive = true;
        Host.SetKey(KeyCode.Mouse1, true);
        Host.Step();
        Assert.Equal(10f, rig.look.mousesensivity);
        Host.SetKey(KeyCode.Mouse1, false);
        Host.Step();
        sword.GetComponent<Sword>().SwordActive = false;
        aim.canzoom = false;
        Press(KeyCode.Mouse1);
        Assert.Equal(10f, rig.look.mousesensivity);
    }

    [Fact]
    public void J11_RecoilSwayAndWallTurn_kick_sway_while_walking_and_turn_from_walls()
    {
        Physics.gravity = Vector3.zero;
        Level.Ground();
        var rig = Level.Player(Vector3.zero);
        var recoilCamera = Level.Make("recoil camera", Vector3.zero).transform;
        Level.Add<WeaponRecoil>(recoilCamera.gameObject, ("playerCamera", recoilCamera));
        var holder = rig.guns.parent;
        var sway = holder.gameObject.AddComponent<weaponmovement>();
        var weapon = Level.Make("weapon", Vector3.zero, rig.camera.transform);
        weapon.transform.localRotation = Quaternion.Euler(0, 60, 0);
        Level.Add<weaponrotate>(weapon, ("playerCamera", rig.camera.transform));
        Level.Box("wall", new Vector3(0, 1.6f, 1.8f), new Vector3(4, 4, 0.2f));

        // A 0.1 s shot kicks the recoil camera, which must settle under a fifth of that kick
        // within 3 s. The weapon, started 60° off, must end within about 6° of world forward, a
        // distance of 0.1 between unit vectors.
        Host.SetKey(KeyCode.Mouse0, true);
        Host.Run(0.1f);
        Host.SetKey(KeyCode.Mouse0, false);
        float kick = Angle(recoilCamera.localRotation);
        Assert.True(kick > 0.1f);
        Host.Run(3f);
        Assert.True(Angle(recoilCamera.localRotation) < kick / 5);
        Assert.True(Vector3.Distance(weapon.transform.forward, Vector3.forward) < 0.1f);

        // Walking 0.5 s moves the sway holder off its rest position; once wallrunning is set, the
        // holder stays exactly where it was.
        Host.SetKey(KeyCode.W, true);
        Host.Run(0.5f);
        Assert.True(holder.localPosition.magnitude > 0.001f);
        rig.movement.wallrunning = true;
        Vector3 held = holder.localPosition;
        Host.Run(0.2f);
        Assert.Equal(held, holder.localPosition);
    }

    [Fact]
    public void J11_LightsParticlesAndTexture_toggle_flicker_emit_and_scroll()
    {
        var torch = Level.Make("torch", Vector3.zero);
        var light = torch.AddComponent<Light>();
        torch.AddComponent<FlashLight>();
        // The flashlight is off after the first frame, and F turns it on.
        Host.Step();
        Assert.False(light.enabled);
        Press(KeyCode.F);
        Assert.True(light.enabled);

        var lamp = Level.Make("lamp", Vector3.zero);
        var lampLight = lamp.AddComponent<Light>();
        var buzz = lamp.AddComponent<AudioSource>();
        var flicker = Level.Add<FlickeringLights>(lamp, ("MinTime", 0.1f), ("MaxTime", 0.2f), ("flickering", true), ("flickerAudioClip", new AudioClip("buzz")));
        // With 0.1–0.2 s between flickers, 1 s leaves room for five to ten; the test asks only for
        // four buzzes.
        Host.Run(1f);
        Assert.True(buzz.played.Count >= 4);
        flicker.flickering = false;
        // Waiting 0.5 s, longer than MaxTime, lets any pending flicker pass before the count and
        // light state are taken; neither may change after that.
        Host.Run(0.5f);
        int count = buzz.played.Count;
        bool state = lampLight.enabled;
        Host.Run(1f);
        Assert.Equal(count, buzz.played.Count);
        Assert.Equal(state, lampLight.enabled);

        var runner = Level.Make("runner", Vector3.zero);
        var body = runner.AddComponent<Rigidbody>();
        body.useGravity = false;
        var particles = runner.AddComponent<ParticleSystem>();
        Level.Add<particleEffect>(runner, ("particles", particles));
        // Speed 20 starts the particles and speed 5 stops them, one frame each.
        body.velocity = Vector3.forward * 20;
        Host.Step();
        Assert.True(particles.isPlaying);
        body.velocity = Vector3.forward * 5;
        Host.Step();
        Assert.False(particles.isPlaying);

        var river = Level.Box("river", new Vector3(50, 0, 0), new Vector3(4, 4, 4), "Untagged", true);
        var renderer = river.AddComponent<MeshRenderer>();
        AudioSource a = river.AddComponent<AudioSource>(), b = Level.Make("river 2", Vector3.zero).AddComponent<AudioSource>();
        Level.Add<flowingTexture>(river, ("scrollX", 0.5f), ("source", a), ("source2", b),
            ("clip", new AudioClip("in")), ("clip2", new AudioClip("flow")), ("clip3", new AudioClip("out")));
        Host.Step();
        // The texture scrolls at scrollX per second, so its x offset equals Time.time × 0.5.
        Assert.Equal(Time.time * 0.5f, renderer.material.mainTextureOffset.x, 3);
        var swimmer = Level.Box("player", new Vector3(50, 0, 0), Vector3.one, "player");
        swimmer.AddComponent<Rigidbody>().useGravity = false;
        // A player-tagged body in the river plays "in" once on the first source and starts the
        // second. Moved out to x = 80, the first stops and the second's last clip is "out".
        Host.Step(0.02f);
        Assert.Equal("in", a.played.Single().name);
        Assert.True(b.isPlaying);
        swimmer.transform.position = new Vector3(80, 0, 0);
        Host.Step(0.02f);
        Assert.False(a.isPlaying);
        Assert.Equal("out", b.played.Last().name);
    }
}
