/*
 * Pickup that, on any contact with the player, adds a large amount to six ammo counts and destroys
 * itself; Ammo.Update then trims each count to its cap.
 */
using UnityEngine;

public class MaxAmmo : MonoBehaviour
{
    public Ammo a;
    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.tag == "player")
        {
            AddAll();
        }
    }
    void AddAll()
    {
        // Destroy only takes effect at the end of the frame, so every addition below still runs.
        // minigunAmmo is left unchanged.
        a.rockets += 25;
        Destroy(gameObject);
        a.riffleammo += 200;
        Destroy(gameObject);
        a.grenades += 50;
        Destroy(gameObject);
        a.huntingriffleammo += 25;
        Destroy(gameObject);
        a.shootgunsheels += 50;
        Destroy(gameObject);
        a.pistolammo += 200;
        Destroy(gameObject);
    }
}
