/*
 * Starts the attached Light switched off, then flips it whenever the F key is released.
 */
using UnityEngine;

public class FlashLight : MonoBehaviour
{
    private new Light light; 

    void Start()
    {
        light = GetComponent<Light>();
        light.enabled = false; 
    }
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.F))
        {
           
            light.enabled = !light.enabled;
        }
    }
}
