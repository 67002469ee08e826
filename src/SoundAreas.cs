/*
 * A trigger zone for sound. One-shot zones play their clip on the first player entry only.
 * Ambience zones start silent, fade up toward the inspector volume while the player stays inside,
 * and fade out and stop after the player leaves. Update does the fading, driven by the
 * playerInRange and fadingOut flags that the trigger callbacks set.
 */
using UnityEngine;

public class SoundAreas : MonoBehaviour
{
    private bool CanPlay = true;
    private AudioSource audioS;
    public AudioClip audioClip;
    public bool IsAmbience;
    private bool playerInRange;

    /// <summary>
    /// The inspector volume captured at Start; MinVolume is never assigned, so it stays 0 and acts
    /// as the fade-out floor.
    /// </summary>
    private float MaxVolume; // Maxymalna głośność na początku

    private float MinVolume;

    private bool fadingOut;

    void OnTriggerEnter(Collider other)
    {
        // One-shot zones play once ever; ambience zones start again on an entry after they stopped.
        if (other.CompareTag("player") && CanPlay == true && !IsAmbience)
        {
            CanPlay = false;
            audioS.PlayOneShot(audioClip);
        }
        else
        {
            if (other.CompareTag("player") && CanPlay == true && IsAmbience)
            {
                playerInRange = true;
                fadingOut = false;
                // A clip still fading out goes on and fades back in.
                if (!audioS.isPlaying) audioS.PlayOneShot(audioClip);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("player"))
        {
            playerInRange = false;
            fadingOut = true;
        }
    }

    void Start()
    {
        audioS = GetComponent<AudioSource>();
        MaxVolume = audioS.volume;
        if (IsAmbience == true)
        {
            audioS.volume = MinVolume;
        }
    }

    void Update()
    {
        if (IsAmbience == true)
        {
            if (!audioS.isPlaying && playerInRange)
            {
                audioS.PlayOneShot(audioClip);
            }
        }
        // Each frame, Lerp moves the volume by a deltaTime fraction of the remaining gap toward
        // MaxVolume.
        if (playerInRange == true && fadingOut == false && audioS.volume < 1)
        {
            audioS.volume = Mathf.Lerp(audioS.volume, MaxVolume, Time.deltaTime / 1f);
        }
        else
        {
            if (fadingOut == true && audioS.volume > 0 && !playerInRange)
            {
                // At deltaTime 0.02, a volume of 0.5 heading to 0 becomes 0.49, and below 0.01 the
                // source stops. One-shot zones fade out this way too, since OnTriggerExit sets
                // fadingOut for every zone.
                audioS.volume = Mathf.Lerp(audioS.volume, MinVolume, Time.deltaTime / 1f);

                if (audioS.volume < 0.01f)
                {
                    audioS.Stop();
                }
            }
        }
    }
}
