/*
 * Moves the player object found by tag at Start to the target transform when a player-tagged
 * collider touches this one, and plays a clip.
 */
using UnityEngine;

public class Teleporter : MonoBehaviour
{
    public GameObject player;
    public Transform target;
    private AudioSource source;
    public AudioClip clip;
    void Start()
    {
        source = GetComponent<AudioSource>();
        player = GameObject.FindWithTag("player");
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "player")
        {
            player.transform.position = target.position;
            source.PlayOneShot(clip);
        }
    }
}
