/*
 * Impact grenade: it explodes only on a collision that happens while it was moving faster than
 * activationSpeed at the last Update. The explosion spawns two effect objects and deals
 * distance-scaled damage within explosionRadius, full to enemies and a third of that to the
 * player. It then fires numberOfBullets bullet prefabs in random directions, pushes rigidbodies
 * within radius and destroys the grenade.
 */
using UnityEngine;

public class cytrusGranat : MonoBehaviour
{
    private Rigidbody rig;
    private bool isFast;
    public GameObject prefabrykatObiektu;
    public GameObject explosioneffect;

    public float activationSpeed = 10f;
    public float delay = 1f;
    public float explosionRadius = 5f;
    public float baseDamage = 20f;
    public float maxDistance = 10f;
    public float explosionforce = 5f;
    public float radius = 5f;

    public int numberOfBullets = 10;
    public float bulletSpeed = 5f;
    public float spreadAngle = 360f;

    public GameObject bulletPrefab;

    void Start()
    {
        rig = GetComponent<Rigidbody>();
    }

    void Update()
    {
        // Speed is sampled once per frame, so a collision reads the velocity from the last Update,
        // before the impact slowed the grenade.
        if (rig.velocity.magnitude > activationSpeed)
        {
            isFast = true;
        }
        else
        {
            isFast = false;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (isFast)
        {
            // The flag is cleared before exploding so that further contacts reported before the
            // deferred Destroy do not set off a second explosion.
            isFast = false;
            Explode();
        }
    }

    void Explode()
    {
        // These colliders are collected before the bullets are spawned, so the new bullets are not
        // in this list and get no explosion push.
        Collider[] colliders = Physics.OverlapSphere(transform.position, radius);

        Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 2f);

        // A sphere cast of zero length finds the colliders in the sphere, each with a
        // zero-distance hit.
        RaycastHit[] hits = Physics.SphereCastAll(transform.position, explosionRadius, Vector3.up, 0f);
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.CompareTag("Enemy"))
            {
                float distance = Vector3.Distance(transform.position, hit.transform.position);
                // Damage falls linearly to zero at maxDistance from the target's origin. With
                // baseDamage 20 and maxDistance 10, an enemy 4 units away takes 20 × 0.6 = 12, and
                // the player at that distance takes 4.
                float damageMultiplier = Mathf.Clamp01(1f - distance / maxDistance);
                float damage = baseDamage * damageMultiplier;

                hit.transform.gameObject.GetComponent<enemy2>().ApplyDamage(damage);
            }
            if (hit.collider.CompareTag("Enemy2"))
            {
                float distance = Vector3.Distance(transform.position, hit.transform.position);
                float damageMultiplier = Mathf.Clamp01(1f - distance / maxDistance);
                float damage = baseDamage * damageMultiplier;

                hit.transform.gameObject.GetComponent<FollowingShootingEnemy>().ApplyDamage(damage);
            }
            if (hit.collider.CompareTag("Enemy3"))
            {
                float distance = Vector3.Distance(transform.position, hit.transform.position);
                float damageMultiplier = Mathf.Clamp01(1f - distance / maxDistance);
                float damage = baseDamage * damageMultiplier;

                hit.transform.gameObject.GetComponent<RunningEnemy>().ApplyDamage(damage);
            }
            if (hit.collider.CompareTag("player"))
            {
                float distance = Vector3.Distance(transform.position, hit.transform.position);
                float damageMultiplier = Mathf.Clamp01(1f - distance / maxDistance);
                float damage = baseDamage * damageMultiplier;

                hit.transform.gameObject.GetComponent<PlayerStatsUi>().ApplyDamage(damage/3);
            }
        }

        for (int i = 0; i < numberOfBullets; i++)
        {
            GameObject newBullet = Instantiate(bulletPrefab, transform.position, Quaternion.identity);

            // Random.onUnitSphere gives directions over the full sphere, so fragments can fly
            // upward or into the ground; every fragment moves at bulletSpeed.
            Vector3 randomDirection = Random.onUnitSphere;

            newBullet.GetComponent<Rigidbody>().velocity = randomDirection * bulletSpeed;
        }

        foreach (Collider collider in colliders)
        {
            Rigidbody rb = collider.GetComponent<Rigidbody>();
            if (rb != null)
            {
                // Impulse mode applies the force at once, and upwardsModifier 1 raises the
                // apparent centre so objects are thrown slightly upward.
                rb.AddExplosionForce(explosionforce, transform.position, radius, 1f, ForceMode.Impulse);
            }
        }
        Instantiate(explosioneffect,transform.position, transform.rotation);

        Destroy(gameObject);
    }
    void FireBullet(Vector3 direction)
    {
        GameObject bullet = Instantiate(bulletPrefab, transform.position, Quaternion.identity);
        Rigidbody rb = bullet.GetComponent<Rigidbody>();
        rb.velocity = direction * bulletSpeed;
    }
}
