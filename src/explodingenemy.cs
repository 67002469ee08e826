/*
 * Moves a body toward a target each physics step while facing it. When it touches an object tagged
 * player, it pushes every nearby rigidbody away, spawns an effect and removes itself.
 */
using UnityEngine;

public class explodingenemy : MonoBehaviour
{
    public Transform target;
    public float speed=2f;
    Rigidbody rig;
    public float explosionforce = 5f;
    public float radius = 5f;
    public GameObject explosioneffect;
    private void Start()
    {
        rig = GetComponent<Rigidbody>();
    }
    private void FixedUpdate()
    {
       // MoveTowards limits each step to speed times the fixed step, so the body never overshoots
       // the target.
       Vector3 newpos= Vector3.MoveTowards(transform.position,target.position,speed*Time.fixedDeltaTime);
        rig.MovePosition(newpos);
        transform.LookAt(target);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "player")
        {
            Explode();
        }
    }
    void Explode()
    {
        Collider[] objectstoblow=Physics.OverlapSphere(transform.position,radius);
        foreach (Collider obj in objectstoblow) 
        {
            Rigidbody rigidbody = obj.GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                // An upwards modifier of 1 adds lift to the push, and the force fades with
                // distance up to radius.
                rigidbody.AddExplosionForce(explosionforce, transform.position, radius, 1f, ForceMode.Impulse);
            }


        }
        Instantiate(explosioneffect,transform.position,transform.rotation);
        Destroy(gameObject);

        Debug.Log("player damaged");
    }
}
