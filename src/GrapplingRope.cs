using UnityEngine;

/// <summary>
/// Draws one or both ropes each frame with a spring-driven wave along each line; lr belongs to
/// Swinging and lr2 to Grappling, and both share one spring; each has its own current end point.
/// </summary>
public class GrapplingRope : MonoBehaviour
{
    private Spring spring;
    public LineRenderer lr;
    public LineRenderer lr2;
    public swinging Swinging;
    public grappling Grappling;
    private Vector3 CurrentGrapplePos;
    private Vector3 CurrentGrapplePos2;

    public int quality;
    public float damper;
    public float strenght;
    public float velocity;
    public float wafeCount;
    public float wafeHeight;
    public AnimationCurve affectCurve;

    private void Awake()
    {
        spring = new Spring();
        spring.SetTarget(0f);
    }

    void LateUpdate()
    {
        drawrope();
    }
    void drawrope()
    {
        //If not grappling, don't draw rope
        if (!Swinging.grappling && !Grappling.Grappling)
        {
            // While idle the end points are parked at the gun tips, so the next rope starts there
            // and lerps out to its target instead of appearing at full length.
            CurrentGrapplePos = Swinging.gunTip.position;
            CurrentGrapplePos2 = Grappling.gunTip.position;
            spring.Reset();
            if (lr.positionCount > 0)
            {
                lr.positionCount = 0;
            }
            if (lr2.positionCount > 0)
            {
                lr2.positionCount = 0;
            }
            return;
        }

        // Point counts are set only on the first drawn frame, and the spring's starting velocity
        // is applied then too; after that the spring settles toward its target of 0, which
        // flattens the wave.
        if (lr.positionCount == 0 && lr2.positionCount == 0)
        {
            spring.SetVelocity(velocity);
            // quality segments need quality+1 points; a quality of 0 makes delta divide by zero.
            lr.positionCount = quality+1;
            lr2.positionCount = quality+1;
        }
        if (Swinging.grappling)
        {
            lr.positionCount = quality+1;
            spring.SetDamper(damper);
            spring.SetStrength(strenght);
            spring.Update(Time.deltaTime);
            var grapplePoint = Swinging.GetGrapplePoint();
            var gunTipPosition = Swinging.gunTip.position;
            var up = Quaternion.LookRotation((grapplePoint - gunTipPosition).normalized) * Vector3.up;
            // Moves 12 * deltaTime of the remaining gap each frame, e.g. about 0.2 of it at 60
            // fps, so the rope looks like it is shooting out.
            CurrentGrapplePos = Vector3.Lerp(CurrentGrapplePos, grapplePoint, Time.deltaTime * 12f);
            for (var i = 0; i < quality + 1; i++)
            {
                var delta = i / (float)quality;
                // Sin(delta * wafeCount * PI) is zero at delta 0, so the gun-tip end never moves;
                // the far end is zero only when wafeCount is a whole number.
                var offset = up * wafeHeight * Mathf.Sin(delta * wafeCount * Mathf.PI) * spring.Value * affectCurve.Evaluate(delta);
                
                lr.SetPosition(i, Vector3.Lerp(gunTipPosition, CurrentGrapplePos, delta) + offset);
            }
        }
        else
        {
            // A rope whose mode ended is cleared while the other one is still drawn.
            lr.positionCount = 0;
            CurrentGrapplePos = Swinging.gunTip.position;
        }
        if (Grappling.Grappling)
        {
            lr2.positionCount = quality+1;
            spring.SetDamper(damper);
            spring.SetStrength(strenght);
            // The shared spring steps once per frame: the swing rope has stepped it already when
            // both modes are active.
            if (!Swinging.grappling) spring.Update(Time.deltaTime);
            var grapplePoint = Grappling.GetGrapplePoint();
            var gunTipPosition = Grappling.gunTip.position;
            var up = Quaternion.LookRotation((grapplePoint - gunTipPosition).normalized) * Vector3.up;
            CurrentGrapplePos2 = Vector3.Lerp(CurrentGrapplePos2, grapplePoint, Time.deltaTime * 12f);
            for (var i = 0; i < quality + 1; i++)
            {
                var delta = i / (float)quality;
                var offset = up * wafeHeight * Mathf.Sin(delta * wafeCount * Mathf.PI) * spring.Value * affectCurve.Evaluate(delta);

                lr2.SetPosition(i, Vector3.Lerp(gunTipPosition, CurrentGrapplePos2, delta) + offset);
            }
        }
        else
        {
            lr2.positionCount = 0;
            CurrentGrapplePos2 = Grappling.gunTip.position;
        }
    }
}
