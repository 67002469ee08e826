/*
 * Drives a first-person player's Rigidbody from the keyboard axes on each physics step, and picks
 * a speed from the current state (wall-running, sliding, crawling, swinging or grappling) before
 * it builds the velocity. Update records strafe presses for FixedUpdate's in-air speed gain. It
 * also moves the player directly on ladders and in water, turning gravity off and setting a mixer
 * low-pass value, and FixedUpdate turns gravity back on once both states end. Collision callbacks
 * set and clear the ladder and freeze flags from object tags. JumpToPosition computes a ballistic
 * launch velocity, applies it after a short delay and holds activeGrapple, which suppresses normal
 * movement, for one second.
 */
using UnityEngine;
using UnityEngine.Audio;
public class playermovement : MonoBehaviour
{


    private float moveForvard;
    private float moveSide;



    /// <summary>
    /// originalspeed is written back into speed on every grounded physics step, so speed's initial
    /// 25 lasts only until the first grounded step.
    /// </summary>
    public float originalspeed = 2; public float speed = 25;

    public float jumpspeed = 25;
    public float bhopSpeed = 50;
    public float wallrunspeed = 40;
    public float swingspeed = 35;
    public float moveUp;

    public float groundCheckDistance = 5;
    public float climbSpeed = 3;
    public float rotationSpeed = 100;
    public float buoyancy = 500;
    public float gravity = 20;

    public kołysanie cam;
    public dashing dash;
    public wallrunning wallw;
    public jumpAnim jump;
    public AudioSource audioSource;
    public AudioClip JumpSound;
    private PlayerStatsUi playerStats;
    private new_sliding sliding;
    public float dashSpeed;
    Rigidbody rig;
    public bool freeze;
    public bool wallrunning;
    private grappling grappling;
    public bool isGrounded;
    public bool activeGrapple;
    public bool swinging;
    private bool enablemovementonnexttouch;
    public bool dashing;
    public float timeToReachSpeed;
    public float speedDelta;
    private bool strafePressed;
    public bool canJump;
    public LayerMask ground;
    public bool isOnLadder;
    public bool underwater;
    public AudioClip water;
    public AudioMixer audioMixer;
    /// <summary>
    /// Exposed mixer parameter; Update leaves it at minCutoffFreq underwater and at maxCutoffFreq
    /// otherwise.
    /// </summary>
    private string lowpassParameterName = "CutOff";
    private float minCutoffFreq = 1000f;
    private float maxCutoffFreq = 22000f;
    Vector3 moveDirection;
    public Transform orientation;

    Vector3 velocityToSet;

    /// <summary>
    /// FixedUpdate reads playerStats, sliding and grappling on every step, so these components must
    /// be present on this object (grappling on it or a child).
    /// </summary>
    void Start()
    {
        rig = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>();
        playerStats = GetComponent<PlayerStatsUi>();
        grappling = GetComponentInChildren<grappling>();
        sliding = GetComponent<new_sliding>();
    }


    void FixedUpdate()
    {
        if (playerStats.health <= 0) return;

        // Later checks override earlier ones, so crawling beats sliding and sliding beats
        // wall-running. These speeds are still set while dashing because the dash return comes
        // after them.
        if (wallrunning == true)
        {
            speed = wallrunspeed;
        }
        if (sliding.sliding)
        {
            speed = 30;
        }
        if (sliding.crawling)
        {
            speed = 1;
        }
        if (dash.isDashing) return;

        if (swinging == true)
        {
            speed = swingspeed;
        }

        if (activeGrapple == true)
        {
            speed = swingspeed;
        }

        enablemovementonnexttouch = true;

        // While grappling, grapple-flagged or on a ladder, velocity comes from the jump arc, other
        // components or Update's ladder translation instead.
        if (activeGrapple == true) return;
        if (grappling.Grappling == true) return;
        if (isOnLadder == true) return;

        moveForvard = Input.GetAxis("Vertical") * speed;
        moveSide = Input.GetAxis("Horizontal") * speed;
        moveUp = Input.GetAxis("Jump") * jumpspeed;


        // Tilt applies only when lateral speed exceeds 1. With speed 25 and full right input,
        // moveSide is 25, giving a tilt of -3.125 in the air and about -4.17 on the ground.
        if (moveSide < -1 || moveSide > 1)
        {

            if (isGrounded == false)
            {
                cam.DoTilte(-moveSide / 8);
            }
            else if (isGrounded == true)
            {
                cam.DoTilte(-moveSide / 6);
            }

        }


        // Horizontal velocity is replaced outright along the body's own axes, not orientation.
        // Vertical velocity is kept so that gravity and jumps carry over.
        rig.velocity = transform.forward * moveForvard +
                               transform.right * moveSide +
                                transform.up * rig.velocity.y;

        if (isGrounded == true && moveUp != 0)
        {

            rig.AddForce(transform.up * moveUp, ForceMode.Impulse);
            // Clearing isGrounded at once stops the next step, with the jump key still held, from
            // adding another impulse.
            isGrounded = false;
            audioSource.PlayOneShot(JumpSound);
            jump.skokAktywacja();
        }

        if (isGrounded == false)
        {
            // Speed gain once for each press of A or D in the air, kept by Update until this
            // step; speedDelta accumulates across presses until landing resets it.
            if (strafePressed)
            {

                // Here Time.deltaTime is the fixed step. With 0.02 and timeToReachSpeed 0.5, each
                // press adds 0.04, so from speed 25 the Lerp toward 50 gives 26. A zero
                // timeToReachSpeed makes t infinite, and Lerp clamps that to reach bhopSpeed at
                // once.
                speedDelta += Time.deltaTime / timeToReachSpeed;
                speed = Mathf.Lerp(speed, bhopSpeed, speedDelta);
            }
        }

        strafePressed = false;

        if (isGrounded == true)
        {
            speedDelta = 0;
            speed = originalspeed;

        }

        // Restores gravity that Update turned off, but only once the player is both off the ladder
        // and out of water.
        if (isOnLadder == false)
        {
            if (rig.useGravity == false)
            {
                if (underwater == false)
                {
                    rig.useGravity = true;
                }
            }
        }

    }



    void Update()
    {
        // GetKeyDown is true for a single frame, which may have no physics step, so the press is
        // stored here for FixedUpdate.
        if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D)) strafePressed = true;

        #region Ladder
        if (isOnLadder == true)
        {
            rig.useGravity = false;
            float vertical = Input.GetAxis("Vertical");
            Vector3 liadder = new Vector3(0, vertical, 0) * climbSpeed * Time.deltaTime;
            transform.Translate(liadder);

            // Space repeats the same translation in that frame, doubling the climb distance.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                transform.Translate(liadder);
            }
        }

        if (isOnLadder == true)
        {
            isGrounded = false;
        }
        #endregion

        #region water

        if (underwater == true)
        {
            rig.useGravity = false;
            if (Input.GetKey(KeyCode.LeftShift))
            {
                transform.Translate(Vector3.down * 10 * Time.deltaTime);
            }

            if (Input.GetKey(KeyCode.Space))
            {
                transform.Translate(Vector3.up * 10 * Time.deltaTime);
            }

            // A force of five times the opposite of velocity slows movement while gravity is off.
            Vector3 spowalniaj = -rig.velocity * 5;
            rig.AddForce(spowalniaj, ForceMode.Force);
            // SetFloat returns whether the exposed parameter exists, so this condition itself
            // writes maxCutoffFreq and then min. The block below writes min again and, out of
            // water, replaces it with max.
            if (audioMixer.SetFloat(lowpassParameterName, maxCutoffFreq))
            {
                audioMixer.SetFloat(lowpassParameterName, minCutoffFreq);
            }
        }

        if (audioMixer.SetFloat(lowpassParameterName, minCutoffFreq) == true)
        {
            if (underwater == false)
            {
                audioMixer.SetFloat(lowpassParameterName, maxCutoffFreq);
            }
        }
        #endregion
    }


    public void ResetRestrictions()
    {
        activeGrapple = false;
    }
    private void OnCollisionEnter(Collision collision)
    {

        if (collision.gameObject.tag == "Ground")
        {
            if (freeze == true)
            {
                freeze = false;
            }
            if (isOnLadder == true)
            {
                isOnLadder = false;
            }
        }

        if (collision.gameObject.tag == "Ladder")
        {
            if (isOnLadder == false)
            {
                isGrounded = false;
                isOnLadder = true;
            }
        }
        if (collision.gameObject.tag == "Water")
        {
            audioSource.PlayOneShot(water);

        }

    }

    private void OnCollisionExit(Collision collision)
    {

        if (collision.gameObject.tag == "Ladder")
        {
            if (isOnLadder == true)
            {
                isOnLadder = false;
                // Gravity is restored here right away instead of on the next physics step.
                rig.useGravity = true;
            }
        }
        if (collision.gameObject.tag == "Water")
        {
            // Stop halts whatever this source is playing, not only the water clip.
            audioSource.Stop();

        }
    }

    public void JumpToPosition(Vector3 targetPosition, float trajectoryHeight)
    {
        // activeGrapple makes FixedUpdate return before it writes velocity, so the arc is kept
        // until ResetRestrictions runs one second later.
        activeGrapple = true;


        // velocityToSet carries the result to SetVelocity, which Invoke runs 0.1 s later.
        velocityToSet = Calculatejumpvelocity(transform.position, targetPosition, trajectoryHeight);
        Invoke(nameof(SetVelocity), 0.1f);
        Invoke(nameof(ResetRestrictions), 1f);
    }
    private void SetVelocity()
    {
        rig.velocity = velocityToSet;
    }

    public Vector3 Calculatejumpvelocity(Vector3 startpoint, Vector3 endpoint, float trajectoryheight)
    {
        // This local hides the gravity field. Rise time sqrt(-2h/g) plus fall time sqrt(2(dy-h)/g)
        // divides the horizontal distance. With g -9.81, h 5, dy 0 and 20 m horizontal, vertical
        // speed is 9.9, each time is about 1.01 s, and horizontal speed is about 9.9. If h is
        // below dy, the fall term takes the square root of a negative, giving NaN.
        float gravity = Physics.gravity.y;
        float displacementy = endpoint.y - startpoint.y;
        Vector3 displacementxz = new Vector3(endpoint.x - startpoint.x, 0, endpoint.z - startpoint.z);

        Vector3 velocityY = Vector3.up * Mathf.Sqrt(-2 * gravity * trajectoryheight);
        Vector3 velocityXZ = displacementxz / (Mathf.Sqrt(-2 * trajectoryheight / gravity) + Mathf.Sqrt(2 * (displacementy - trajectoryheight) / gravity));

        return velocityXZ + velocityY;
    }



}
