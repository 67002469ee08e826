/*
 * On the grapple key, raycasts from the camera. A hit schedules ExecuteGrapple, which freezes the
 * player and launches it along an arc toward the point, while a miss schedules StopGrapple. Both
 * paths end in StopGrapple, which clears the Grappling flag and starts the cooldown that Update
 * counts down.
 */
using System.Collections;
using UnityEngine;

public class grappling : MonoBehaviour
{
    [Header("References")]
    private playermovement pm;
    public Transform cam;
    public cameramovement cum;
    public Transform gunTip;
    public LayerMask whatIsGrappable;

    [Header("Grappling")]
    public float maxGrappleDistanse;
    public float grappleDelayTime;
    public float overShootYAxis;

    public Rigidbody rb;
    public GameObject gun;
    public string GrapplingAnim;
    private Vector3 grapplePoint;
    [Header("CoolDown")]
    public float grappleCd;
    private float grappleCdTimer;
    public bool Grappling;

    public AudioSource audiosource;
    public AudioClip Grapplingclip;

    void Start()
    {
        pm = GetComponentInParent<playermovement>();
    }

    private void Update()
    {
        if(Input.GetKeyDown(grappleKey)) StartGrapple();

        if(grappleCdTimer > 0) grappleCdTimer -= Time.deltaTime;
    }

    private void StartGrapple()
    {
        // Checked before anything starts, so the animation and flag don't fire during cooldown or
        // while a grapple is still going.
        if(grappleCdTimer > 0 || Grappling) return;
        StartCoroutine(grapplinganim());
        Grappling = true;
        RaycastHit hit;
        if (Physics.Raycast(cam.position, cam.forward, out hit, maxGrappleDistanse, whatIsGrappable))
        {
            audiosource.PlayOneShot(Grapplingclip);
            grapplePoint = hit.point;
            Invoke(nameof(ExecuteGrapple), grappleDelayTime);
           
        }
        else
        {
             // A miss still records a point at full range along the view, and GetGrapplePoint
             // returns that point.
             grapplePoint =cam.position + cam.forward * maxGrappleDistanse;
            Invoke(nameof(StopGrapple), grappleDelayTime);
        }
    }
    private IEnumerator  grapplinganim()
    {
        gun.GetComponent<Animator>().Play(GrapplingAnim);
        // The gun animation returns to "New State" after a fixed 1.5 seconds, however long the
        // grapple itself takes.
        yield return new WaitForSeconds(1.5f);
        gun.GetComponent<Animator>().Play("New State");
    }

    private void ExecuteGrapple()
    {
        pm.freeze = true;

        rb.velocity = Vector3.zero;

        cum.DoFov(90f);

        // Heights are measured from one unit below this transform: at y 0 with the point at y 5
        // and overShootYAxis 2, the arc peaks 8 above that base, and a point below the base uses
        // overShootYAxis alone.
        Vector3 lowestPoint = new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z);

        float grapplePointRelativeYPos = grapplePoint.y - lowestPoint.y;
        float highestPointOnArc = grapplePointRelativeYPos + overShootYAxis;

        if (grapplePointRelativeYPos < 0) highestPointOnArc = overShootYAxis;

      
        pm.JumpToPosition(grapplePoint, highestPointOnArc);

        // One second after the launch, the freeze is released and the cooldown begins.
        Invoke(nameof(StopGrapple), 1f);
    }

    [Header("Input")]
    public KeyCode grappleKey = KeyCode.Keypad8;
    public void StopGrapple()
    {
        pm.freeze = false;
        Grappling = false;
        grappleCdTimer = grappleCd;
        cum.DoFov(80f);
    }

    public Vector3 GetGrapplePoint()
    {
        return grapplePoint;
    }
}
