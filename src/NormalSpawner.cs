/*
 * A one-shot trigger: when the player-tagged collider enters, each linked EnemyS spawns its
 * enemies, the player's enemy total grows, the skybox may change, and the trigger then destroys
 * itself so it fires only once.
 */
using UnityEngine;

public class NormalSpawner : MonoBehaviour
{
    public EnemyS[] enemySpawners;
    PlayerStatsUi stats;

    public Material newSkyboxMaterial; // Dodajemy zmienną, która przechowuje nowe sky boxy

    void Start()
    {
        GameObject player = GameObject.FindWithTag("player");
        stats = player.GetComponent<PlayerStatsUi>();
    }
    private void Spawn()
    {
        foreach (var spawner in enemySpawners)
        {
            spawner.SpawnRandomEnemy();
        }

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("player"))
        {
            Spawn();
            // Adds one per spawner rather than one per spawned enemy, so three spawners add 3.
            stats.maxEnemies = stats.maxEnemies + enemySpawners.Length;
            if (newSkyboxMaterial != null)
            {
                RenderSettings.skybox = newSkyboxMaterial;
                RenderSettings.skybox.SetFloat("_Rotation", Time.time * 0.5f);
            }
            Destroy(gameObject);
        }
    }
}
