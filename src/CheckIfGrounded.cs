using UnityEngine;

/// <summary>
/// Trigger that sets the parent's isGrounded when touching objects tagged Ground.
/// </summary>
public class CheckIfGrounded : MonoBehaviour
{
    playermovement po;
    int grounds;
    void Start()
    {
        po = GetComponentInParent<playermovement>();
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Ground"))
        {
            grounds++;
            po.isGrounded = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        // Only leaving the last Ground collider touched clears the flag.
        if (other.gameObject.tag.Equals("Ground") && --grounds == 0)
        {
            po.isGrounded = false;
        }
    }
}
