/*
 * Pistol ammo pickup: on contact with the player it adds 35 unless pistolammo is exactly 200, then
 * destroys itself.
 */
using UnityEngine;

public class AddGunAmmo : MonoBehaviour
{
    public Ammo a;

    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.tag == "player" && a.pistolammo != 200)
        {
            AddPistol();
        }
    }
    void AddPistol()
    {
        a.pistolammo += 35;
        Destroy(gameObject);
    }
}
