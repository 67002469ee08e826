using UnityEngine;

/// <summary>
/// Plays the double-barrel animation on each left click, with no ammo or cooldown check.
/// </summary>
public class recoilDBS : MonoBehaviour
{
    public GameObject gun;
    void Start()
    {
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Each click restarts the animation; the earlier click's reset to idle is stopped.
            StopAllCoroutines();
            StartCoroutine(StartRecoil());
        }
    }

    private System.Collections.IEnumerator StartRecoil()
    {
        gun.GetComponent<Animator>().Play("double barrel animation");

        yield return new WaitForSeconds(1.8f);
        gun.GetComponent<Animator>().Play("New State");

    }

}
