/*
 * Drives a ranged enemy that, once awake, moves between random nearby ground points and fires a
 * spread volley from one gun tip at each stop. It wakes when a ray toward the target first hits a
 * player-tagged collider, or when it takes damage. Update walks the agent to walkpoint while
 * shooting is clear. Arriving within half a unit starts Attack, which sets shooting, waits
 * attackCooldown and hands off to Attack2. Attack2 waits shootCooldown, fires, and one second
 * later ResetWalkpoint clears the flags so a new point is picked. Damage can kill, burst the body
 * or cause a short flinch.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class enemy2 : MonoBehaviour
{
    /// <summary>
    /// Current target: the player-tagged object until HangeTarget swaps in a nearby enemy.
    /// </summary>
    private Transform player;
    public Transform[] patrolPoints;
    public GameObject gibEffectPrefab;
    public GameObject EnergyPrefab;
    public GameObject HealthPrefab;
    public GameObject bulletPrefab;
    public Transform gunTip;

    public float detectionRange = 10f;
    public float attackRange = 5f;
    public float attackCooldown = 2f;
    public float shootCooldown = 2f;
    public float moveSpeed = 3f;
    public float rotationSpeed = 5f;
    private List<Transform> hitObjects = new List<Transform>();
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
    private bool alreadyGibed;
    private bool isAttacking;
    public NavMeshAgent enemy;
    public LayerMask ground, whatisplayer;
    public float health;
    /// <summary>
    /// Next stop, chosen by searchwalkpoint; walkpointSet marks it valid.
    /// </summary>
    public Vector3 walkpoint;
    bool walkpointSet;
    public float walkpointrange;
    public Transform muzzleFlashGunTips;
    public AudioClip shootSound;
    public GameObject muzzleFlashPrefab;
    private AudioSource audioSource;
    public float sphereRadius = 1f;
    public int gibSpawnRadius;
    public GameObject goresound;
    bool pain;
    bool hanged;
    public float walkingTime;
    public bool TimerOut;
    private BoxCollider boxCollider;
    public GameObject enemy1;
    /// <summary>
    /// Here shooting means holding position. Attack sets it, and it keeps Update from steering to
    /// walkpoint until ResetWalkpoint clears it.
    /// </summary>
    private bool shooting;
    private bool running;
    /// <summary>
    /// Marks that the current walkpoint has already started Attack.
    /// </summary>
    private bool stopped;
    /// <summary>
    /// While set, Update turns the body to the target, from the end of attackCooldown until a
    /// volley fires.
    /// </summary>
    private bool attacking;
    public float triggerGib;

    public AudioSource audio1;
    public AudioClip wakeUp;
    public AudioClip attack;
    public AudioClip idle;
    public AudioClip death;
    public bool CanGloryKill;
    public string KillName;
    public float KillTime;
    private void Start()
    {
        // Requires an active object tagged player in the scene when this runs.
        player = GameObject.FindWithTag("player").transform;

        audioSource = GetComponent<AudioSource>();
        // The agent is fetched first: a blocked first look runs Idle, which stops the agent, at once.
        enemy = GetComponent<NavMeshAgent>();
        StartCoroutine(EnemyLogic());
        boxCollider = GetComponent<BoxCollider>();
    }

    IEnumerator EnemyLogic()
    {
        while (true)
        {
            if (!isAttacking)
            {
                RaycastHit hit;
                // The ray stops at the first collider within detectionRange; anything other than a
                // player-tagged collider counts as blocked.
                if (Physics.Raycast(transform.position, (player.position - transform.position).normalized, out hit, detectionRange))
                {
                    if (hit.collider.CompareTag("player"))
                    {
                        isAttacking = true;
                        StartCoroutine(Attack());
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
    IEnumerator Attack()
    {
        StopCoroutine("Idle");
        shooting = true;
        // When attackCooldown is under 2 seconds, the CancelInvoke below removes this call before
        // it runs.
        Invoke("Timer", 2f);
        if (walkpointSet)
        {
            enemy1.GetComponent<Animator>().Play("run");

        }
        else
        {
            Debug.Log("Walkpoint not set");
        }
        yield return new WaitForSeconds(attackCooldown);
        attacking = true;
        // Idle's stop by name does not reach this coroutine, so the attack pose is skipped after
        // a death or flinch during the wait.
        if (!Dead && !pain) enemy1.GetComponent<Animator>().Play("attack");
        StartCoroutine(Attack2());
        CancelInvoke("Timer");


    }
    IEnumerator Attack2()
    {

        // With the defaults, a stop lasts about 5 seconds: 2 s attackCooldown, 2 s shootCooldown,
        // then 1 s before a new walkpoint.
        yield return new WaitForSeconds(shootCooldown);
        // A flinch or death during the wait skips the volley, but the walkpoint reset below still
        // runs.
        if (isAttacking && !Dead && !pain)
        {
            if (attack != null)
            {
                audio1.PlayOneShot(attack);
            }
            // Only the gun tip is aimed here; Update turns the body while attacking is set.
            gunTip.LookAt(player);
            Shoot();
            running = false;
            attacking = false;
        }

        Invoke("ResetWalkpoint", 1f); // Call ResetWalkpoint after 1 second

    }

    private void ResetWalkpoint()
    {
        // Clearing these three flags restarts the cycle: a new point is searched, walking resumes,
        // and the next arrival can start Attack.
        walkpointSet = false;
        shooting = false;
        stopped = false;

    }
    private void Timer()
    {
        TimerOut = false;
    }

    void Shoot()

    { // shooting logic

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

            GameObject bullet = Instantiate(bulletPrefab, gunTip.position, gunTip.rotation * randomOffset);
            bullet.GetComponent<Rigidbody>().velocity = bullet.transform.forward * bulletSpeed;
        }
    }

    void searchwalkpoint()
    {
        // calculate a random point in range


        float randomZ = Random.Range(-walkpointrange, walkpointrange);
        // Offsets are uniform in ±walkpointrange on X and Z, so a value of 10 picks a point in a
        // 20 by 20 square at the enemy's current height.
        float randomX = Random.Range(-walkpointrange, walkpointrange);
        walkpoint = new Vector3(transform.position.x + randomX, transform.position.y, transform.position.z + randomZ);

        // The point counts only if ground-layer geometry lies within 2 units below it. Otherwise
        // walkpointSet stays false and Update tries again next frame.
        if (Physics.Raycast(walkpoint, -transform.up, 2f, ground))

        {
            walkpointSet = true;
        }
    }

    IEnumerator Idle()
    {
        StopCoroutine("Attack");
        enemy.SetDestination(transform.position);
        yield return null;
    }

    public void ApplyDamage(float amount)
    {
        // Taking Abs means -25 and 25 both remove 25 health.
        health -= Mathf.Abs(amount);

        // Damage wakes the enemy even without line of sight.
        if (!isAttacking)
        {
            isAttacking = true;
            StartCoroutine(Attack());
            if (wakeUp != null)
            {
                audio1.PlayOneShot(wakeUp);
            }
        }

        // The Dead guard makes the death steps run once.
        if (health <= 0 && !Dead)
        {
            Dead = true;
            StartCoroutine(Idle());
            boxCollider.isTrigger = true;
            enemy1.GetComponent<Animator>().Play("death");
            if (death != null)
            {
                audio1.PlayOneShot(death);
            }
        }

        // For example, with triggerGib 50, a hit of 80 on 20 health leaves -60 and bursts the
        // body.
        if (health <= -triggerGib && !alreadyGibed)
        {
            TriggerGibEffect();

            Destroy(gameObject);
        }
        // Roughly painStateChance of hits flinch; the pain animation plays even mid-shot.
        if (Random.value <= painStateChance)
        {
            StartCoroutine(PainState());
            enemy1.GetComponent<Animator>().Play("pain");
        }
    }

    private void TriggerGibEffect()
    {
        Destroy(Instantiate(goresound, transform.position, Quaternion.identity), 4f);
        // Set before spawning, so a second hit in the same frame cannot burst the body again.
        alreadyGibed = true;
        // Spawn gib pieces
        for (int i = 0; i < numberOfPieces; i++)
        {

            GameObject gibPiece = Instantiate(gibEffectPrefab, transform.position, transform.rotation);
            Destroy(gibPiece, 10f);
        }

        for (int i = 0; i < numberOfEPieces; i++)
        {
            Vector3 randomOffset = transform.position + (Random.onUnitSphere * gibSpawnRadius);
            // Velocity points straight up, tilted up to ±gibSpreadAngle per axis, then halved, so
            // gibSpeed 5 launches at 2.5.
            Vector3 velocity = Quaternion.Euler(Random.Range(-gibSpreadAngle, gibSpreadAngle), Random.Range(-gibSpreadAngle, gibSpreadAngle), Random.Range(-gibSpreadAngle, gibSpreadAngle)) * Vector3.up * gibSpeed;
            Vector3 randomTorque = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));

            GameObject energy = Instantiate(EnergyPrefab, randomOffset, Quaternion.identity); // Set spawn rotation to zero

            energy.GetComponent<Rigidbody>().velocity = velocity / 2f;

            Destroy(energy, 30f);
        }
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

    IEnumerator PainState()
    {
        // Pain blocks the walk in Update and the volley in Attack2 for half a second.
        pain = true;
        StartCoroutine(Idle());
        yield return new WaitForSeconds(.5f);
        // If death came during the flinch, the death pose and trigger collider are applied again.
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
            if (hitObjects.Count >= 1)
            {

                int randomIndex = Random.Range(0, hitObjects.Count);
                Transform randomObject = hitObjects[randomIndex];
                player = randomObject;
            }

            hanged = true;
        }
    }

    void Update()
    {

        if (attacking)
        {
            if (!Dead)
            {
                transform.LookAt(player);
            }
        }
        if (isAttacking && !Dead && !pain && player != null)
        {
            if (!shooting) // Check if not in shooting state
            {
                // The destination is walkpoint, not the target, so the enemy repositions rather
                // than chases.
                enemy.SetDestination(walkpoint);

                if (!running)
                {
                    enemy1.GetComponent<Animator>().Play("run");
                    // Ensure "run" animation is not playing if shooting
                    running = true;
                }
            }

        }
        if (isAttacking && !Dead)
        {
            // Replays the idle clip whenever the source falls silent.
            if (!audio1.isPlaying)
            {
                if (idle != null)
                {
                    audio1.PlayOneShot(idle);
                }
            }
        }
        // Searches every frame until a valid point is found, even before the enemy wakes.
        if (!walkpointSet)
        {
            searchwalkpoint();
        }
        // Uses full 3D distance, height included. This check does not require isAttacking, but
        // Attack2 fires only when isAttacking is set.
        if ((transform.position - walkpoint).magnitude < 0.5f && !stopped)
        {
            StartCoroutine(Attack());

            stopped = true;

        }
        if (hanged)
        {
            // Destroyed targets are dropped; with none left the enemy keeps no target.
            hitObjects.RemoveAll(t => t == null);
            // Retargeting runs before this frame's sweep below, so newly found enemies become
            // candidates from the next frame.
            if (player == null && hitObjects.Count >= 1)
            {
                int randomIndex = Random.Range(0, hitObjects.Count);
                Transform randomObject = hitObjects[randomIndex];
                player = randomObject;
            }

        }

        if (Dead)
        {
            // Untagging takes the corpse out of the Enemy, Enemy2 and Enemy3 tag checks.
            if (gameObject.tag != "Untagged") gameObject.tag = "Untagged";
        }
        if (hanged)
        {
            // The list is not deduplicated, so a transform seen on many frames is more likely to
            // be picked.
            RaycastHit[] hits = Physics.SphereCastAll(transform.position, sphereRadius, transform.forward, Mathf.Infinity);

            // Check each hit
            foreach (RaycastHit hit in hits)
            {
                if ((hit.collider.CompareTag("Enemy2") || hit.collider.CompareTag("Enemy") || hit.collider.CompareTag("Enemy3")) && hit.transform != transform)
                {

                    hitObjects.Add(hit.transform);

                }

            }
        }
    }
}
