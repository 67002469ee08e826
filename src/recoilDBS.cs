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
            // Each click starts a new coroutine, so a click within 1.8 seconds restarts the
            // animation, and the earlier coroutine still resets it to idle on its own timer.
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
