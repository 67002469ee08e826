/*
 * Launches whatever collides with it: that body's velocity is zeroed, then an impulse of
 * jumppadspeed along its own up axis is applied.
 */
using UnityEngine;

public class jumppad : MonoBehaviour
{

    public float jumppadspeed;
    GameObject player;

    private void OnCollisionEnter(Collision collision)
    {
        player = collision.gameObject;
        Jump();
    }

    private void Jump()
    {
        Rigidbody rb = player.GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
        rb.AddForce(player.transform.up * jumppadspeed,ForceMode.Impulse);
    }
}
