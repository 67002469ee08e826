/*
 * Spawns one pickup chosen uniformly at random from pickupPrefabs at the spawn point; the array
 * must not be empty.
 */
using UnityEngine;

public class powerupsS : MonoBehaviour
{
    
    public GameObject[] pickupPrefabs;
    public Transform spawnPoint;
   
    
    public void SpawnRandomPickup()
    {
        int randomIndex = Random.Range(0, pickupPrefabs.Length);
        Instantiate(pickupPrefabs[randomIndex], spawnPoint.position, spawnPoint.rotation);
    }
}
