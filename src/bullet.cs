/*
 * Projectile that reacts on contact. On ground it leaves an impact object attached to what it hit;
 * on an enemy it spawns effects and calls that enemy type's ApplyDamage; on the player it damages
 * PlayerStatsUi. CanDamagePlayer chooses between hurting enemies and hurting the player.
 */
using UnityEngine;

public class bullet : MonoBehaviour
{
    public float damage = 25f;
    public GameObject impactEffect;
    public GameObject impactEnemy;
    public bool CanDamagePlayer;
    public GameObject impactSoundEnemy;
    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.tag == "Ground")
        {
            ContactPoint contact = collision.contacts[0];
            Transform placeHit = collision.transform;
            GameObject hole = Instantiate(impactEffect, contact.point, Quaternion.LookRotation(contact.normal));
            // Parenting makes the mark follow the hit object when it moves and get destroyed along
            // with it.
            hole.transform.parent = placeHit;
            Destroy(gameObject);
        }
        // Each tag maps to its own enemy component, so an object tagged Enemy must carry enemy2,
        // one tagged Enemy2 must carry FollowingShootingEnemy, and one tagged Enemy3 must carry
        // RunningEnemy.
        if(collision.gameObject.tag == "Enemy" && CanDamagePlayer == false)
        {
            ContactPoint contact = collision.contacts[0];
            Instantiate(impactEnemy, contact.point, Quaternion.LookRotation(contact.normal));
            collision.transform.gameObject.GetComponent<enemy2>().ApplyDamage(damage);
            // The impact sound object is removed after 2 seconds, but the enemy impact effect is
            // not removed here.
            Destroy(Instantiate(impactSoundEnemy, contact.point, Quaternion.LookRotation(contact.normal)), 2f);
            Destroy(gameObject);
        }
        if (collision.gameObject.tag == "Enemy2" && CanDamagePlayer == false)
        {
            ContactPoint contact = collision.contacts[0];
            Instantiate(impactEnemy, contact.point, Quaternion.LookRotation(contact.normal));
            collision.transform.gameObject.GetComponent<FollowingShootingEnemy>().ApplyDamage(damage);
            Destroy(Instantiate(impactSoundEnemy, contact.point, Quaternion.LookRotation(contact.normal)), 2f);
            Destroy(gameObject);
        }
        if (collision.gameObject.tag == "Enemy3" && CanDamagePlayer == false)
        {
            ContactPoint contact = collision.contacts[0];
            Instantiate(impactEnemy, contact.point, Quaternion.LookRotation(contact.normal));
            collision.transform.gameObject.GetComponent<RunningEnemy>().ApplyDamage(damage);
            Destroy(Instantiate(impactSoundEnemy, contact.point, Quaternion.LookRotation(contact.normal)), 2f);
            Destroy(gameObject);
        }
        // A player bullet touching the player, or an enemy bullet touching an enemy, matches no
        // branch and is not destroyed by this method.
        if (collision.gameObject.tag == "player" && CanDamagePlayer == true)
        {
            collision.transform.gameObject.GetComponent<PlayerStatsUi>().ApplyDamage(damage);
            Destroy(gameObject);
        }
    }
}
