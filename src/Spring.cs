/*
 * A damped spring on one float: callers set strength, damper and target, call Update each step,
 * and read Value.
 */
using UnityEngine;

public class Spring
{
    private float strength;
    private float damper;
    private float target;
    private float velocity;
    public float Value
    {
        get { return value; }
    }
    private float value;

    public void Update(float deltaTime)
    {
        // The pull equals (target - value) * strength, and velocity is updated before position.
        // With strength 10, damper 1, target 1 and value 0 at rest, a deltaTime of 0.1 gives
        // velocity 1 and value 0.1.
        bool direction = target - value >= 0 ? true : false;
        float f = Mathf.Abs(target - value) * strength;
        float directionMultiplier = direction ? 1 : -1;
        velocity += (f * directionMultiplier - velocity * damper) * deltaTime;
        value += velocity * deltaTime;
    }

    /// <summary>
    /// Target, strength and damper are kept.
    /// </summary>
    public void Reset()
    {
        velocity = 0f;
        value = 0f;
    }
    public void SetValue(float value)
    {
        this.value = value;
    }
    public void SetTarget(float target)
    {
        this.target = target;
    }

    public void SetDamper(float damper)
    {
        this.damper = damper;
    }

    public void SetStrength(float strength)
    {
        this.strength = strength;
    }

    public void SetVelocity(float velocity)
    {
        this.velocity = velocity;
    }
}
