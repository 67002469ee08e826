/*
 * Rocket pickup: on contact with the player it adds 10 rockets unless the count is exactly 25,
 * then destroys itself.
 */
using UnityEngine;

public class AddRockets : MonoBehaviour
{
    public Ammo a;
    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.tag == "player" && a.rockets != 25)
        {
            AddRockets1();
        }
    }
    void AddRockets1()
    {
        a.rockets += 10;
        Destroy(gameObject);
    }
}
