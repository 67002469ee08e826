/*
 * Checks two pieces of logic without a level: a damped spring stepped by fixed time steps, and the
 * per-frame capping of ammo stocks.
 */
using UnityEngine;
using Xunit;

public class PlainTests : Scene
{
    [Fact]
    public void J01_Spring_steps_toward_target_and_resets()
    {
        var spring = new Spring();
        spring.SetTarget(1);
        spring.SetStrength(100);
        spring.SetDamper(20);
        // 200 steps of 0.01 s, with strength 100 and damper 20, let the value settle within 2% of
        // target 1.
        for (int i = 0; i < 200; i++) spring.Update(0.01f);
        Assert.InRange(spring.Value, 0.98f, 1.02f);

        spring.SetVelocity(5);
        spring.Update(0.01f);
        Assert.True(spring.Value > 1.02f);
        spring.Reset();
        Assert.Equal(0f, spring.Value);
        spring.Update(0.01f);
        Assert.True(spring.Value > 0 && spring.Value < 0.02f);
    }

    [Fact]
    public void J27_AmmoCaps_stocks_above_caps_come_back_next_frame()
    {
        var ammo = new GameObject("player").AddComponent<Ammo>();
        // After one frame, grenades 55 and rockets 30 fall to 50 and 25, while pistol 150 stays as
        // it is.
        ammo.grenades = 55;
        ammo.rockets = 30;
        ammo.pistolammo = 150;
        Host.Step();
        Assert.Equal(50, ammo.grenades);
        Assert.Equal(25, ammo.rockets);
        Assert.Equal(150, ammo.pistolammo);
    }
}
