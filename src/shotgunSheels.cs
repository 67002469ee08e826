/*
 * Shotgun shell pickup: on contact with the player it adds 15 shells unless the count is exactly
 * 50, then destroys itself.
 */
using UnityEngine;

public class shotgunSheels : MonoBehaviour
{
    public Ammo a;
    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.tag == "player" && a.shootgunsheels != 50)
        {
            AddShootgun();
        }
    }
    void AddShootgun()
    {
        a.shootgunsheels += 15;
        Destroy(gameObject);
    }
}
