using UnityEngine;

/// <summary>
/// Trigger that sets the parent's isGrounded when touching objects tagged Ground.
/// </summary>
public class CheckIfGrounded : MonoBehaviour
{
    playermovement po;
    void Start()
    {
        po = GetComponentInParent<playermovement>();
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Ground"))
        {
            po.isGrounded = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        // Leaving any single Ground collider clears the flag even if another one is still touched.
        if (other.gameObject.tag.Equals("Ground"))
        {
            po.isGrounded = false;
        }
    }
}
