/*
 * While the public flickering flag is set, a coroutine toggles the attached Light at random
 * intervals and plays a clip on each toggle. The loop ends once the flag clears, and Update
 * restarts it when the flag is set again, with alreadydid guarding against a second loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlickeringLights : MonoBehaviour
{
    private new Light light;
    public float MinTime, MaxTime;
    public bool flickering;
    private AudioSource flickerAudioSource;
    public AudioClip flickerAudioClip;
    bool alreadydid;


    void Start()
    {
        light = GetComponent<Light>();
        flickerAudioSource = GetComponent<AudioSource>();
        StartCoroutine(Flashing());
    }

    void Update()
    {
        if (flickering==true)
        {
          if(alreadydid==false)  StartCoroutine(Flashing());
        }
        
    }
    IEnumerator Flashing()
    {
        alreadydid = true;

        while (flickering == true)
        {
          
            // The flag is rechecked only after this wait, so one toggle can follow clearing it.
            yield return new WaitForSeconds(Random.Range(MinTime,MaxTime));
            flickerAudioSource.PlayOneShot(flickerAudioClip);
            light.enabled = !light.enabled;
          
        }
        alreadydid = false;
    }
}
