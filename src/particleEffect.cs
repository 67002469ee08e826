/*
 * Plays the particle system while this rigidbody moves faster than activationSpeed and stops it
 * otherwise.
 */
using UnityEngine;

public class particleEffect : MonoBehaviour
{
    public ParticleSystem particles;
    public float activationSpeed = 10.0f; // Prędkość aktywacji cząsteczek

    Rigidbody playerRigidbody;

    void Start()
    {
        playerRigidbody = GetComponent<Rigidbody>();
        

        if (particles == null)
        {
            Debug.LogError("Nieprzypisano referencji do Particle System.");
        }
    }

    void Update()
    {
        if (playerRigidbody.velocity.magnitude > activationSpeed)
        {
            // The isPlaying checks make Play and Stop run only when the state changes, so the
            // effect is not restarted every frame.
            if (particles.isPlaying==false)
            {
            particles.Play();

            }
        }
        else
        {
            if (particles.isPlaying==true)
            {
                particles.Stop();
            }
        } 
    }
}
