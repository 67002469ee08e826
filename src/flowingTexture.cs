/*
 * Scrolls the renderer's main texture at a steady rate and plays sounds when a player-tagged
 * collider enters or leaves the trigger.
 */
using UnityEngine;

public class flowingTexture : MonoBehaviour
{
    public float scrollX;
    public float scrollY;
    public AudioSource source;
    public AudioSource source2;
    public AudioClip clip;
    public AudioClip clip2;
    public AudioClip clip3;

    private void Update()
    {
        // The offset grows with time, so scrollX 0.1 gives an offset of 0.5 after 5 seconds.
        float newOffsetX = Time.time * scrollX;
        float newOffsetY = Time.time * scrollY;

        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(newOffsetX, newOffsetY);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("player"))
        {
            source.PlayOneShot(clip);
            source2.PlayOneShot(clip2);

        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("player"))
        {
            // Stopping both sources ends the entry sounds before the exit clip plays.
            source2.Stop();
            source.Stop();
            source2.PlayOneShot(clip3);

        }
    }
}
