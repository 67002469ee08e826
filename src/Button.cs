/*
 * Drives doors and player state from buttons and trigger volumes. A button press toggles a Door's
 * raise flag and shows a timed message through PlayerStatsUi, while trigger zones can open a door,
 * close and lock it, end the level, or mark the player as underwater. Player components are found
 * by the "player" tag in Start.
 */
using TMPro;
using UnityEngine;

public class Button : MonoBehaviour
{
    public Door DoorToOPen;
    private PlayerStatsUi stats;
    public bool Trigger;
    public bool nTrigger;
    private AudioSource asource;
    public AudioClip clip;
    public bool water;
    public bool EndLevel;
    public string nextLevel;
    private playermovement pm;
    void Start()
    {
        GameObject player = GameObject.FindWithTag("player");
        stats = player.GetComponent<PlayerStatsUi>();
        pm = player.GetComponent<playermovement>();
        asource = GetComponent<AudioSource>();
    }
    public void OpenDoor()
    {
           DoorToOPen.czyDrzwiPodnoszaSie = !DoorToOPen.czyDrzwiPodnoszaSie;
        // Only plain buttons get sound and text. Trigger zones also call this method but stay
        // silent. ResetText runs on stats after 2 seconds.
        if (Trigger == false && water == false && EndLevel == false)
        {
            asource.PlayOneShot(clip);
            stats.OpenDoorText.text = "A door has opened";
            stats.ButtonPressed = true;
            stats.Invoke("ResetText", 2);
        }
    }
    public void Endlevel()
    {
        stats.Ended = true;
    }
    public void OnTriggerEnter(Collider other)
    {
        if (Trigger == true && other.CompareTag("player") && water == false && EndLevel == false)
        {
            OpenDoor(); 
        }
        if (Trigger == true && other.CompareTag("player") && water == false && EndLevel == true)
        {
            stats.Ended = true;
        }
        if (nTrigger == true && other.CompareTag("player") && water == false && EndLevel == false)
        {
            // The flag is cleared first so the door's Update stops raising it while the return
            // coroutine lowers it. Disabling the Door stops E-key toggling, but the coroutine
            // already started keeps running.
            DoorToOPen.czyDrzwiPodnoszaSie = false;
            DoorToOPen.PowrocDoPozycjiPoczatkowej();
            DoorToOPen.enabled = false;
        }
        if (water == true && other.CompareTag("player") && EndLevel == false)
        {
            pm.underwater = true;
        }
    }
    public void OnTriggerExit(Collider other)
    {
        if (water == true && other.CompareTag("player") && EndLevel == false)
        {
            pm.underwater = false;
        }
    }
}
