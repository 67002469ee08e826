/*
 * Left Shift starts a dash that spends one charge and 5 energy. The dash drives the rigidbody
 * forward at a fixed speed for dashDistance divided by dashSpeed seconds and widens the field of
 * view while it lasts. When the charges reach 0, a coroutine refills them to the starting count
 * after one second.
 */
using System.Collections;
using UnityEngine;

public class dashing : MonoBehaviour
{
    public float dashDistance = 5f;
    public float dashSpeed = 20f;
    public float dashCooldown = 60f;

    public bool isDashing = false;
    private bool delaying;
    private Vector3 dashDirection;
    private float dashStartTime;
    private float lastDashTime;

    public float maxDashes;
    public float maxDashes2;

    private PlayerStatsUi playerStats;
     
    private Rigidbody rb;
    public cameramovement co;
    private void Start()
    {
        rb = GetComponent<Rigidbody>();  
        playerStats = GetComponent<PlayerStatsUi>();

        // Keeps the starting charge count for Reload to restore.
        maxDashes2 = maxDashes;
    }

    private void Update()
    {
        if (maxDashes == 0)
        {
            // delaying stops Update from starting a second Reload while one is already waiting.
            if (delaying == false)
            {
                StartCoroutine(Reload());
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.LeftShift) && !isDashing && playerStats.Energy >= 5)
            {
                maxDashes--;
                playerStats.Energy -= 5;
                dashDirection = transform.forward;
                StartDash();
            }
        } 

        if (isDashing)
        {
            rb.velocity = dashDirection * dashSpeed;

            // With the defaults, 5 / 20 gives a 0.25 second dash, and the velocity is overwritten
            // every frame until then.
            if (Time.time - dashStartTime >= dashDistance / dashSpeed)
            {
                StopDash();
            }
        }
       
         
    }

    private void StartDash()
    {
         isDashing = true;
         dashStartTime = Time.time;
         lastDashTime = dashStartTime;
        co.DoFov(90f);
         
    }
    private void StopDash()
    {
        isDashing = false;
        co.DoFov(80);
    }
    IEnumerator Reload()
    {
        delaying = true;

        yield return new WaitForSeconds(1);
        maxDashes = maxDashes2;
        delaying = false;
    }
}
