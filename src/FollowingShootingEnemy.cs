/*
 * Drives a ranged enemy that chases its target on the NavMesh and fires spread volleys from its
 * gun tips in turn. It wakes when a ray toward the target first hits a player-tagged collider, or
 * when it takes damage. After waking, Attack loops on attackCooldown, and each round it sets
 * shooting and launches an Attack2 burst of timeShooting volleys. Update steers the agent, and
 * when shooting is set it starts PainState2, whose pain flag holds the enemy still for Cooldown
 * seconds. ApplyDamage handles death, gibbing and random flinches, and HangeTarget can swap the
 * target for a nearby tagged enemy.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FollowingShootingEnemy : MonoBehaviour
{
    /// <summary>
    /// Current target. It starts as the object tagged player and may be replaced by HangeTarget or
    /// by the retargeting in Update.
    /// </summary>
    private Transform player;
    public Transform[] patrolPoints;
    public GameObject bulletPrefab;
    public Transform[] gunTip;
    public GameObject gibEffectPrefab;
    public GameObject EnergyPrefab;
    public GameObject HealthPrefab;
    public float detectionRange = 10f;
    public float attackRange = 5f;
    public float attackCooldown = 2f;
    public float shootCooldown = 2f;
    /// <summary>
    /// Seconds that PainState2 keeps pain set, which pauses movement while the enemy fires.
    /// </summary>
    public float Cooldown = 2f;
    public float moveSpeed = 3f;
    public float painStateChance = 0.2f;
    public float bulletSpeed = 10f;
    public float fireRate = 1f;
    public float spreadAngle = 10f; // Angle between all bullets in a shot

    public int bulletsPerShot = 5;
    public int numberOfPieces = 10;
    public int numberOfEPieces = 10;
    public float gibSpreadAngle = 30f;
    public float gibSpeed = 5f;
    private bool Dead;
    private bool isAttacking;
    public NavMeshAgent enemy;
    public LayerMask ground, whatisplayer;
    private bool alreadyGibed;
    public float health;
    public Vector3 walkpoint;
    bool walkpointSet;
    public float walkpointrange;
    public Transform muzzleFlashGunTips;
    public AudioClip shootSound;
    public GameObject muzzleFlashPrefab;
    private AudioSource audioSource;
    public int gibSpawnRadius;
    public GameObject goresound;
    bool pain;
    bool hanged;
    /// <summary>
    /// Radius of the per-frame CheckSphere against the whatisplayer layers; while a matching
    /// collider is inside it, Update stops steering toward the target.
    /// </summary>
    public float attackrange;
    public bool playerInAttackRange;
    public Image HealthBar;
    public TextMeshProUGUI bossHealth2;
    public bool boss;
    bool Activated;
    public GameObject bossHealth;
    /// <summary>
    /// Overkill margin. The body bursts once health reaches -triggerGib, so a value of 50 means
    /// health -50 or lower.
    /// </summary>
    public float triggerGib;
    /// <summary>
    /// Health at Start, used as the full value of the boss bar.
    /// </summary>
    private float maxHealth;


    /// <summary>
    /// Transforms tagged Enemy, Enemy2 or Enemy3 found by sphere casts; these are the candidates
    /// for a new target.
    /// </summary>
    private List<Transform> hitObjects = new List<Transform>();
    public float sphereRadius = 1f;
    private BoxCollider boxCollider;

    public GameObject enemy1;
    private bool shooting;
    /// <summary>
    /// Set once the run animation starts so Update does not restart it each frame; it is cleared
    /// after each volley.
    /// </summary>
    private bool running;
    /// <summary>
    /// Keeps Update from starting PainState2 more than once per shooting phase; PainState2 clears
    /// it when its wait ends.
    /// </summary>
    private bool stopped;
    public AudioSource audio1;
    public AudioClip wakeUp;
    public AudioClip attack;
    public AudioClip idle;
    public AudioClip death;
    /// <summary>
    /// Index into gunTip for the next volley, advanced round robin.
    /// </summary>
    private int currentguntip;
    /// <summary>
    /// Volleys per burst. Attack2 counts this field down, and timeShooting2 keeps the configured
    /// value so each round can refill it.
    /// </summary>
    public int timeShooting;
    private int timeShooting2;
    public bool CanGloryKill;
    public string KillName;
    public float KillTime;
    private void Start()
    {
        // Requires an active object tagged player in the scene when this runs.
        player = GameObject.FindWithTag("player").transform;

        audioSource = GetComponent<AudioSource>();
        enemy = GetComponent<NavMeshAgent>();
        StartCoroutine(EnemyLogic());
        maxHealth = health;
        boxCollider = GetComponent<BoxCollider>();
        timeShooting2 = timeShooting;


        

    }

    IEnumerator EnemyLogic()
    {
        while (true)
        {
            // isAttacking is never cleared in this class, so once the enemy is awake this loop
            // only yields.
            if (!isAttacking)
            {
                RaycastHit hit;
                // The ray stops at the first collider within detectionRange. If that collider is
                // not tagged player, the view is blocked and Idle holds the agent still; a ray
                // that hits nothing changes nothing.
                if (Physics.Raycast(transform.position, (player.position - transform.position).normalized, out hit, detectionRange))
                {
                    if (hit.collider.CompareTag("player"))
                    {
                        isAttacking = true;
                        StartCoroutine(Attack());
                        enemy1.GetComponent<Animator>().Play("run");
                        if (wakeUp != null)
                        {
                            audio1.PlayOneShot(wakeUp);
                        }
                    }
                    else
                    {
                        StartCoroutine(Idle());
                    }
                }
            }

            yield return null;
        }
    }


    /// <summary>
    /// Mathf.Lerp clamps its factor, so this returns the slider value limited to 0–1: 1.4 gives 1
    /// and 0.3 gives 0.3.
    /// </summary>
    private float MapSliderValueToVolume(float sliderValue)
    {
      
        float minVolume = 0f;
        float maxVolume = 1f;

       
        
        return Mathf.Lerp(minVolume, maxVolume, sliderValue);
    }
    void Update()
    {
        // Inside attackrange no new destination is set, and the agent keeps its last one.
        if (isAttacking && !Dead && !pain && player != null && !playerInAttackRange)
        {
            if (!shooting)
            {
           
                enemy.SetDestination(player.position);

                if (!running)
                {
                    enemy1.GetComponent<Animator>().Play("run"); // Ensure "run" animation is not playing if shooting
                    running = true;
                }
            }
        }
        
        if (isAttacking && !Dead)
        {
            // Replays the idle clip whenever the source falls silent, so it fills the gaps between
            // other clips.
            if (!audio1.isPlaying)
            {
                if (idle != null)
                {
                    audio1.PlayOneShot(idle);
                }
            }
        }
        if (shooting)
        {
            if (!stopped)
            {
                StartCoroutine(PainState2());
                stopped = true;
            }  
        }
        // This is computed after the chase check above, so that check reads the previous frame's
        // result.
        playerInAttackRange = Physics.CheckSphere(transform.position, attackrange, whatisplayer);
        if (Dead)
        {
            // Untagging takes the corpse out of tag checks, such as the Enemy, Enemy2 and Enemy3
            // tests in the sphere casts.
            if (gameObject.tag != "Untagged") gameObject.tag = "Untagged";
        }
        if (boss && isAttacking && health >= 0 && !Dead)
        {

            if(bossHealth!=null) bossHealth.SetActive(true);
        }
        else if (boss && isAttacking && Dead)
        {
             if (bossHealth != null) bossHealth.SetActive(false);
        }
        if (boss && isAttacking)
        {
            // For example, 150 health out of 300 fills half the bar and shows 150/300.
            HealthBar.fillAmount = health / maxHealth;
           bossHealth2.text = health.ToString() + "/" + maxHealth.ToString();
        }

        if (hanged)
        {
            // Runs every frame while retargeting is on. The list is not deduplicated, so a
            // transform seen on many frames is more likely to be picked.
            RaycastHit[] hits = Physics.SphereCastAll(transform.position, sphereRadius, transform.forward, Mathf.Infinity);

            // Check each hit
            foreach (RaycastHit hit in hits)
            {
                if ((hit.collider.CompareTag("Enemy2") || hit.collider.CompareTag("Enemy") || hit.collider.CompareTag("Enemy3")) && hit.transform != transform)
                {

                    hitObjects.Add(hit.transform);

                }

            }
            // Destroyed targets are dropped; with none left the enemy keeps no target.
            hitObjects.RemoveAll(t => t == null);
            // A random candidate replaces the target only when the current target is gone.
            if (player == null && hitObjects.Count >= 1)
            {
                int randomIndex = Random.Range(0, hitObjects.Count);
                Transform randomObject = hitObjects[randomIndex];
                player = randomObject;
            }
        }
    }

    IEnumerator Attack()
    {
        StopCoroutine("Idle");

        // Only death ends this loop, because isAttacking stays set.
        while (isAttacking && !Dead)
        {
            yield return new WaitForSeconds(attackCooldown);
            // Setting shooting halts chasing in Update and starts PainState2 there; Attack2 clears
            // it after a volley.
            shooting = true; 
            if (!Dead)
            {
                enemy1.GetComponent<Animator>().Play("attack");
            }
            // A flinch still in progress when the wait ends skips this round's burst.
            if (!pain)
            {
                // Every Attack2 counts down this same field, so refilling it also lengthens any
                // burst still running.
                timeShooting = timeShooting2;
                StartCoroutine(Attack2());
            }
            
            
        }



    }
    IEnumerator Attack2()
    {
       
        // For example, timeShooting 3 and shootCooldown 2 fire volleys 2, 4 and 6 seconds after
        // the burst starts.
        while (timeShooting > 0)
        {
            yield return new WaitForSeconds(shootCooldown);
            if (isAttacking && !Dead)
            {

                if (attack != null)
                {
                    audio1.PlayOneShot(attack);
                }
                transform.LookAt(player);
                gunTip[currentguntip].LookAt(player);
                Shoot();
                
                shooting = false;
                running = false;
                // Two tips alternate 0, 1, 0. gunTip needs at least one entry.
                currentguntip = (currentguntip + 1) % gunTip.Length;
                timeShooting--;
            }
           
        }
       
    }

    void Shoot()

    {
        if (shootSound != null)
        {
            audioSource.PlayOneShot(shootSound);
        }
        if (muzzleFlashPrefab != null)
        {
            Transform shootPoint = muzzleFlashGunTips; // make sure this is the end of your weapon
            GameObject muzzleFlash = Instantiate(muzzleFlashPrefab, shootPoint.position, shootPoint.rotation * Quaternion.Euler(0, 180f, 0));
            muzzleFlash.transform.parent = shootPoint; // make the muzzle flash a child of the gun tip so it follows the gun tip
            Destroy(muzzleFlash, 0.1f); // destroy the muzzle flash after 0.1 seconds
        }

        // Each bullet gets its own random pitch and yaw within ±spreadAngle of the tip's facing,
        // so a value of 10 gives a cone up to 20 degrees across.
        for (int i = 0; i < bulletsPerShot; i++)
        {
            float randomXAngle = Random.Range(-spreadAngle, spreadAngle);
            float randomYAngle = Random.Range(-spreadAngle, spreadAngle);
            Quaternion randomOffset = Quaternion.Euler(randomXAngle, randomYAngle, 0);

            Transform gunTipToUse = gunTip[currentguntip];

            GameObject bullet = Instantiate(bulletPrefab, gunTipToUse.position, gunTipToUse.rotation * randomOffset);
            // The bullet prefab needs a Rigidbody. Its speed is set directly along the rotated
            // forward.
            bullet.GetComponent<Rigidbody>().velocity = bullet.transform.forward * bulletSpeed;
        }
    }


    public void ApplyDamage(float amount)
    {
        // Taking Abs means -25 and 25 both remove 25 health.
        health -= Mathf.Abs(amount);

        if (!isAttacking)
        {
            isAttacking = true;
            StartCoroutine(Attack());
           if(wakeUp!=null) audio1.PlayOneShot(wakeUp);
            
        }

        // The Dead guard makes the death steps run once; later hits only lower health further.
        if (health <= 0 && !Dead)
        {
            Dead = true;
            StartCoroutine(Idle());
            // As a trigger, the collider no longer blocks other bodies.
            boxCollider.isTrigger = true;
           
            enemy1.GetComponent<Animator>().Play("death");
            if (death != null)
            {
                audio1.PlayOneShot(death);
            }
        }
        // For example, with triggerGib 50, a hit of 80 on 20 health leaves -60 and bursts the
        // body, while a hit that ends at -30 only kills.
        if (health <= -triggerGib && !alreadyGibed)
        {
            TriggerGibEffect();

            Destroy(gameObject);
        }
        // Random.value lies in 0–1, so painStateChance 0.2 flinches on about one hit in five. The
        // roll happens on every hit, dead or not.
        if (Random.value <= painStateChance)
        {
            StartCoroutine(PainState());
            if (!shooting)
            {
                enemy1.GetComponent<Animator>().Play("pain");
            }
            
        }
    }


    private void TriggerGibEffect()
    {
        Destroy(Instantiate(goresound, transform.position, Quaternion.identity), 4f);
        alreadyGibed = true;
        if (bossHealth != null)
        {
            bossHealth.SetActive(false);
        }

        for (int i = 0; i < numberOfPieces; i++)
        {

            GameObject gibPiece = Instantiate(gibEffectPrefab, transform.position, transform.rotation);
            Destroy(gibPiece, 10f);
        }

        for (int i = 0; i < numberOfEPieces; i++)
        {
            Vector3 randomOffset = transform.position + (Random.onUnitSphere * gibSpawnRadius);
            // Velocity points straight up, tilted up to ±gibSpreadAngle per axis, and is halved
            // below, so gibSpeed 5 launches at 2.5.
            Vector3 velocity = Quaternion.Euler(Random.Range(-gibSpreadAngle, gibSpreadAngle), Random.Range(-gibSpreadAngle, gibSpreadAngle), Random.Range(-gibSpreadAngle, gibSpreadAngle)) * Vector3.up * gibSpeed;
            Vector3 randomTorque = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));

            GameObject energy = Instantiate(EnergyPrefab, randomOffset, Quaternion.identity); // Set spawn rotation to zero

            energy.GetComponent<Rigidbody>().velocity = velocity / 2f;

            Destroy(energy, 30f);
        }
        // Health pickups also use numberOfPieces for their count, and like energy they last 30
        // seconds.
        for (int i = 0; i < numberOfPieces; i++)
        {
            Vector3 randomOffset = transform.position + (Random.onUnitSphere * gibSpawnRadius);
            Vector3 velocity = Quaternion.Euler(Random.Range(-gibSpreadAngle, gibSpreadAngle), Random.Range(-gibSpreadAngle, gibSpreadAngle), Random.Range(-gibSpreadAngle, gibSpreadAngle)) * Vector3.up * gibSpeed;
            Vector3 randomTorque = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));

            GameObject health = Instantiate(HealthPrefab, randomOffset, Quaternion.identity); // Set spawn rotation to zero

            health.GetComponent<Rigidbody>().velocity = velocity / 2f;

            Destroy(health, 30f);
        }
    }

    IEnumerator Idle()
    {
        StopCoroutine("Attack");

        // Making the agent's own position its destination halts it.
        enemy.SetDestination(transform.position);
        yield return null;

    }

    IEnumerator PainState()
    {
        // Pain blocks chasing in Update and new bursts in Attack for half a second.
        StartCoroutine(Idle());
        pain = true;
        yield return new WaitForSeconds(.5f);
        // If death came during the flinch, the death pose and trigger collider are applied again
        // instead of resuming the run.
        if (Dead != true)
        {
            pain = false;
            StopCoroutine(Idle());
            if (!shooting)
            {
                enemy1.GetComponent<Animator>().Play("run");
            }
        }
        else
        {

            boxCollider.isTrigger = true;
            enemy1.GetComponent<Animator>().Play("death");
        }
    }
    IEnumerator PainState2()
    {

        StartCoroutine(Idle());
        pain = true;
        // If Cooldown outlasts attackCooldown, the next Attack round still sees pain set and
        // starts no burst.
        yield return new WaitForSeconds(Cooldown);
        stopped = false;
        if (Dead != true)
        {
            pain = false;
            StopCoroutine(Idle());

            enemy1.GetComponent<Animator>().Play("run");
        }
        else
        {

            boxCollider.isTrigger = true;
            enemy1.GetComponent<Animator>().Play("death");
        }
    }
    public void HangeTarget()
    {
        // Searches only once; after that, hanged turns on the retargeting in Update.
        if (!hanged)
        {
            RaycastHit[] hits = Physics.SphereCastAll(transform.position, sphereRadius, transform.forward, Mathf.Infinity);

            // Check each hit
            foreach (RaycastHit hit in hits)
            {
                if ((hit.collider.CompareTag("Enemy2") || hit.collider.CompareTag("Enemy") || hit.collider.CompareTag("Enemy3")) && hit.transform != transform)
                {

                    hitObjects.Add(hit.transform);

                }


            }
            // With no candidates, the current target is kept.
            if (hitObjects.Count >= 1)
            {

                int randomIndex = Random.Range(0, hitObjects.Count);
                Transform randomObject = hitObjects[randomIndex];
                player = randomObject;
            }

            hanged = true;
        }
    }
}
