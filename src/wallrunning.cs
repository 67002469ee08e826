using UnityEngine;

/// <summary>
/// Sets playermovement.wallrunning while the player is off the ground with a wall to its left or
/// right, and clears it otherwise.
/// </summary>
public class wallrunning : MonoBehaviour
{
    public LayerMask whatIsWall;
    public float wallCheckDistance = 1f;
    private playermovement pm;

    void Start()
    {
        pm = GetComponent<playermovement>();
    }

    void Update()
    {
        bool wallRight = Physics.Raycast(transform.position, transform.right, wallCheckDistance, whatIsWall);
        bool wallLeft = Physics.Raycast(transform.position, -transform.right, wallCheckDistance, whatIsWall);
        pm.wallrunning = !pm.isGrounded && (wallLeft || wallRight);
    }
}
