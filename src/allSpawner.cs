/*
 * Spawns enemies on a timer: from Start, SpawnRoutine calls a random EnemyS at once and then every
 * spawnInterval seconds, forever. Separately, Update scans a sphere each frame, logging for
 * enemy-tagged colliders and counting a wave for every other collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class allSpawner : MonoBehaviour
{
    public EnemyS[] enemySpawners;
    public powerupsS[] pickupSpawners;
    public float spawnInterval = 5f;
    public float checkRadius = 5f;
    private int WafeCounter;

    void Update()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, checkRadius);

        foreach (var hitCollider in hitColliders)
        {
            if (hitCollider.CompareTag("Enemy"))
            {
                Debug.Log("Wrogowie są w pobliżu!");

            }
            else
            {
                if (hitCollider.CompareTag("Enemy2"))
                {
                    Debug.Log("Wrogowie są w pobliżu!");
                }
                else
                {
                    if (hitCollider.CompareTag("Enemy3"))
                    {
                        Debug.Log("Wrogowie są w pobliżu!");
                    }
                    else
                    {
                        // Runs once per non-enemy collider per frame, so the counter can climb
                        // many times a second.
                        startNewWafe();
                    }
                }
            }

        }
    }

    void startNewWafe()
    {
        WafeCounter += 1;
    }
    void Start()
    {
        StartCoroutine(SpawnRoutine());
    }

    IEnumerator SpawnRoutine()
    {
        while (true)
        {
            // The int overload excludes the upper bound, so the index fits, but the array must
            // hold at least one spawner.
            int randomIndex = Random.Range(0, enemySpawners.Length);
            enemySpawners[randomIndex].SpawnRandomEnemy();

            yield return new WaitForSeconds(spawnInterval);
        }
    }
}
