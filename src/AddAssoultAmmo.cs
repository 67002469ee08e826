/*
 * Configurable ammo pickup: it finds the player's Ammo by the "player" tag on start, and when the
 * player touches it, it adds a fixed amount to one ammo type and destroys itself. The flags set in
 * the inspector choose the type.
 */
using UnityEngine;

public class AddAssoultAmmo : MonoBehaviour
{
    private Ammo a;
    public bool assoult;
    public bool HNTRAmmo;
    public bool Pistol;
    public bool shotgun;

    // Start is called before the first frame update
    void Start()
    {
       GameObject player = GameObject.FindWithTag("player");
       a = player.GetComponent<Ammo>();
    }

    void OnCollisionEnter(Collision collision)
    {
        // Flags are tried in order, and the first flag whose count is not exactly at its cap wins.
        // For example, with assoult and Pistol both set and riffleammo at 200, the player gets
        // pistol ammo.
        if(collision.collider.tag == "player" && a.riffleammo != 200 && assoult == true)
        {
            AddAssoultAmmo1();
        }
        else if(collision.collider.tag == "player" && a.huntingriffleammo != 20 && HNTRAmmo == true)
        {
            AddHNTRAmmo1();
        }
        else if(collision.collider.tag == "player" && a.pistolammo != 200 && Pistol == true)
        {
            AddpistolAmmo1();
        }
        else if(collision.collider.tag == "player" && a.shootgunsheels != 50 && shotgun == true)
        {
            AddShellsAmmo1();
        }
    }
    void AddAssoultAmmo1()
    {
        a.riffleammo += 50;
        Destroy(gameObject);
    }
    void AddHNTRAmmo1()
    {
        a.huntingriffleammo += 5;
        Destroy(gameObject);
    }
    void AddShellsAmmo1()
    {
        a.shootgunsheels += 15;
        Destroy(gameObject);
    }
    void AddpistolAmmo1()
    {
        a.pistolammo += 25;
        Destroy(gameObject);
    }
}
