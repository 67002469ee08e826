/*
 * Holds the player's ammo counts, each starting at its cap, and lowers any count above its cap
 * back down once per frame. Pickups add freely and rely on that clamp.
 */
using UnityEngine;

public class Ammo : MonoBehaviour
{
    public int grenades = 50;
    public int rockets = 25;
    public int shootgunsheels = 50;
    public int riffleammo = 200;
    public int pistolammo = 200;
    public int huntingriffleammo = 20;
    public int minigunAmmo = 200;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Only upper bounds are enforced. For example, riffleammo at 180 plus a 50-round pickup
        // reads 230 until this Update sets it to 200.
        if(grenades > 50)
        {
            grenades = 50;
        }
        if(rockets > 25)
        {
            rockets = 25;
        }
        if(shootgunsheels > 50)
        {
            shootgunsheels = 50;
        }
        if(riffleammo > 200)
        {
            riffleammo = 200;
        }
        if(pistolammo > 200)
        {
            pistolammo = 200;
        }
        if(huntingriffleammo > 20)
        {
            huntingriffleammo = 20;
        }
        if(minigunAmmo > 200)
        {
            minigunAmmo = 200;
        }
    }
}
