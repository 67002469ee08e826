/*
 * A hidden pickup zone: each instance adds one to the player's secret total at Start. On player
 * entry it shows a message for 2 s, plays a 4 s effect and removes itself.
 */
using UnityEngine;

public class Secrets : MonoBehaviour
{
    PlayerStatsUi stats;
    public GameObject prefabrykatObiektu;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("player"))
        {
            stats.OpenDoorText.text = "You Found A Secret";
            stats.ButtonPressed = true;
            // Invoked on the stats component, so the text still resets after this object is
            // destroyed.
            stats.Invoke("ResetText", 2);
            Destroy(Instantiate(prefabrykatObiektu, transform.position, transform.rotation), 4.0f);
            Destroy(gameObject);

        }

    }

    void Start()
    {
        GameObject player = GameObject.FindWithTag("player");
        stats = player.GetComponent<PlayerStatsUi>();
        stats.MaxSecrets += 1;
    }
}
