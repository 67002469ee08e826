/*
 * Shrinks the player's capsule collider and pushes the body forward when Left Control is pressed
 * while W is held, then restores full height when Left Control is released. Start caches the
 * components and starting height that both Sliding and GoUp rely on.
 */
using UnityEngine;

public class sliding : MonoBehaviour
{
    private Rigidbody rig;
    private CapsuleCollider colider;

    private float originalheight;
    public float slideSpeed = 50f;
    public float reduceheight;  
   
    void Start()
    {
        colider = GetComponent<CapsuleCollider>();
        rig = GetComponent<Rigidbody>();
        originalheight = colider.height;
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.LeftControl) && Input.GetKey(KeyCode.W)) {
            Sliding();
        }
        else if (Input.GetKeyUp(KeyCode.LeftControl)) {
            GoUp();
        }
    }

    void Sliding()  {
        // reduceheight scales the cached height, so a height of 2 with reduceheight 0.5 gives 1.
        colider.height = originalheight*reduceheight;
        rig.AddForce(transform.forward*slideSpeed, ForceMode.Impulse);
    }

    void GoUp()  {
        colider.height = originalheight;

    }
}
