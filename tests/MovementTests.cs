/*
 * Drives the player's movement components through Level.Player rigs, simulated axes and keys, and
 * frame steps. Covered are walking, jumping, ladders and water, mouse look, dash, slide, grapple,
 * swing, wall run, jump pads and teleporters. Each test arranges colliders around the player, runs
 * frames and asserts on the rigidbody, capsule, camera, played audio and component flags. Many
 * expectations hang on the durations passed to Host.Run and Host.Step, because timers and tweens
 * advance with them.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class MovementTests : Scene
{
    // Gravity is off unless a test asks for it, so a still player keeps its place exactly.
    static Rig Standing(bool gravity = false)
    {
        if (!gravity) Physics.gravity = Vector3.zero;
        Level.Ground();
        var rig = Level.Player(Vector3.zero);
        // One step lets ground contact register before the rig is returned.
        Host.Step(0.02f);
        return rig;
    }

    [Fact]
    public void J02_WalkAndJump_moves_along_facing_and_jumps_when_grounded()
    {
        var rig = Standing();
        // isGrounded is already true after the first step on the ground.
        Assert.True(rig.movement.isGrounded);
        // Leaving one of two Ground colliders under the feet keeps the player grounded.
        var plank = Level.Box("plank", Vector3.zero, new Vector3(1, 0.1f, 1), "Ground", trigger: true);
        Host.Step(0.02f);
        plank.transform.position = Vector3.forward * 10;
        Host.Step(0.02f);
        Assert.True(rig.movement.isGrounded);
        // Five units up with no gravity leaves the player in the air. Putting it back one unit up
        // with velocity zeroed regrounds it in one step.
        rig.player.transform.position += Vector3.up * 5;
        Host.Step(0.02f);
        Assert.False(rig.movement.isGrounded);
        rig.player.transform.position = Vector3.up;
        rig.body.velocity = Vector3.zero;
        Host.Step(0.02f);
        Assert.True(rig.movement.isGrounded);

        // Facing +x with a 90-degree yaw, forward input must move the player along x and keep z
        // within 0.01.
        rig.player.transform.rotation = Quaternion.Euler(0, 90, 0);
        Host.SetAxis("Vertical", 1);
        Host.Run(0.5f, 0.02f);
        Host.SetAxis("Vertical", 0);
        Vector3 p = rig.player.transform.position;
        Assert.True(p.x > 0.5f && System.Math.Abs(p.z) < 0.01f, p.ToString());

        // The child under "sliding animation" carries the jump hop: 2 units up right after the
        // jump and back to 0 a second later.
        var hop = rig.player.transform.Find("sliding animation/recoiloncamera");
        Host.SetAxis("Jump", 1);
        Host.Step(0.02f);
        Host.SetAxis("Jump", 0);
        // A grounded jump gives more than 15 upward speed and plays the "jump" clip.
        Assert.False(rig.movement.isGrounded);
        Assert.True(rig.body.velocity.y > 15);
        Assert.Equal("jump", rig.audio.played.Last().name);
        Assert.Equal(2f, hop.localPosition.y, 3);

        // A press in a frame without a physics step counts once, in the next frame's first step.
        Host.SetKey(KeyCode.D, true);
        Host.Step(0.005f);
        Host.Step(0.04f);
        Assert.Equal(0.02f, rig.movement.speedDelta, 4);
        // The strafe press raises speed above originalspeed but keeps it below bhopSpeed.
        Assert.True(rig.movement.speed > rig.movement.originalspeed && rig.movement.speed < rig.movement.bhopSpeed);
        Host.Run(1f);
        Assert.Equal(0f, hop.localPosition.y, 3);
    }

    [Fact]
    public void J02_Jump_needs_the_ground()
    {
        Physics.gravity = Vector3.zero;
        // Five units up with gravity off, the player never touches ground, so 0.1 s of held Jump
        // must add no vertical speed and play nothing.
        var rig = Level.Player(Vector3.up * 5);
        Host.SetAxis("Jump", 1);
        Host.Run(0.1f, 0.02f);
        Assert.Equal(0f, rig.body.velocity.y, 3);
        Assert.Empty(rig.audio.played);
    }

    [Fact]
    public void J03_LadderAndWater_climb_without_gravity_and_swim_with_muffled_sound()
    {
        Level.Ground();
        // A Ladder-tagged box beside the player at y 4 puts it on the ladder in one step.
        Level.Box("ladder", new Vector3(0, 5, 0.6f), new Vector3(1, 10, 0.4f), "Ladder");
        var rig = Level.Player(Vector3.up * 4);
        Host.Step(0.02f);
        Assert.True(rig.movement.isOnLadder);
        float y = rig.player.transform.position.y;
        Host.SetAxis("Vertical", 1);
        Host.Run(0.5f, 0.02f);
        Host.SetAxis("Vertical", 0);
        // Climbing turns gravity off, and 0.5 s of forward input raises the player more than one
        // unit.
        Assert.False(rig.body.useGravity);
        Assert.True(rig.player.transform.position.y > y + 1);
        rig.player.transform.position = Vector3.up;
        Host.Step(0.02f);
        Assert.False(rig.movement.isOnLadder);

        var water = Level.Box("water", new Vector3(30, 5, 0), new Vector3(10, 10, 10), "Untagged", true);
        // A Button component flagged water turns this trigger box into a water volume.
        Level.Add<Button>(water, ("water", true));
        // The mixer is read from playermovement's public audioMixer field by reflection. Its
        // CutOff is 22000 on land and 1000 underwater.
        var mixer = (AudioMixer)typeof(playermovement).GetField("audioMixer").GetValue(rig.movement);
        Host.Step(0.02f);
        mixer.GetFloat("CutOff", out float cutoff);
        Assert.Equal(22000f, cutoff);
        rig.player.transform.position = new Vector3(30, 5, 0);
        rig.body.velocity = Vector3.zero;
        Host.Run(0.1f, 0.02f);
        // Inside the water the player is underwater with gravity off.
        Assert.True(rig.movement.underwater);
        Assert.False(rig.body.useGravity);
        mixer.GetFloat("CutOff", out cutoff);
        Assert.Equal(1000f, cutoff);
        y = rig.player.transform.position.y;
        // Space swims up and LeftShift swims down, each by more than one unit in 0.2 s.
        Host.SetKey(KeyCode.Space, true);
        Host.Run(0.2f, 0.02f);
        Host.SetKey(KeyCode.Space, false);
        Assert.True(rig.player.transform.position.y > y + 1);
        y = rig.player.transform.position.y;
        Host.SetKey(KeyCode.LeftShift, true);
        Host.Run(0.2f, 0.02f);
        Host.SetKey(KeyCode.LeftShift, false);
        Assert.True(rig.player.transform.position.y < y - 1);

        // Leaving the water clears underwater and restores the cutoff.
        rig.player.transform.position = new Vector3(60, 5, 0);
        Host.Run(0.1f, 0.02f);
        Assert.False(rig.movement.underwater);
        mixer.GetFloat("CutOff", out cutoff);
        Assert.Equal(22000f, cutoff);
    }

    [Fact]
    public void J04_MouseLook_pitches_clamped_and_turns_the_player()
    {
        PlayerPrefs.SetFloat("Sensitivity", 2);
        var rig = Standing();
        // A stored sensitivity of 2 becomes a mouse sensitivity of 20, and the cursor is locked
        // from the start.
        Assert.Equal(20f, rig.look.mousesensivity);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // A second of downward mouse input must stop the pitch at the 90-degree clamp.
        Host.SetAxis("Mouse Y", -1);
        Host.Run(1f);
        Host.SetAxis("Mouse Y", 0);
        Assert.Equal(90f, rig.camera.transform.localEulerAngles.x, 1);
        Host.SetAxis("Mouse X", 0.5f);
        Host.Run(0.1f);
        float yaw = rig.player.transform.eulerAngles.y;
        Assert.True(yaw > 10);

        // Pausing unlocks and shows the cursor. Resume is called so the later steps run normally.
        rig.pause.pauseGame();
        Host.Step();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        rig.pause.resumeGame();

        // While isDead is set, mouse X input must no longer turn the player.
        rig.stats.isDead = true;
        Host.Step();
        yaw = rig.player.transform.eulerAngles.y;
        Host.Run(0.2f);
        Assert.Equal(yaw, rig.player.transform.eulerAngles.y, 3);
        Host.SetAxis("Mouse X", 0);

        // DoFov and DoTilte are expected to reach a 100-degree field of view and a 10-degree roll
        // within 0.3 s.
        rig.look.DoFov(100);
        rig.look.DoTilte(10);
        Host.Run(0.3f);
        Assert.Equal(100f, rig.camera.GetComponent<Camera>().fieldOfView, 2);
        Assert.Equal(10f, rig.camera.transform.localEulerAngles.z, 1);
        rig.stats.isDead = false;
        Host.Step();
        // The expected pitch after one return step is a Lerp from 90 toward 0 by 5 times the
        // frame's deltaTime. returnCam applies it at once, and the following frame must not move
        // the pitch further.
        float pitch = Mathf.Lerp(90f, 0f, 5 * Time.deltaTime);
        rig.look.returnCam();
        Assert.Equal(pitch, rig.camera.transform.localEulerAngles.x, 1);
        Host.Step();
        Assert.Equal(pitch, rig.camera.transform.localEulerAngles.x, 1);
    }

    [Fact]
    public void J05_Dash_spends_energy_and_a_charge_and_charges_come_back()
    {
        var rig = Standing();
        var fov = rig.camera.GetComponent<Camera>();
        // One press costs 5 energy, taking it from 100 to 95, uses one of 3 dashes, and sets
        // forward speed to 20.
        Press(KeyCode.LeftShift);
        Assert.True(rig.dash.isDashing);
        Assert.Equal(95f, rig.stats.Energy);
        Assert.Equal(2f, rig.dash.maxDashes);
        Assert.Equal(20f, rig.body.velocity.z, 2);
        // The field of view widens past 85 during the dash and settles back at 80 after it ends.
        Host.Run(0.15f);
        Assert.True(fov.fieldOfView > 85);
        Host.Run(0.5f);
        Assert.False(rig.dash.isDashing);
        Assert.Equal(80f, fov.fieldOfView, 1);

        // Two more dashes use up the charges, and a fourth press with none left is refused.
        Press(KeyCode.LeftShift); Host.Run(0.3f);
        Press(KeyCode.LeftShift); Host.Run(0.3f);
        Assert.Equal(0f, rig.dash.maxDashes);
        Press(KeyCode.LeftShift);
        Assert.False(rig.dash.isDashing);
        // All three charges are back after 1.1 s.
        Host.Run(1.1f);
        Assert.Equal(3f, rig.dash.maxDashes);

        // 4 energy is below the 5 a dash costs, so the press is refused.
        rig.stats.Energy = 4;
        Press(KeyCode.LeftShift);
        Assert.False(rig.dash.isDashing);
    }

    [Fact]
    public void J06_Slide_shrinks_pushes_crawls_and_stands_unless_blocked()
    {
        var rig = Standing(gravity: true);
        var capsule = rig.player.GetComponent<CapsuleCollider>();
        var fov = rig.camera.GetComponent<Camera>();
        Host.SetAxis("Vertical", 1);
        // Forward input plus LeftControl starts a slide that halves the capsule height from 2 to
        // 1.
        Host.SetKey(KeyCode.LeftControl, true);
        Host.Step(0.02f);
        Assert.True(rig.slide.sliding);
        Assert.Equal(1f, capsule.height);
        // During the slide the field of view widens past 85, the player moves forward, and the
        // sliding animation child rolls 7 degrees.
        Host.Run(0.3f, 0.02f);
        Assert.True(fov.fieldOfView > 85);
        Assert.True(rig.player.transform.position.z > 0.5f, rig.player.transform.position + " " + rig.body.velocity);
        Assert.Equal(7f, rig.player.transform.Find("sliding animation").localEulerAngles.z, 1);
        // After about 0.9 s in all, the slide has turned into a crawl.
        Host.Run(0.6f, 0.02f);
        Assert.True(rig.slide.crawling);
        Assert.False(rig.slide.sliding);

        // Crawling with the height-1 capsule leaves the player's centre at 0.5.
        Assert.Equal(0.5f, rig.player.transform.position.y, 2);
        // A roof at 1.6 over the player keeps it crawling after LeftControl is released. Once the
        // roof is destroyed it stands, with height 2 and its centre at 1.
        var roof = Level.Box("roof", new Vector3(rig.player.transform.position.x, 1.6f, rig.player.transform.position.z), new Vector3(4, 0.2f, 4), "Ground");
        Host.Step(0.02f);
        Host.SetKey(KeyCode.LeftControl, false);
        Host.Step(0.02f);
        Assert.True(rig.slide.crawling);
        Object.Destroy(roof);
        Host.Run(0.1f, 0.02f);
        Assert.False(rig.slide.crawling);
        Assert.Equal(2f, capsule.height);
        Assert.Equal(1f, rig.player.transform.position.y, 2);

        // A slide cannot start underwater.
        rig.movement.underwater = true;
        Press(KeyCode.LeftControl);
        Assert.False(rig.slide.sliding);
    }

    [Fact]
    public void J06_OldSlide_needs_W_and_stands_on_release()
    {
        var g = Level.Make("player", Vector3.zero);
        var capsule = g.AddComponent<CapsuleCollider>();
        g.AddComponent<Rigidbody>().useGravity = false;
        // The older sliding component, with reduceheight 0.5, on a bare capsule body with gravity
        // off.
        Level.Add<sliding>(g, ("reduceheight", 0.5f));
        Host.Step();
        // LeftControl alone does nothing. With W held it halves the height, the next step sets
        // forward velocity to 50, and release restores height 2.
        Press(KeyCode.LeftControl);
        Assert.Equal(2f, capsule.height);
        Host.SetKey(KeyCode.W, true);
        Host.SetKey(KeyCode.LeftControl, true);
        Host.Step(0.02f);
        Assert.Equal(1f, capsule.height);
        Host.Step(0.02f);
        Assert.Equal(50f, g.GetComponent<Rigidbody>().velocity.z, 1);
        Host.SetKey(KeyCode.LeftControl, false);
        Host.Step();
        Assert.Equal(2f, capsule.height);
    }

    static GrapplingRope Rope(Rig rig, swinging swing)
    {
        var rope = Level.Make("rope", Vector3.zero, rig.player.transform);
        var lr = Level.Make("lr", Vector3.zero, rope.transform).AddComponent<LineRenderer>();
        var lr2 = Level.Make("lr2", Vector3.zero, rope.transform).AddComponent<LineRenderer>();
        return Level.Add<GrapplingRope>(rope, ("lr", lr), ("lr2", lr2), ("Swinging", swing), ("Grappling", rig.grapple),
            ("quality", 10), ("damper", 14f), ("strenght", 800f), ("velocity", 15f), ("wafeCount", 3f), ("wafeHeight", 1f),
            ("affectCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1))));
    }

    /// <summary>
    /// The mask keeps only Level.GrappleLayer, so only boxes put on that layer can be hooked.
    /// </summary>
    static swinging Swing(Rig rig) => Level.Add<swinging>(rig.player, ("cum", rig.look), ("gunTip", rig.grapple.gunTip), ("cam", rig.camera.transform),
        ("player", rig.player.transform), ("pm", rig.movement), ("whatisGrappable", (LayerMask)(1 << Level.GrappleLayer)),
        ("Grapplingclip", new AudioClip("swing")));

    [Fact]
    public void J07_Grapple_launches_on_an_arc_to_the_hit_point_with_cooldown()
    {
        var rig = Standing(gravity: true);
        var rope = Rope(rig, Swing(rig));
        var target = Level.Box("hook", new Vector3(0, 3, 20), new Vector3(4, 4, 1));
        target.layer = Level.GrappleLayer;
        Press(KeyCode.Keypad8);
        Press(KeyCode.Keypad8);
        // After the two presses the grapple is running and its clip has played once.
        Assert.True(rig.grapple.Grappling);
        Assert.Single(rig.audio.played, c => c.name == "grapple");
        Assert.Equal(11, rope.lr2.positionCount);
        // The hit point's z of 19.5 is the near face of the 1-unit-thick box centred at z 20.
        Assert.Equal(19.5f, rig.grapple.GetGrapplePoint().z, 1);
        Host.Run(0.4f, 0.02f);
        // By 0.4 s the movement component is in an active grapple, moving forward and up.
        Assert.True(rig.movement.activeGrapple);
        Assert.True(rig.body.velocity.z > 5 && rig.body.velocity.y > 0);
        // The grapple ends within another second and its rope line is cleared, and a press right
        // after is refused.
        Host.Run(1f, 0.02f);
        Assert.False(rig.grapple.Grappling);
        Assert.Equal(0, rope.lr2.positionCount);
        Press(KeyCode.Keypad8);
        Assert.False(rig.grapple.Grappling);

        // With the target gone and a second waited, a press still starts a grapple, which ends
        // within 0.3 s without playing any sound.
        Object.Destroy(target);
        Host.Run(1f);
        int sounds = rig.audio.played.Count;
        Press(KeyCode.Keypad8);
        Assert.True(rig.grapple.Grappling);
        Host.Run(0.3f);
        Assert.False(rig.grapple.Grappling);
        Assert.Equal(sounds, rig.audio.played.Count);
    }

    [Fact]
    public void J07_Calculatejumpvelocity_reaches_the_apex_and_covers_the_distance()
    {
        var pm = new GameObject("player").AddComponent<playermovement>();
        // Worked case with gravity 9.81 and apex 4: v.y = sqrt(2·9.81·4) ≈ 8.86. Rising takes
        // about 0.90 s and falling 3 units to y 1 about 0.78 s, so 16.8 units over about 1.68 s
        // gives about 10.
        Vector3 v = pm.Calculatejumpvelocity(Vector3.zero, new Vector3(16.8f, 1, 0), 4);
        Assert.Equal(8.86f, v.y, 2);
        Assert.Equal(10f, v.x, 1);
        // A target at y 6 lies above the 4-unit apex, and the result is expected to be NaN.
        Assert.True(float.IsNaN(pm.Calculatejumpvelocity(Vector3.zero, new Vector3(5, 6, 0), 4).x));
    }

    [Fact]
    public void J08_Swing_hangs_from_a_spring_joint_while_held()
    {
        var rig = Standing();
        var swing = Swing(rig);
        var rope = Rope(rig, swing);
        Level.Box("anchor", new Vector3(0, 1.6f, 20), new Vector3(4, 4, 1)).layer = Level.GrappleLayer;
        Host.SetKey(KeyCode.Mouse0, true);
        // Holding Mouse0 toward the anchor adds a SpringJoint hooked at z 19.5, with maxDistance
        // at 0.8 of the current distance. It also costs 10 energy and draws the swing line.
        Host.Step();
        var joint = rig.player.GetComponent<SpringJoint>();
        Assert.NotNull(joint);
        Assert.Equal(19.5f, joint.connectedAnchor.z, 1);
        Assert.Equal(0.8f * Vector3.Distance(rig.player.transform.position, joint.connectedAnchor), joint.maxDistance, 2);
        Assert.Equal(90f, rig.stats.Energy);
        Assert.True(rig.movement.swinging);
        Assert.Equal(11, rope.lr.positionCount);
        Host.Run(0.3f);
        // The field of view widens to 95 while swinging, and the player moves forward.
        Assert.Equal(95f, rig.camera.GetComponent<Camera>().fieldOfView, 1);
        Assert.True(rig.body.velocity.z > 0);
        // Releasing removes the joint, ends swinging and clears the line.
        Host.SetKey(KeyCode.Mouse0, false);
        Host.Step();
        Assert.Null(rig.player.GetComponent<SpringJoint>());
        Assert.False(rig.movement.swinging);
        Assert.Equal(0, rope.lr.positionCount);

        // With only 5 energy, a press adds no joint.
        rig.stats.Energy = 5;
        Press(KeyCode.Mouse0);
        Assert.Null(rig.player.GetComponent<SpringJoint>());
    }

    [Fact]
    public void J08_Rope_draws_each_mode_to_its_own_point_and_clears_one_that_ended()
    {
        var rig = Standing();
        var swing = Swing(rig);
        var rope = Rope(rig, swing);
        // Both points are written straight into private fields and both modes are turned on, so
        // each line is drawn without hitting anything.
        Level.Set(swing, "swingpoint", new Vector3(-10, 1, 10));
        Level.Set(rig.grapple, "grapplePoint", new Vector3(10, 1, 10));
        swing.grappling = rig.grapple.Grappling = true;
        Host.Run(1f);
        // Reads the LineRenderer's private positions array, where index 10 is the last of the 11
        // points.
        Vector3 End(LineRenderer lr) => ((Vector3[])typeof(LineRenderer).GetField("positions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lr))[10];
        Assert.True(Vector3.Distance(End(rope.lr), new Vector3(-10, 1, 10)) < 0.5f);
        Assert.True(Vector3.Distance(End(rope.lr2), new Vector3(10, 1, 10)) < 0.5f);
        // Ending the swing clears only its own line, and the grapple line keeps its 11 points.
        swing.grappling = false;
        Host.Step();
        Assert.Equal(0, rope.lr.positionCount);
        Assert.Equal(11, rope.lr2.positionCount);
    }

    [Fact]
    public void J09_WallRun_is_set_in_the_air_beside_a_wall()
    {
        Physics.gravity = Vector3.zero;
        // Ten units up with gravity off, a wall one unit to the side sets wall running at the
        // wall-run speed.
        var rig = Level.Player(Vector3.up * 10);
        Level.Add<wallrunning>(rig.player, ("whatIsWall", (LayerMask)(1 << Level.WallLayer)));
        Level.Box("wall", new Vector3(1, 11, 0), new Vector3(0.4f, 4, 10)).layer = Level.WallLayer;
        Host.Run(0.1f, 0.02f);
        Assert.True(rig.movement.wallrunning);
        Assert.Equal(rig.movement.wallrunspeed, rig.movement.speed);

        // Five units from the wall the run stops. After Level.Ground(10), standing beside the wall
        // again does not start one.
        rig.player.transform.position = new Vector3(5, 11, 0);
        Host.Run(0.1f, 0.02f);
        Assert.False(rig.movement.wallrunning);
        Level.Ground(10);
        rig.player.transform.position = new Vector3(0, 11, 0);
        Host.Run(0.1f, 0.02f);
        Assert.False(rig.movement.wallrunning);
    }

    [Fact]
    public void J10_JumpPadAndTeleporter_launch_along_the_touchers_up_and_move_the_player()
    {
        Physics.gravity = Vector3.zero;
        Level.Add<jumppad>(Level.Box("pad", Vector3.zero, new Vector3(2, 0.2f, 2)), ("jumppadspeed", 12f));
        var crate = Level.Box("crate", new Vector3(0, 0.5f, 0), Vector3.one);
        crate.transform.rotation = Quaternion.Euler(0, 0, 30);
        crate.AddComponent<Rigidbody>().velocity = Vector3.down * 3;
        Host.Step(0.02f);
        // The pad replaces the crate's downward speed of 3 with 12 along the crate's own up axis,
        // which is tilted 30 degrees.
        Vector3 expected = crate.transform.up * 12;
        Assert.Equal(expected.x, crate.GetComponent<Rigidbody>().velocity.x, 2);
        Assert.Equal(expected.y, crate.GetComponent<Rigidbody>().velocity.y, 2);

        var rig = Level.Player(new Vector3(20, 0, 0));
        var target = Level.Make("target", new Vector3(50, 1, 50));
        var porter = Level.Box("teleporter", new Vector3(20, 1, 3), Vector3.one);
        var source = porter.AddComponent<AudioSource>();
        Level.Add<Teleporter>(porter, ("target", target.transform), ("clip", new AudioClip("teleport")));
        // Away from the teleporter the player stays put. At z 2.5 it touches the box, lands
        // exactly on the target, and the teleport clip plays.
        Host.Step(0.02f);
        Assert.Equal(new Vector3(20, 1, 0), rig.player.transform.position);
        rig.player.transform.position = new Vector3(20, 1, 2.5f);
        Host.Step(0.02f);
        Assert.Equal(target.transform.position, rig.player.transform.position);
        Assert.Equal("teleport", source.played.Single().name);

        // A player who walks onto a low pad is launched too.
        Physics.gravity = new Vector3(0, -9.81f, 0);
        Level.Ground(0, 300);
        var walker = Level.Player(new Vector3(-20, 0, 0));
        Level.Add<jumppad>(Level.Box("low pad", new Vector3(-20, 0.1f, 3), new Vector3(2, 0.2f, 2)), ("jumppadspeed", 12f));
        Host.SetAxis("Vertical", 1);
        // Walks forward under gravity until vertical speed reaches 1, for at most 100 steps. The
        // launch must set the whole velocity to 12 straight up, dropping the walking speed.
        for (int i = 0; i < 100 && walker.body.velocity.y < 1; i++) Host.Step(0.02f);
        Host.SetAxis("Vertical", 0);
        Assert.Equal(new Vector3(0, 12, 0), walker.body.velocity);
    }
}
