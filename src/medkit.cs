/*
 * Runs a world pickup that reacts when a collider tagged player touches it. Each enabled flag is
 * checked in turn, and a matching branch adds health, armour, energy, ammo or a weapon to
 * components found on the player in Start. It then shows a message, spawns prefabrykatObiektu for
 * two seconds and destroys this object. Several flags can be on at once, and every matching branch
 * runs in the same collision, because Destroy only takes effect after the current update loop.
 * Between collisions, Update spins the pickup, wears a deska down from bullet hits and slides some
 * pickups toward a nearby player.
 */
using UnityEngine;

public class medkit : MonoBehaviour
{
    public float HealthAmount;
    PlayerStatsUi playerStats;
    Ammo ammo;
    gunshwith Gunswitch;
    public bool isBow;
    public GameObject prefabrykatObiektu;

    /// <summary>
    /// Weapon flags: each enables a named child under the player's gun holder through AddWeapon
    /// and, on first pickup, switches the gun switcher to a fixed slot index.
    /// </summary>
    public bool isSword;
    public bool isbassoult;
    public bool Howdah;
    public bool ismortar;
    public bool isriveter1;
    public bool isminigun;
    public bool isMinigun2;
    public bool isAutoShotgun;
    public bool isLeverRiffle;
    public bool isassoultRiffle2;
    public bool ishntr;
    public bool iseagle1;
    public bool isshotgun1;
    public bool issingle1887;
    public bool isdb2;
    public bool isdb1;
    public bool isdoubleLevel;
    public bool isegleholder;
    public bool isdouble1887;
    /// <summary>
    /// Stat, power-up and ammo flags; the stat and ammo kinds are refused when the player's value
    /// sits at the limit checked in OnCollisionEnter.
    /// </summary>
    public bool ArmourPickUp;
    public bool smallArmour;
    public bool HealthPickUp;
    public bool Smallhealth;
    public bool EnergyPickUp;
    public bool fastShooting;
    public bool slowTime;
    /// <summary>
    /// Marks a breakable object that takes bullet damage and does not spin in Update.
    /// </summary>
    public bool deska;
    public bool Key;
    public bool assoult;
    public bool HNTRAmmo;
    public bool Pistol;
    public bool shotgun;
    public Transform playerT;
    public Rigidbody rb;
    /// <summary>
    /// Axis and speed of the idle spin. The target angle is this axis times Time.time times
    /// predkoscObracania, so -1 turns one degree per second in the negative direction.
    /// </summary>
    public Vector3 kierunekObracania = Vector3.up;
    public float predkoscObracania = -1f;
    /// <summary>
    /// Energy and small health pickups closer to the player than followDistance slide toward it at
    /// moveSpeed units per second.
    /// </summary>
    public float followDistance = 5f;
    public float moveSpeed = 2f;
    /// <summary>
    /// This pickup's own durability, not the player's. deskuj takes 50 per bullet hit and Update
    /// destroys the object at 0 or below, so 100 breaks on the second hit.
    /// </summary>
    int Health =100;
    /// <summary>
    /// Reference value for the top-up in AddHealth and AddArmour. It is reduced in place there, and
    /// that happens only once, because the object is destroyed in the same call.
    /// </summary>
    float fullAmount = 100f;



    private void OnCollisionEnter(Collision collision)
    {

        // The string comparison is exact and case-sensitive, so only colliders tagged exactly
        // "player" trigger pickups.
        if (collision.collider.tag == "player")
        {
            

            // HealthPickUp is accepted up to 100 health and Smallhealth up to 200. The small kit
            // can therefore push health past 100, because AddHealth's top-up applies to
            // HealthPickUp only.
            if (HealthPickUp && playerStats.health <= 100)
            {
                AddHealth();
                playerStats.DisplayText("you got the Health");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
            }
            if (Smallhealth&& playerStats.health <= 200)
            {
                AddHealth();
                playerStats.DisplayText("you got the Health");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
            }
            // Armour and energy pickups are refused only at exactly 100. smallArmour, or armour
            // below 51, adds the full HealthAmount in AddArmour.
            if (ArmourPickUp && playerStats.Armour != 100)
            {
               AddArmour();
                playerStats.DisplayText("you got the Armour");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
            }
            if (smallArmour && playerStats.Armour != 100)
            {
                AddArmour();
                playerStats.DisplayText("you got the Armour");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
            }
            if (EnergyPickUp && playerStats.Energy != 100)
            {
               AddEnergy();
                playerStats.DisplayText("you got the Energy");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
            }
            // Power-ups set a flag on PlayerStatsUi with no limit check. The effect spawned after
            // Destroy still reads this transform, because destruction is deferred.
            if (fastShooting)
            {
                Destroy(this.gameObject);
                playerStats.Fast = true;
                playerStats.DisplayText("you got the Adrenaline");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
            }
            // Key only consumes itself and spawns the effect; nothing is recorded on the player
            // here.
            if (Key)
            {
                Destroy(this.gameObject);
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
            }
            if (slowTime)
            {
                Destroy(this.gameObject);
                playerStats.SlowTime = true;
                playerStats.DisplayText("you got the Clock");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
            }
            // collision.transform is the root for AddWeapon's child path, so that path must
            // resolve from the object that touched the pickup.
            Transform player = collision.transform;
            if (isSword)
            {
                // The sword gets no ammo, slot switch, message or effect; it is only enabled.
                AddWeapon(player, "sword1");
                Destroy(this.gameObject);
            }

            // rifles
           
            if (isbassoult)
            {
                // Single-weapon pattern: owning the gun already turns the pickup into ammo,
                // otherwise the switcher jumps to its slot. The ownership flag is set afterwards,
                // so the switch happens only on the first pickup. AddWeapon runs every time but
                // changes nothing once the weapon is active.
                if (playerStats.hasbassoult)
                {
                    ammo.riffleammo += 25;
                }
                else
                {
                    Gunswitch.SwitchToSlot(9);
                }

                playerStats.hasbassoult = true;
                AddWeapon(player, "bassoultr");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the big assoult Riffle");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
            }
            if (isBow)
            {
                if (playerStats.hasBow)
                {
                    // The bow refills riffleammo, the same pool the assault rifles use.
                    ammo.riffleammo += 25;
                }
                else
                {
                    Gunswitch.SwitchToSlot(20);
                }
                playerStats.hasBow = true;
                AddWeapon(player, "bow");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Energy Bow");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation),2);

            }
            if (Howdah)
            {
                // Dual-wield progression, traced. The first pickup finds neither flag and selects
                // slot 1. The second finds hasoneHowdah, switches to slot 2 and enables the double
                // holder. From the third on hasDoubleHowdah is set, so 4 pistol rounds are added
                // and no slot changes.
                if (playerStats.hasDoubleHowdah)
                {
                    ammo.pistolammo += 4;
                }
                if (playerStats.hasoneHowdah)
                {
                    if (!playerStats.hasDoubleHowdah)
                    {
                        Gunswitch.SwitchToSlot(2);
                    }
                    
                    AddWeapon(player, "doublehowdahHolder (1)");
                    playerStats.hasDoubleHowdah=true;
                }
                else
                {
                    Gunswitch.SwitchToSlot(1);
                }
                playerStats.hasoneHowdah = true;
                // The single holder is enabled on every path; after the first pickup this call
                // finds it already active.
                AddWeapon(player, "howdahHolder");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Pistol");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
            }
            if (ismortar)
            {
                if (playerStats.hasmortar)
                {
                    // Duplicate mortars refill grenades; the riveter below refills rockets with 5.
                    ammo.grenades += 10;
                }
                else
                {
                    Gunswitch.SwitchToSlot(13);
                }
                playerStats.hasmortar = true;
                AddWeapon(player, "mortar");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Grenade Louncher");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);

            }
            if (isriveter1)
            {
                if (playerStats.hasRiveter)
                {
                    ammo.rockets += 5;
                }
                else
                {
                    Gunswitch.SwitchToSlot(14);
                }
                playerStats.hasRiveter = true;
                AddWeapon(player, "riveter1");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Rocket Louncher");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);

            }
            if (isminigun)
            {
                if (playerStats.hasMinigun)
                {
                    // This minigun shares pistolammo, while Minigun2 uses its own minigunAmmo
                    // pool.
                    ammo.pistolammo += 30;
                }
                else
                {
                    Gunswitch.SwitchToSlot(16);
                }
                playerStats.hasMinigun = true;
                AddWeapon(player, "minigun");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Minigun");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);

            }
            if (isMinigun2)
            {
                if (playerStats.hasMinigun2)
                {
                    ammo.minigunAmmo += 30;
                }
                else
                {
                    Gunswitch.SwitchToSlot(17);
                }
                playerStats.hasMinigun2 = true;
                AddWeapon(player, "Minigun2");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Big Minigun");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);

            }
            if (isAutoShotgun)
            {
                if (playerStats.hasAutoshotgun)
                {
                    ammo.shootgunsheels += 10;
                }
                else
                {
                    Gunswitch.SwitchToSlot(15);
                }
                playerStats.hasAutoshotgun = true;
                AddWeapon(player, "AutoShotgun");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Auto Shotgun");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);

            }
            if (isLeverRiffle)
            {
                // Same two-step progression as Howdah. The first lever rifle selects slot 18; the
                // second selects slot 19 and enables doubleLevel; each later one adds 5 hunting
                // rounds.
                if (playerStats.hasDoubleLever)
                {
                    ammo.huntingriffleammo += 5;
                }
                if (playerStats.hasone1888)
                {
                    if (!playerStats.hasDoubleLever)
                    {
                        Gunswitch.SwitchToSlot(19);
                    }
                    
                    AddWeapon(player, "doubleLevel");
                    playerStats.hasDoubleLever = true;
                }
                else
                {
                    Gunswitch.SwitchToSlot(18);
                }
                playerStats.hasone1888 = true;
                AddWeapon(player, "LeverRiffle");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Lever Riffle");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);

            }
            if (isassoultRiffle2)
            {
                if (playerStats.hasAssoultriffle)
                {
                    ammo.riffleammo += 25;
                }
                else
                {
                    Gunswitch.SwitchToSlot(8);
                } 
                playerStats.hasAssoultriffle = true;
                AddWeapon(player, "assoultRiffle2");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the assoult Riffle");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);

            }
            if (ishntr)
            {
                if (playerStats.hasHntr)
                {
                    ammo.huntingriffleammo += 5;
                }
                else
                {
                    Gunswitch.SwitchToSlot(10);
                }
                playerStats.hasHntr = true;
                AddWeapon(player, "hntr");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Hunting Riffle");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
            }

            //pistols

            
            if (iseagle1)
            {
                // The eagle follows the dual pattern with slots 3 and 4, and adds 20 pistol rounds
                // once both are owned.
                if (playerStats.hasDoubleEagle)
                {
                    ammo.pistolammo += 20;
                }
                if (playerStats.hasOneEagle)
                {
                    if (!playerStats.hasDoubleEagle)
                    {
                        Gunswitch.SwitchToSlot(4);
                    }
                    
                    AddWeapon(player, "egleholder");
                    playerStats.hasDoubleEagle = true;
                }
                else
                {
                    Gunswitch.SwitchToSlot(3);
                } 
                playerStats.hasOneEagle = true;
                AddWeapon(player, "eagle1");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the big pistol");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);

            }
            if (isshotgun1)
            {
                if (playerStats.hasShotgun)
                {
                    ammo.shootgunsheels += 10;
                }
                else
                {
                    Gunswitch.SwitchToSlot(5);
                }
                playerStats.hasShotgun = true;
                AddWeapon(player, "shotgun1");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Shotgun");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
            }
            if (issingle1887)
            {
                // The 1887 uses slots 6 and 7 and adds 10 shells once both are owned.
                if (playerStats.hasDouble1887)
                {
                    ammo.shootgunsheels += 10;
                }
                if (playerStats.hasone1887)
                {
                    if (!playerStats.hasDouble1887)
                    {
                        Gunswitch.SwitchToSlot(7);
                    }
                    AddWeapon(player, "double1887");
                    playerStats.hasDouble1887 = true;
                }
                else
                {
                    Gunswitch.SwitchToSlot(6);
                }
                playerStats.hasone1887 = true;
                AddWeapon(player, "single1887");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Lever Shotgun");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);

            }
            if (isdb2)
            {
                if (playerStats.hasDb2)
                {
                    // Both super shotguns share shootgunsheels with the other shotguns, at 10
                    // shells per duplicate pickup.
                    ammo.shootgunsheels += 10;
                }
                else
                {
                    Gunswitch.SwitchToSlot(11);
                }

                playerStats.hasDb2 = true;
                AddWeapon(player, "db2");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Super Shotgun");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);

            }
            if (isdb1)
            {
                if (playerStats.hasDB1)
                {
                    ammo.shootgunsheels += 10;
                }
                else
                {
                    Gunswitch.SwitchToSlot(12);
                }

                playerStats.hasDB1 = true;
                AddWeapon(player, "db1");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the Weak Super Shotgun");
                Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);

            }





            



            // These flags enable the second-hand holders directly. They set no ownership flag,
            // change no slot and spawn no effect, and they show the same message text as the big
            // assoult Riffle pickup.
            if (isdoubleLevel)
            {
                AddWeapon(player, "doubleLevel");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the big assoult Riffle");
            }
            if (isegleholder)
            {
                AddWeapon(player, "egleholder");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the big assoult Riffle");
            }
            if (isdouble1887)
            {
                AddWeapon(player, "double1887");
                Destroy(this.gameObject);
                playerStats.DisplayText("you got the big assoult Riffle");
            }

            //ammo 
            if (ammo.riffleammo != 200 && assoult)
            {
                AddAssoultAmmo1();
            }
            if (ammo.huntingriffleammo != 20 && HNTRAmmo)
            {
                AddHNTRAmmo1();
            }
            if (ammo.pistolammo != 200 && Pistol)
            {
                AddpistolAmmo1();
            }
            if (ammo.shootgunsheels != 50  && shotgun)
            {
                AddShellsAmmo1();
            }









           


        }
            // Bullet hits matter only for deska objects, and the damage goes to this pickup's own
            // Health.
            if (collision.collider.tag == "bullet")
            {
                if (deska)
                {
                    deskuj();
                }
                
            }
        

    }

    private void Update()
    {
        // A worn-down deska is removed here rather than in deskuj, so it disappears on the first
        // Update after Health reaches 0.
        if(Health <= 0)
        {

            Destroy(this.gameObject);
        }
        if (!deska)
        {
            // The target angle grows with Time.time, and lerping by deltaTime each frame makes the
            // rotation trail that target rather than snap to it.
            Quaternion docelowaRotacja = Quaternion.Euler(kierunekObracania * Time.time * predkoscObracania);
            transform.rotation = Quaternion.Lerp(transform.rotation, docelowaRotacja, Time.deltaTime);
        }

        float distance = Vector3.Distance(transform.position, playerT.position);

        if(distance < followDistance)
        {
            // Only energy and small health pickups are drawn in, and only while the matching stat
            // is below 100 energy or 200 health. The y component is zeroed so they slide
            // horizontally. Example: moveSpeed 2 at 60 fps moves about 0.033 units per frame.
            if (EnergyPickUp && playerStats.Energy < 100)
            {
                Vector3 moveDir = (playerT.position - transform.position).normalized * moveSpeed * Time.deltaTime;
                rb.MovePosition(transform.position + new Vector3(moveDir.x, 0, moveDir.z));
            }
            if (Smallhealth && playerStats.health < 200)
            {
                Vector3 moveDir = (playerT.position - transform.position).normalized * moveSpeed * Time.deltaTime;
                rb.MovePosition(transform.position + new Vector3(moveDir.x, 0, moveDir.z));
            }
                

        }


        }

    // Start is called before the first frame update
    void Start()
    {
        // Znajdź gracza po nazwie obiektu
        GameObject playerObject = GameObject.Find("player");
        // The components come from the object named player and playerT from the object tagged
        // player; these are separate lookups and can resolve to different objects.
        playerStats = playerObject.GetComponent<PlayerStatsUi>();
        ammo = playerObject.GetComponent<Ammo>();
        Gunswitch = playerObject.GetComponent<gunshwith>();
        
        playerT = GameObject.FindWithTag("player").transform;
        
    }

    private void AddWeapon(Transform player, string name)
    {
        // Transform.Find walks the slash path one child name at a time and returns null if any
        // level is missing, in which case AddWeapon does nothing.
        Transform gunTransform = player.transform.Find("sliding animation/recoiloncamera/cam holder/Main Camera/gunsHolder/guns/" + name);
        if (gunTransform != null)
        {
            GameObject weapon = gunTransform.gameObject;
            if (weapon != null) 
            {
                HasWeapon hasWeapon= weapon.GetComponent<HasWeapon>();
                // Only an inactive weapon is switched on, so repeated pickups of an owned gun
                // leave it unchanged here.
                if (hasWeapon != null && !hasWeapon.IsWeaponActive)
                {
                    Debug.Log("zebrano bron " + name);
                    hasWeapon.IsWeaponActive = true;
                }
               
            }
        }
    }
    void AddHealth()
    {
        // At 51 or more the gain is whatever tops the value up to 100, e.g. 70 gives 30, and none
        // above 100; below 51 the Inspector HealthAmount is added.
        if(playerStats.health >= 51 && HealthPickUp)
        {
            // fullAmount is reduced in place and HealthAmount overwritten, so this branch yields
            // the top-up only on its first use, which is also its last because the object is
            // destroyed below.
            HealthAmount = Mathf.Max(0f, fullAmount -= playerStats.health);
            
            playerStats.health += HealthAmount;
            
        }
        else
        {
            playerStats.health += HealthAmount;
        }
        Destroy(this.gameObject);

    }
    void AddArmour()
    {
        if (playerStats.Armour >= 51 && ArmourPickUp)
        {
            // Example: armour 80 with ArmourPickUp makes fullAmount 100 - 80 = 20, so armour ends
            // at 100. Armour 40 falls to the else branch and gains the Inspector HealthAmount
            // instead.
            HealthAmount = Mathf.Max(0f, fullAmount -= playerStats.Armour);
            
            playerStats.Armour += HealthAmount;
           
        }
        else
        {
            playerStats.Armour += HealthAmount;
        }
        Destroy(this.gameObject);

    }
    void AddEnergy()
    {
        // Energy always gains the full HealthAmount with no top-up, so a pickup accepted at 90 can
        // take Energy above 100.
        playerStats.Energy+= HealthAmount;
        Destroy(this.gameObject);

    }

    void deskuj()
    {
        Health -= 50;
    }
    /// <summary>
    /// Each ammo method spawns the effect, adds a fixed amount and destroys the pickup: 50 rifle, 5
    /// hunting, 15 shells, 25 pistol.
    /// </summary>
    void AddAssoultAmmo1()
    {
        Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
        ammo.riffleammo += 50;
       Destroy(this.gameObject);
    }
    void AddHNTRAmmo1()
    {
        Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
        ammo.huntingriffleammo += 5;
        Destroy(this.gameObject);
    }
    void AddShellsAmmo1()
    {
        Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
        ammo.shootgunsheels += 15;
        Destroy(this.gameObject);
    }
    void AddpistolAmmo1()
    {
        Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2);
        ammo.pistolammo += 25;
        Destroy(this.gameObject);
    }
}
