/*
 * Pressing the slide key while moving and not underwater starts a slide: the capsule shrinks, the
 * camera drops to a sliding spot, tilts and widens its view, and FixedUpdate pushes along the
 * input direction. When the slide timer runs out, sliding turns into crawling, which keeps the
 * same push. Releasing the key stands the player up unless an upward raycast finds a Ground-tagged
 * ceiling; once the player leaves that ceiling, the slide ends on its own.
 */
using UnityEngine;

public class new_sliding : MonoBehaviour
{
    private CapsuleCollider colider;
    private float originalheight;
    public float reduceheight;

    [Header("References")]
    public Transform orientation;
    public cameramovement cum;
    public kołysanie ko;
    public kołysanie ko2;
    public Transform player;
    private Rigidbody rb;
    private playermovement pm;
    public Transform slidingCam;
    public Transform cam;
    public Transform originalCam;

    [Header("Sliding")]
    public float maxSlideTime;
    public float slideForce;
    private float slideTimer;
    public float maxDistance;

    private bool isdown;

    public float slideYScale;       
    private float startYScale;

    [Header("Input")]
    public KeyCode slideKey = KeyCode.LeftControl;
    private float horizontalInput;
    private float verticalInput;

    public bool crawling;
    public bool sliding;

    /// <summary>
    /// Starts true and becomes false only while the upward raycast hits a Ground collider.
    /// </summary>
    private bool canGetup=true;
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        pm = GetComponent<playermovement>();
        startYScale = player.localScale.y;
        colider = GetComponent<CapsuleCollider>();
        originalheight = colider.height;
    }

    private void Update()
    {
        horizontalInput = Input.GetAxisRaw("Horizontal");
        verticalInput = Input.GetAxisRaw("Vertical");

        if (Input.GetKeyDown(slideKey))
        {
            if (horizontalInput != 0 || verticalInput != 0)
            {
                if (pm.underwater==false)
                {
                    startSlide();
                }
            }
        }

        if (Input.GetKeyUp(slideKey))
        {
            if (sliding || crawling)
             {
                if (canGetup==true)
                {
                    stopSlide();
                }
            }
        }

        RaycastHit hit;
        // A hit on something not tagged Ground changes neither flag.
        if (Physics.Raycast(transform.position, transform.up, out hit, maxDistance) && hit.collider.CompareTag("Ground"))
        {
            canGetup = false;
            isdown = false;
        }
        if ( !Physics.Raycast(transform.position, transform.up, out hit, maxDistance))
        {
            canGetup = true;
            // isdown is false only after a frame under a Ground ceiling, so this stops the slide
            // once, on the first frame the way up is clear.
            if (!isdown)
            {
                if (crawling || sliding)
                {
                    stopSlide(); 
                }
            }
            isdown= true;
            
        }
    } 
    private void FixedUpdate()
    {
        if (sliding || crawling)
        {
            slidingMovement();
        }
    }
    private void startSlide()
    {
        sliding = true;
        // A height of 2 with reduceheight 0.5 gives 1; stopSlide restores the height saved in
        // Start.
        colider.height = originalheight * reduceheight;
        rb.AddForce(Vector3.down * 5f, ForceMode.Impulse);
        slideTimer = maxSlideTime;
        cum.DoFov(90f);
        ko.DoTilte(7);  
        ko2.DoTilte(14);
        cam.transform.position = slidingCam.position;
    }
    private void slidingMovement()
    {
        Vector3 inputDirection = orientation.forward * verticalInput + orientation.right * horizontalInput;
    
        rb.AddForce(inputDirection.normalized * slideForce, ForceMode.Force);

        // This runs from FixedUpdate, where Time.deltaTime is the fixed step, so maxSlideTime is
        // counted in seconds.
        slideTimer -= Time.deltaTime;

        if (slideTimer <= 0)
        {
            crawling = true;
            sliding = false;
            
        }
    }
    private void stopSlide()
    {
        colider.height = originalheight;
        cum.DoFov(80f);
        ko.DoTilte(0);
        ko2.DoTilte(0);
        cam.transform.position = originalCam.position;
        sliding = false;
        crawling = false;
    }
}
