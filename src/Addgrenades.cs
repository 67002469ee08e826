/*
 * Grenade pickup: on contact with the player it adds 15 grenades unless the count is exactly 50,
 * then destroys itself.
 */
using UnityEngine;

public class Addgrenades : MonoBehaviour
{
    public Ammo a;
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.tag == "player" && a.grenades != 50)
        {
            AddGrenades1();
        }
    }
    void AddGrenades1()
    {
        a.grenades += 15;
        Destroy(gameObject);
    }
}
