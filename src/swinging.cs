/*
 * Ties the player to a hit surface point with a SpringJoint while the swing key is held, charging
 * 10 energy for each successful attach. Update starts a swing on key press and removes the joint
 * on release, and both paths update the movement script's swinging flag and the camera field of
 * view.
 */
using UnityEngine;

public class swinging : MonoBehaviour
{
    [Header("References")]
    public cameramovement cum;
    public Transform gunTip, cam, player;
    public LayerMask whatisGrappable;
    public playermovement pm;
    PlayerStatsUi playerStats;

    [Header("Input")]
    public KeyCode swingkey = KeyCode.Mouse0;

    [Header("Swinging")]
    float maxSwingDistance = 95f;
    private Vector3 swingpoint;
    private SpringJoint joint;

    public bool grappling;
    AudioSource audiosource;
    public AudioClip Grapplingclip;

    void Start()
    {
        playerStats = GetComponent<PlayerStatsUi>();
        audiosource = GetComponent<AudioSource>();

    }

    // Update is called once per frame
    void Update()
    {
        // Energy is checked before the raycast but only spent on a hit, so a miss costs nothing.
        if (Input.GetKeyDown(swingkey) && playerStats.Energy >= 10)
        {
            startSwinging();
        }
        if (Input.GetKeyUp(swingkey))
        {
            stopswinging();
        }
    }

    void stopswinging()
    {
        pm.swinging = false;
        Destroy(joint);
        cum.DoFov(80f);
        grappling = false;
    }

    void startSwinging()
    {
        RaycastHit hit;
        if (Physics.Raycast(cam.position, cam.forward, out hit, maxSwingDistance, whatisGrappable))
        {
            audiosource.PlayOneShot(Grapplingclip);
            swingpoint = hit.point;
            // A new joint is added for each successful press; releasing the key destroys it.
            joint = player.gameObject.AddComponent<SpringJoint>();
            joint.autoConfigureConnectedAnchor = false;
            joint.connectedAnchor = swingpoint;

            float distanceFromPoint = Vector3.Distance(player.position, swingpoint);

            //dsitance grapple will try to keep from grapple point
            joint.maxDistance = distanceFromPoint * 0.8f;
            joint.minDistance = distanceFromPoint * 0.25f;

            //scale of spring
            joint.spring = 8.5f;
            joint.damper = 50f;

            cum.DoFov(95f);
          
            grappling = true;
            pm.swinging = true;
            playerStats.Energy -= 10f;
        }
    }

    public Vector3 GetGrapplePoint()
    {
        // Keeps the last hit point even after release.
        return swingpoint;
    }

   
}
