/*
 * Spawns enemies at one spawn point by name. SpawnRandomEnemy checks each enemy flag in a fixed
 * order, and for every flag that is set it asks spawner to instantiate the prefab with the
 * matching name. No random choice is made: with three flags set, three enemies appear at once.
 */
using UnityEngine;


public class EnemyS : MonoBehaviour
{
    public GameObject[] enemyPrefabs;
    public Transform spawnPoint;
    public bool werewolf;
    public bool slime;

    public bool slimeLongRange;
    public bool slimeShotgun;
    public bool zombie;
    public bool solider;
    public bool WeepingAngel;

    public void SpawnRandomEnemy()
    {
        if (werewolf == true)
        {
            spawner("werewolf");
        }
        if (slime == true)
        {
            spawner("slime");
        }
        if (zombie == true)
        {
            spawner("zombie");
        }
        if (slimeShotgun == true)
        {
            spawner("slime 1");
        }
        if (slimeLongRange == true)
        {
            spawner("slime 3");
        }
        if (solider == true)
        {
            spawner("soliderF");
        }
        if (WeepingAngel == true)
        {
            spawner("weepingF");
        }
    }

    public void spawner(string enemyName)
    {
        // This is a linear search that spawns only the first prefab with that exact name; a name
        // with no match spawns nothing.
        foreach (GameObject prefab in enemyPrefabs)
        {
            if (prefab.name == enemyName)
            {
                Instantiate(prefab, spawnPoint.position, spawnPoint.rotation);
                break;
            }
        }
    }
}
