/*
 * An enemy that wakes when it sees the player, chases on a NavMeshAgent, attacks in melee, and
 * dies or bursts into gibs and pickups. EnemyLogic checks line of sight each frame until the enemy
 * is engaged. Attack then loops on a cooldown while Update steers the agent and recomputes the
 * attack range. ApplyDamage handles waking, death, gibbing, pain and the weeping-angel reveal. The
 * shared Dead, pain and isAttacking flags decide which of these may move the agent, and
 * isAttacking is never cleared here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RunningEnemy : MonoBehaviour
{

    private Transform player;
    public Transform[] patrolPoints;
    /// <summary>
    /// The sight distance for the raycast in EnemyLogic; beyond it the enemy neither wakes nor
    /// idles.
    /// </summary>
    public float detectionRange = 10f;
    public float attackrange;
    public float attackCooldown = 2f;
    public bool playerInAttackRange;
    private bool isAttacking;
    public GameObject gibEffectPrefab;
    public GameObject EnergyPrefab;
    public GameObject HealthPrefab;
    private bool alreadyGibed;
    private bool Dead;
    public float moveSpeed = 3f;
    public UnityEngine.AI.NavMeshAgent enemy;
    public LayerMask ground, whatisplayer;
    public float health;
    /// <summary>
    /// The chance per hit, from 0 to 1, of entering the pain state; 0.2 means about one hit in
    /// five.
    /// </summary>
    public float painStateChance = 0.2f;
    public Vector3 walkpoint;
    bool walkpointSet;
    public float walkpointrange;
    public int numberOfPieces = 10;
    public int numberOfEPieces = 10;
    public float gibSpreadAngle = 30f;
    public float gibSpeed = 5f;
    public int gibSpawnRadius;
    public GameObject goresound;
    public float maxDistance;
    public int damage;
    private bool pain;
    private FlickeringLights Flickering;
    public bool weepingAngel;
    public GameObject enemy1;
    private bool running;
    private BoxCollider boxCollider;
    private bool shown;
    /// <summary>
    /// The overkill needed for gibbing: with 50, health must fall to -50 or lower.
    /// </summary>
    public float triggerGib;
    public AudioSource audio1;
    public AudioSource audio2;
    public AudioClip WeepingA;
    public AudioClip wakeUp;
    public AudioClip attack;
    public AudioClip idle;
    public AudioClip jumpscare;
    public AudioClip death;
    public bool CanGloryKill;
    public string KillName;
    public float KillTime;

    void Start()
    {
        player = GameObject.FindWithTag("player").transform;
        Flickering = player.GetComponentInChildren<FlickeringLights>();
        // The agent is fetched first: a blocked first look runs Idle, which stops the agent, at once.
        enemy = GetComponent<UnityEngine.AI.NavMeshAgent>();
        StartCoroutine(EnemyLogic());
        enemy1.GetComponent<Animator>().Play("run");
        boxCollider = GetComponent<BoxCollider>();
    }

    IEnumerator EnemyLogic()
    {

        while (true)
        {
            if (!isAttacking)
            {
                RaycastHit hit;
                // The ray is cast toward the player, so it reports whatever blocks the line of
                // sight first; a miss, with the player beyond detectionRange, changes nothing.
                if (Physics.Raycast(transform.position, (player.position - transform.position).normalized, out hit, detectionRange))
                {

                    if (hit.collider.CompareTag("player"))
                    {
                        isAttacking = true;
                        StartCoroutine(Attack());

                        // Weeping angels start both the wake sound and their own clip on the
                        // second channel.
                        if (weepingAngel)
                        {
                            audio2.loop = true;
                            audio1.PlayOneShot(wakeUp);
                            audio2.PlayOneShot(WeepingA);
                        }
                        else if (wakeUp != null)
                        {
                            audio1.PlayOneShot(wakeUp);
                        }
                    }
                    else
                    {
                        // Something else blocks the view, so the agent is halted in place.
                        StartCoroutine(Idle());
                    }
                }
            }
            yield return null;
        }
    }

    private void Update()
    {
        // Chasing is suspended while the player is in reach or the enemy is dead or in pain,
        // leaving the agent where Attack or Idle stopped it.
        if (isAttacking && !playerInAttackRange && !Dead && !pain)
        {
            enemy.SetDestination(player.position);
        }

        if (isAttacking && !Dead)
        {

            if (!audio2.isPlaying && weepingAngel)
            {
                audio2.PlayOneShot(WeepingA);
            }

            if (!audio1.isPlaying && idle != null)
            {
                audio1.PlayOneShot(idle);
            }

        }

        // Attack clears running when the player leaves reach, so the run animation is replayed
        // here once.
        if (!running && !Dead)
        {
            enemy1.GetComponent<Animator>().Play("run");
            running = true;
        }
        // This is recomputed every frame, so the sphere test replaces whatever the collision
        // callbacks set.
        playerInAttackRange = Physics.CheckSphere(transform.position, attackrange, whatisplayer);

        if (Dead == true && gameObject.tag != "Untagged")
        {
            gameObject.tag = "Untagged";
        }

    }
    private IEnumerator FlickerActive()
    {
        Flickering.flickering = true;
        yield return new WaitForSeconds(2);
        Flickering.flickering = false;
    }
    IEnumerator Attack()
    {

        StopCoroutine("Idle");
        if (weepingAngel)
        {
            StartCoroutine(FlickerActive());
        }
        // Ends only on death, since isAttacking stays true once set.
        while (isAttacking && !Dead)
        {
            if (playerInAttackRange && !pain)
            {
                enemy1.GetComponent<Animator>().Play("attack");
                if (attack != null)
                {
                    audio1.PlayOneShot(attack);
                }

                RaycastHit hit;
                // Uses the facing from before this iteration's LookAt, so the hit check follows
                // the previous turn toward the player.
                if (Physics.Raycast(transform.position, transform.forward, out hit, maxDistance) && hit.collider.CompareTag("player"))
                {
                    hit.transform.gameObject.GetComponent<PlayerStatsUi>().ApplyDamage(damage);
                }
                Debug.Log("Attacking!");
                // Setting the destination to the current position halts the agent during the
                // swing.
                enemy.SetDestination(transform.position);
                transform.LookAt(player);
            }

            yield return new WaitForSeconds(attackCooldown);
            if (!playerInAttackRange)
            {
                running = false;
            }
        }
    }


    public void ApplyDamage(float amount)
    {
        // Abs makes negative amounts damaging too: an amount of -15 removes 15 health.
        health -= Mathf.Abs(amount);


        // Being shot wakes an idle enemy even without line of sight.
        if (!isAttacking)
        {
            isAttacking = true;
            StartCoroutine(Attack());
            if (wakeUp != null)
            {
                audio1.PlayOneShot(wakeUp);
            }
        }


        if (health <= 0 && !Dead)
        {
            Dead = true;
            StartCoroutine(Idle());
            enemy1.GetComponent<Animator>().Play("death");
            // As a trigger, the box no longer collides physically, so the body stops blocking
            // movement.
            boxCollider.isTrigger = true;
            if (death != null)
            {
                audio1.PlayOneShot(death);
            }

        }



        // This is checked after the death block, so one large hit can both kill and gib.
        // alreadyGibed stops a second burst before Destroy takes effect at the end of the frame.
        if (health <= -triggerGib && !alreadyGibed)
        {
            TriggerGibEffect();
            Destroy(gameObject);
        }

        // Rolled on every hit, dead or not; for a dead enemy, PainState replays the death pose
        // afterward.
        if (Random.value <= painStateChance)
        {
            StartCoroutine(PainState());
            enemy1.GetComponent<Animator>().Play("pain");
        }

        if (weepingAngel && !shown)
        {
            enemy1.GetComponent<MeshRenderer>().enabled = true;
            audio1.PlayOneShot(jumpscare);
            shown = true;

        }

    }
    void TriggerGibEffect()
    {
        // The sound object outlives the enemy and removes itself after 4 s; the debris goes after
        // 10 s and the pickups after 30 s.
        Destroy(Instantiate(goresound, transform.position, Quaternion.identity), 4.0f);
        alreadyGibed = true;

        for (int i = 0; i < numberOfPieces; i++)
        {
            Destroy(Instantiate(gibEffectPrefab, transform.position, transform.rotation), 10.0f);
        }

        for (int i = 0; i < numberOfEPieces; i++)
        {
            Vector3 spawnPosition = transform.position + Random.onUnitSphere * gibSpawnRadius;
            // The up vector is tilted by a random angle within ±gibSpreadAngle on each axis,
            // scaled by gibSpeed and then halved, so gibSpeed 5 gives 2.5 units per second.
            Vector3 gibVelocity = Quaternion.Euler(
            Random.Range(-gibSpreadAngle, gibSpreadAngle),
            Random.Range(-gibSpreadAngle, gibSpreadAngle),
            Random.Range(-gibSpreadAngle, gibSpreadAngle)) * Vector3.up * gibSpeed;
            Vector3 gibRotation = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
            GameObject energy = Instantiate(EnergyPrefab, spawnPosition, Quaternion.identity);
            energy.GetComponent<Rigidbody>().velocity = gibVelocity / 2;
            Destroy(energy, 30);
        }

        for (int i = 0; i < numberOfPieces; i++)
        {
            Vector3 spawnPosition = transform.position + Random.onUnitSphere * gibSpawnRadius;
            Vector3 gibVelocity = Quaternion.Euler(
            Random.Range(-gibSpreadAngle, gibSpreadAngle),
            Random.Range(-gibSpreadAngle, gibSpreadAngle),
            Random.Range(-gibSpreadAngle, gibSpreadAngle)) * Vector3.up * gibSpeed;
            Vector3 gibRotation = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
            GameObject health = Instantiate(HealthPrefab, spawnPosition, Quaternion.identity);
            health.GetComponent<Rigidbody>().velocity = gibVelocity / 2;
            Destroy(health, 30);
        }
    }

    private IEnumerator PainState()
    {
        // Halts the agent for the 0.2 s stagger; the pain flag also blocks chasing and striking.
        StartCoroutine(Idle());
        pain = true;
        yield return new WaitForSeconds(0.2f);
        if (!Dead)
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
    private IEnumerator Idle()
    {
        StopCoroutine("Attack");
        // Halts the agent by targeting its own position; this is used on death, on pain and when
        // sight is blocked.
        enemy.SetDestination(transform.position);
        yield return null;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "player")
        {
            playerInAttackRange = true;
        }
    }
    void OnCollisionExit(Collision collision)
    {
        if (collision.collider.tag == "player")
        {
            playerInAttackRange = false;
        }
    }
}
