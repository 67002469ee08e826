/*
 * Moves a door up, or down when downdoor is set, while its raise flag is true, and lets the player
 * toggle that flag with E when within promienWykrywaniaGracza. Key doors check PlayerStatsUi's key
 * flags; without the key they play a locked sound and set WrongKeyS. Button doors only report that
 * they open elsewhere. The flag can also be flipped from outside, and PowrocDoPozycjiPoczatkowej
 * starts a coroutine that slides the door back down to its starting height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Door : MonoBehaviour
{
    public float wysokoscPodnoszenia = 3f;
    public float predkoscPodnoszenia = 2f;
    public float promienWykrywaniaGracza = 2f;
    public float czasZamkniecia = 2f;

    /// <summary>
    /// While this is true, Update moves the door one step each frame. Setting it false halts the
    /// door where it is rather than closing it.
    /// </summary>
    public bool czyDrzwiPodnoszaSie = false;

    private Vector3 pozycjaPoczatkowa;
    private AudioSource audioSource;
    public AudioClip openSound;
    public AudioClip LockedSound;
    private bool isopen;
    public bool isRdoor;
    public bool isYkey;
    public bool isBkey;
    public bool NDoor;
    private PlayerStatsUi stats;
    public bool buttonDoor;
    public bool downdoor;

    void Start()
    {
        pozycjaPoczatkowa = transform.position;
        audioSource = GetComponent<AudioSource>();
        GameObject player = GameObject.FindWithTag("player");
        stats = player.GetComponent<PlayerStatsUi>();
    }

    void Update()
    {
        if (czyDrzwiPodnoszaSie)
        {
            PodnosDrzwi();
        }

        // Input.GetKeyDown is checked first in each condition, so the overlap-sphere query runs
        // only on frames where E is pressed.
        if (Input.GetKeyDown(KeyCode.E) && CzyGraczJestBlisko() && NDoor == true && buttonDoor == false)
        {
            czyDrzwiPodnoszaSie = !czyDrzwiPodnoszaSie; 
        }
        // The branches below are exclusive. Button doors are caught here first, so the later
        // locked-door checks, which do not test buttonDoor, never fire for them.
        if (Input.GetKeyDown(KeyCode.E) && CzyGraczJestBlisko() && buttonDoor == true)
        {
            stats.WrongKeyS = "This door opens elsewhere";
        }
        else if (Input.GetKeyDown(KeyCode.E) && CzyGraczJestBlisko() && isBkey == true && stats.HaveBKey == true && buttonDoor == false)
        {
            czyDrzwiPodnoszaSie = !czyDrzwiPodnoszaSie;
        }
        else if (Input.GetKeyDown(KeyCode.E) && CzyGraczJestBlisko() && isYkey == true && stats.HaveYKey == true && buttonDoor == false)
        {
            czyDrzwiPodnoszaSie = !czyDrzwiPodnoszaSie;
        }
        else if (Input.GetKeyDown(KeyCode.E) && CzyGraczJestBlisko() && isRdoor == true && stats.HaveRKey == true && buttonDoor == false)
        {
            czyDrzwiPodnoszaSie = !czyDrzwiPodnoszaSie;
        }
        else if (Input.GetKeyDown(KeyCode.E) && CzyGraczJestBlisko() && isBkey == true && stats.HaveBKey == false)
        {
            audioSource.PlayOneShot(LockedSound);
            stats.WrongKeyS = "I Need The Blue Key";
        }
        else if (Input.GetKeyDown(KeyCode.E) && CzyGraczJestBlisko() && isYkey == true && stats.HaveYKey == false)
        {
            audioSource.PlayOneShot(LockedSound);
            stats.WrongKeyS = "I Need The Yellow Key";
        }
        else if (Input.GetKeyDown(KeyCode.E) && CzyGraczJestBlisko() && isRdoor == true && stats.HaveRKey == false)
        {
            audioSource.PlayOneShot(LockedSound);
            stats.WrongKeyS = "I Need The Red Key";
        }
    }

    void PodnosDrzwi()
    {
        if (!downdoor)
        {
            Vector3 nowaPozycja = transform.position + Vector3.up * predkoscPodnoszenia * Time.deltaTime;

            // Movement stops once the next step would reach the start height plus
            // wysokoscPodnoszenia. For example, with speed 2 and height 3 the door rises for about
            // 1.5 seconds and halts just short of the top.
            if (nowaPozycja.y < pozycjaPoczatkowa.y + wysokoscPodnoszenia)
            {
                transform.position = nowaPozycja;
                // isopen limits the open sound to the first moving frame. It is reset only by
                // PowrocDoPozycjiPoczatkowej.
                if (!isopen)
                {
                    audioSource.PlayOneShot(openSound);
                }
                isopen = true;
            }
        }
        if (downdoor)
        {
            Vector3 nowaPozycja = transform.position + Vector3.down * predkoscPodnoszenia * Time.deltaTime;

            if (nowaPozycja.y > pozycjaPoczatkowa.y - wysokoscPodnoszenia)
            {
                transform.position = nowaPozycja;
                if (!isopen)
                {
                    audioSource.PlayOneShot(openSound);
                }
                isopen = true;
            }
        }
    }

    IEnumerator ZamknijDrzwiPoCzasie()
    {
        yield return new WaitForSeconds(czasZamkniecia);
        PowrocDoPozycjiPoczatkowej();
    }

    public void PowrocDoPozycjiPoczatkowej()
    {
        isopen = false;
        StartCoroutine(PodnosDrzwiZPonownymOtwieraniem());
    }

    IEnumerator PodnosDrzwiZPonownymOtwieraniem()
    {
        // The last step is not clamped, so the door can end up as much as one frame's movement
        // below its starting height.
        while (transform.position.y > pozycjaPoczatkowa.y)
        {
            Vector3 nowaPozycja = transform.position - Vector3.up * predkoscPodnoszenia * Time.deltaTime;
            transform.position = nowaPozycja;

            yield return null;
        }
    }

    bool CzyGraczJestBlisko()
    {
        // Returns true as soon as any collider within the radius carries the "player" tag.
        Collider[] colliders = Physics.OverlapSphere(transform.position, promienWykrywaniaGracza);
        foreach (var collider in colliders)
        {
            if (collider.CompareTag("player"))
            {
                return true;
            }
        }
        return false;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, promienWykrywaniaGracza);
    }
}
