/*
 * Arrow behaviour driven by its homing mode. Each physics step a homing arrow flies forward,
 * steering toward a target picked at random from the enemies its forward sphere cast has seen; it
 * damages enemies it touches and is destroyed after 25 seconds. Without HomingArrow, this script
 * does not move the arrow, and on hitting an Enemy or Enemy2 it calls HangeTarget on it and
 * destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class Strzala : MonoBehaviour
{
    public float speed = 2f;
    private Transform target;
    public GameObject impactEffect;
    public GameObject impactEnemy;
    public bool HomingArrow;
    private List<Transform> hitObjects = new List<Transform>();
    public float sphereRadius = 1.0f;
    public float damage = 25f;
    void FixedUpdate()
    {
        if(target != null && HomingArrow == true)
        {
        // Inside FixedUpdate, Time.deltaTime gives the fixed step, so speed is in units per
        // second. LookAt after the move turns the arrow for the next step.
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
        transform.LookAt(target);
        }
        else if(HomingArrow == true)
        {
            transform.Translate(Vector3.forward * speed * Time.deltaTime);
        }
    }
    void Start()
    {
        if(HomingArrow == true)
        {
        Destroy(this.gameObject, 25);
        }
    }
    void Update()
    {
        // The cast runs along the arrow's forward axis with no distance limit, so any enemy in
        // that line counts, however far away.
        RaycastHit[] hits = Physics.SphereCastAll(transform.position, sphereRadius, transform.forward, Mathf.Infinity);

        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.CompareTag("Enemy2") || hit.collider.CompareTag("Enemy") || hit.collider.CompareTag("Enemy3"))
            {
                if(HomingArrow == true)
                {
                // The list is never cleared here, so an enemy seen on many frames is added many
                // times and is more likely to be picked.
                hitObjects.Add(hit.transform);
                }
            }
        }
        // A target is chosen only while none is set. A destroyed target compares equal to null in
        // Unity, which allows a new pick.
        if(target == null && hitObjects.Count >= 1 && HomingArrow == true)
        {
            target = hitObjects[Random.Range(0, hitObjects.Count)];
        }
        
    }
    void OnCollisionEnter(Collision collision)
    {
        // Homing hits apply damage but do not destroy the arrow; it lives until the 25-second
        // timer runs out.
        if(HomingArrow == true)
        {
        if(collision.collider.tag == "Ground")
        {
            ContactPoint contact = collision.contacts[0];
            Instantiate(impactEffect, contact.point, Quaternion.LookRotation(contact.normal));
        }
        if(collision.gameObject.tag == "Enemy")
        {
            ContactPoint contact = collision.contacts[0];
            Instantiate(impactEnemy, contact.point, Quaternion.LookRotation(contact.normal));
            collision.transform.gameObject.GetComponent<enemy2>().ApplyDamage(damage);
        }
        if (collision.gameObject.tag == "Enemy2")
        {
            ContactPoint contact = collision.contacts[0];
            Instantiate(impactEnemy, contact.point, Quaternion.LookRotation(contact.normal));
            collision.transform.gameObject.GetComponent<FollowingShootingEnemy>().ApplyDamage(damage);
        }
        if (collision.gameObject.tag == "Enemy3")
        {
            ContactPoint contact = collision.contacts[0];
            Instantiate(impactEnemy, contact.point, Quaternion.LookRotation(contact.normal));
            collision.transform.gameObject.GetComponent<RunningEnemy>().ApplyDamage(damage);
        }
        }
        else
        {
            if (collision.gameObject.tag == "Enemy")
        {
            ContactPoint contact = collision.contacts[0];
            Instantiate(impactEnemy, contact.point, Quaternion.LookRotation(contact.normal));
            collision.transform.gameObject.GetComponent<enemy2>().HangeTarget();
            Destroy(gameObject);
        }
        if (collision.gameObject.tag == "Enemy2")
        {
            ContactPoint contact = collision.contacts[0];
            Instantiate(impactEnemy, contact.point, Quaternion.LookRotation(contact.normal));
            collision.transform.gameObject.GetComponent<FollowingShootingEnemy>().HangeTarget();
            Destroy(gameObject);
        }
        }
    }
}
