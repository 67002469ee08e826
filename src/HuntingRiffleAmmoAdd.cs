/*
 * Hunting rifle ammo pickup: on contact with the player it adds 5 rounds unless the count is
 * exactly 20, then destroys itself.
 */
using UnityEngine;

public class HuntingRiffleAmmoAdd : MonoBehaviour
{
    public Ammo a;
    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.tag == "player" && a.huntingriffleammo != 20)
        {
            Addhntrammo();
        }
    }
    void Addhntrammo()
    {
        a.huntingriffleammo += 5;
        Destroy(gameObject);
    }
}
