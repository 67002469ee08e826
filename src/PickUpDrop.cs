/*
 * Lets the player carry, drop and throw physics objects and press buttons. E casts a ray forward:
 * a Pickable hit becomes HeldObject, a Button or EndButton hit calls its Button component, and
 * with something held E drops it. T throws the held object. While something is held, moveObject
 * pulls its Rigidbody toward HoldArea every frame. DropObject and ThrowObject restore its physics
 * settings and clear HeldObject.
 */
using UnityEngine;

public class PickUpDrop : MonoBehaviour
{
    [Header("pickUpSettings")]
    [SerializeField] private Transform HoldArea;
    private GameObject HeldObject;
   
    [Header("PhysicsParameters")]
    [SerializeField] private float PickupRange = 5.0f;
    [SerializeField] private float PickUpForce = 150.0f;
    [SerializeField] private float PickUpForce2 = 150.0f;
    public bool holding;
    Rigidbody heldobjectRB;
    Button button;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            if(HeldObject == null)
            {
                RaycastHit hit;
                // TransformDirection(Vector3.forward) equals transform.forward, so the ray follows
                // this object's facing and stops at PickupRange.
                if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, PickupRange))
                {
                    if (hit.collider.CompareTag("Pickable"))
                    {
                        holding = true;
                        PickUpObject(hit.transform.gameObject);
                    }
                    if (hit.collider.CompareTag("Button"))
                    {

                        PressButton(hit.transform.gameObject);
                    }
                    if (hit.collider.CompareTag("EndButton"))
                    {

                        PressEndButton(hit.transform.gameObject);
                    }
                }
                
            }
            else
            {
                DropObject();
                holding = false;
                
            }
        }
        // holding is recomputed from HeldObject here, which clears it again when a Pickable hit
        // had no Rigidbody.
        if(HeldObject == null)
        {
            holding = false;
        }
        else if (Input.GetKeyDown(KeyCode.T) && HeldObject != null)
        {
            ThrowObject();
            holding = false;


        }

        if(HeldObject != null)
        {
            moveObject();
        }
    }

    void moveObject()
    {
        // The pull grows with the offset like a spring, and drag 10 from PickUpObject damps it.
        // With PickUpForce2 150, an object 0.5 units away gets 75 units of force this frame.
        if(Vector3.Distance(HeldObject.transform.position, HoldArea.position) > 0.0f)
        {
            Vector3 movetoPoint = (HoldArea.position - HeldObject.transform.position);
            heldobjectRB.AddForce(movetoPoint * PickUpForce2);
        }
        // Beyond 6 units the object is released, and the check in Update clears holding on the
        // next frame.
        if (Vector3.Distance(HeldObject.transform.position, HoldArea.position) > 6.0f)
        {
            DropObject();
        }
    }

    void PickUpObject(GameObject pickObj)
    {
        if (pickObj.GetComponent<Rigidbody>())
        {
            heldobjectRB = pickObj.GetComponent<Rigidbody>();
            heldobjectRB.useGravity = false;
            heldobjectRB.drag = 10;
            // Gravity is off and rotation frozen while carried; both drop paths restore gravity,
            // drag 1 and no constraints.
            heldobjectRB.constraints =RigidbodyConstraints.FreezeRotation;

            HeldObject = pickObj; 
        }

    }
    void PressButton(GameObject pickObj)
    {
        if (pickObj.GetComponent<Button>())
        {
            button = pickObj.GetComponent<Button>();
            button.OpenDoor();
        }

    }
    void PressEndButton(GameObject pickObj)
    {
        if (pickObj.GetComponent<Button>())
        {
            button = pickObj.GetComponent<Button>();
            button.Endlevel();
        }

    }
    void DropObject()
    {
        heldobjectRB.useGravity = true;
        heldobjectRB.drag = 1;
        heldobjectRB.constraints = RigidbodyConstraints.None;
        HeldObject  = null;
    }

    void ThrowObject()
    {
        heldobjectRB.useGravity = true;
        heldobjectRB.drag = 1;
        heldobjectRB.constraints = RigidbodyConstraints.None;
        HeldObject.transform.parent = null;
        heldobjectRB.AddForce(transform.forward * PickUpForce, ForceMode.Impulse);
        HeldObject = null;
    }
}
