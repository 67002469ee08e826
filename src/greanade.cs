/*
 * Runs a grenade that goes off on a timer, on a qualifying collision or, when CanDamagePlayer is
 * false, on a right click. CanDamagePlayer picks the side: when false, objects tagged Enemy,
 * Enemy2 or Enemy3 set it off; when true, only the player tag does. Explode damages tagged targets
 * by distance, pushes nearby rigidbodies, spawns effects and destroys the grenade.
 */
using UnityEngine;

public class greanade : MonoBehaviour
{
    public GameObject prefabrykatObiektu;
    public float delay = 1f;
    public float explosionRadius = 5f;
    public GameObject explosioneffect;
    private AudioSource audioSource;
    public AudioClip impact;
    public bool CanDamagePlayer;
    public float baseDamage = 20f;
    public float maxDistance = 10f;
    public float explosionforce = 5;
    public float radius = 5;

    private Rigidbody rig;
    private void Start()
    {
        rig = GetComponent<Rigidbody>();
        // The fuse: Explode is scheduled delay seconds after spawn, whether or not anything is
        // hit.
        Invoke("Explode", delay);
        audioSource = GetComponent<AudioSource>();
    }
    private void Update()
    {
        if (Input.GetMouseButtonDown(1)&&!CanDamagePlayer)
        {
            Explode();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!CanDamagePlayer)
        {
            if (collision.gameObject.tag == "Enemy")
            {
                Explode();
            }
            else if (collision.gameObject.tag == "Enemy2")
            {
                Explode();
            }
            else if (collision.gameObject.tag == "Enemy3")
            {
                Explode();
            }
        }
        else if (collision.gameObject.tag == "player" && CanDamagePlayer)
        {
            Explode();
        }
        // The impact sound plays on any Ground contact, apart from the detonation checks above.
        if (collision.gameObject.tag == "Ground")
        {
            audioSource.PlayOneShot(impact);
        }
       
    }

    void Explode()
    {
        // Two radii are in use. radius bounds the overlap used for knockback, while
        // explosionRadius bounds the zero-distance sphere cast used for damage.
        Collider[] colliders = Physics.OverlapSphere(transform.position, radius);

        Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2f);
        RaycastHit[] hits = Physics.SphereCastAll(transform.position, explosionRadius, Vector3.up, 0f);
        foreach (RaycastHit hit in hits)
        {
            // Check if the hit collider belongs to an enemy
            if (hit.collider.CompareTag("Enemy")&&!CanDamagePlayer)
            {
                // Calculate damage based on distance from explosion and base damage
                float distance = Vector3.Distance(transform.position, hit.transform.position);
                // Damage falls off linearly to zero at maxDistance, measured to the target's
                // transform origin. With baseDamage 20, maxDistance 10 and distance 4, the factor
                // is 0.6 and damage is 12. Targets inside explosionRadius but beyond maxDistance
                // take 0.
                float distanceFactor = Mathf.Clamp01(1f - (distance / maxDistance));
                float damage = baseDamage * distanceFactor;

                // Apply damage to the enemy
                hit.transform.gameObject.GetComponent<enemy2>().ApplyDamage(damage);
            }
            if (hit.collider.CompareTag("Enemy2") && !CanDamagePlayer)
            {
                // Calculate damage based on distance from explosion and base damage
                float distance = Vector3.Distance(transform.position, hit.transform.position);
                float distanceFactor = Mathf.Clamp01(1f - (distance / maxDistance));
                float damage = baseDamage * distanceFactor;

                // Apply damage to the enemy
                hit.transform.gameObject.GetComponent <FollowingShootingEnemy>().ApplyDamage(damage);
            }
            if (hit.collider.CompareTag("Enemy3") && !CanDamagePlayer)
            {
                // Calculate damage based on distance from explosion and base damage
                float distance = Vector3.Distance(transform.position, hit.transform.position);
                float distanceFactor = Mathf.Clamp01(1f - (distance / maxDistance));
                float damage = baseDamage * distanceFactor;

                // Apply damage to the enemy
                hit.transform.gameObject.GetComponent<RunningEnemy>().ApplyDamage(damage);
            }
            // Player damage has no CanDamagePlayer check and is cut to a third, so the example
            // above deals 4 to the player.
            if (hit.collider.CompareTag("player"))
            {
                // Calculate damage based on distance from explosion and base damage
                float distance = Vector3.Distance(transform.position, hit.transform.position);
                float distanceFactor = Mathf.Clamp01(1f - (distance / maxDistance));
                float damage = baseDamage * distanceFactor;

                // Apply damage to the player
                hit.transform.gameObject.GetComponent<PlayerStatsUi>().ApplyDamage((damage/3f));
            }
        }
        // Apply explosion force to nearby objects
        foreach (Collider collider in colliders)
        {
            // Each collider in the overlap that carries a Rigidbody gets an impulse from the
            // grenade's position with an upwards modifier of 1.
            Rigidbody rb = collider.GetComponent<Rigidbody>();
            if (rb != null)
            {
                // Apply explosion force to the object
                rb.AddExplosionForce(explosionforce, transform.position, radius, 1, ForceMode.Impulse);
            }
        }
        // explosioneffect gets no timed Destroy here, unlike the object above, which is removed
        // after 2 seconds.
        Instantiate(explosioneffect, transform.position,transform.rotation);
        // Destroy the grenade
        Destroy(gameObject);
    }
}
