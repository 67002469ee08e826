/*
 * A NavMesh enemy driven by two sphere tests each frame. It patrols random ground points when the
 * player is out of sight, chases when the player is seen, and stops and faces the player when
 * within attack range. Attacks only toggle a cooldown flag, and Takedamage removes the object half
 * a second after health reaches zero.
 */
using UnityEngine;
using UnityEngine.AI;


public class scaryenemyai : MonoBehaviour
{
    public NavMeshAgent enemy;
    public Transform player;
    public LayerMask ground, whatisplayer;
    public float health;
    public Vector3 walkpoint;
    bool walkpointSet;
    public float walkpointrange;
    public float timebetweanattacks;
    bool alreadyattacked;
    public float sightRange;
    public float attackrange;
    public bool playerISINRange, playerInAttackRange;
    private void Awake()
    {
        // Found by object name, not by tag.
        player = GameObject.Find("player").transform;
        enemy = GetComponent<NavMeshAgent>();
    }


    private void Update()
    {

        playerISINRange = Physics.CheckSphere(transform.position, sightRange, whatisplayer);
        playerInAttackRange = Physics.CheckSphere(transform.position, attackrange, whatisplayer);

        // If attackrange exceeds sightRange and only the attack sphere hits, none of the three
        // branches run that frame.
        if (!playerISINRange && !playerInAttackRange) Patroling();
        if (playerISINRange && !playerInAttackRange) Chasing();
        if (playerISINRange && playerInAttackRange) Attacking();

    }

    void Patroling()
    {
        if (!walkpointSet) searchwalkpoint();
        if (walkpointSet)
            enemy.SetDestination(walkpoint);


        Vector3 distancetowalkpont = transform.position - walkpoint;

        // The distance includes height, and a reached point is dropped so the next frame picks a
        // new one.
        if (distancetowalkpont.magnitude < 1f)
            walkpointSet = false;
    }
    void searchwalkpoint()
    {
        float randomZ = Random.Range(-walkpointrange, walkpointrange);
        float randomX = Random.Range(-walkpointrange, walkpointrange);

        walkpoint = new Vector3(transform.position.x + randomX, transform.position.y, transform.position.z + randomZ);

        // A point is kept only if ground lies within 2 units below it; otherwise the search
        // retries next frame.
        if (Physics.Raycast(walkpoint, -transform.up, 2f, ground))
            walkpointSet = true;

    }
    void Chasing()
    {
        enemy.SetDestination(player.position);
    }

    private void Attacking()
    {

        enemy.SetDestination(transform.position);
        transform.LookAt(player);

        if (!alreadyattacked)
        {
            alreadyattacked = true;
            Invoke(nameof(Resetattack), timebetweanattacks);

        }

    }

    void Resetattack()
    {
        alreadyattacked = false;
    }

    public void Takedamage(int damage) 
    {
        health -= damage; 
        if (health <= 0) { 
            // Every hit at zero health or below schedules the removal again.
            Invoke(nameof(destroyenemy), 0.5f);
        } 
    }

    void destroyenemy() { 
        Destroy(gameObject); 
    }

}
