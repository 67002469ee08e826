/*
 * Keeps the parent player's isGrounded flag in step with trigger overlaps by counting how many
 * Ground-tagged colliders are touched at once.
 */
using UnityEngine;

public class CheckIfGrounded : MonoBehaviour
{
    playermovement pm;
    int grounds;
    void Start()
    {
        pm = GetComponentInParent<playermovement>();
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Ground"))
        {
            // Each Ground collider is counted, so entering two floor pieces and leaving one leaves
            // the count at 1 and the flag true.
            grounds++;
            pm.isGrounded = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        // Only leaving the last Ground collider touched clears the flag.
        if (other.gameObject.tag.Equals("Ground") && --grounds == 0)
        {
            pm.isGrounded = false;
        }
    }
}
