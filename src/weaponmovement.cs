/*
 * Bobs the weapon while the player walks on the ground. Update returns at once when the player is
 * airborne, wall-running or sliding, leaving the weapon where it is. Otherwise it turns WASD into
 * a normalized direction and scales a sine of Time.time by swayAmount on each axis. Each offset is
 * clamped to maxSwayAmount, and the local position eases toward initialPosition plus that offset.
 * With no key held the offset is zero, so the weapon settles back at initialPosition.
 */
using UnityEngine;

public class weaponmovement: MonoBehaviour
{
    public float swayAmount = 0.02f;
    public float maxSwayAmount = 0.06f;
    public float swaySmoothValue = 4.0f;
    public float animationSpeed = 5f;
    private playermovement pm;
    private Vector3 initialPosition;
    private new_sliding slide;

    void Start()
    {
        initialPosition = transform.localPosition;
        pm=GetComponentInParent<playermovement>();
        slide=GetComponentInParent<new_sliding>();
    }

    void Update()
    {
        if(!pm.isGrounded)
        {
            return;
        }
        if(pm.wallrunning)
        {
            return;
        }
        if(slide.sliding)
        {
            return;
        }
        float moveX = 0f;
        float moveY = 0f;

        // Sprawdzenie wciąniętych klawiszy i przypisanie wartości
        if (Input.GetKey("a"))
        {
            // A takes priority over D, and W over S, so holding opposite keys never cancels out.
            moveX = -1f;
        }
        else if (Input.GetKey("d"))
        {
            moveX = 1f;
        }
        
        if (Input.GetKey("w"))
        {
            moveY = 1f;
        }
        else if (Input.GetKey("s"))
        {
            moveY = -1f;
        }

        // Obliczenie kierunku ruchu i normalizacja wektora
        Vector2 movementDirection = new Vector2(moveX, moveY).normalized;

        // Obliczanie kierunkowego ruchu w zależności od kierunku i przypisanie do zmiennych kompensacji animacji
        float moveSideways = Mathf.Sin(Time.time * animationSpeed) * swayAmount * movementDirection.x;
        // Example: W and D together give (0.707, 0.707); with swayAmount 0.02 each axis peaks near
        // 0.014. That is below the default maxSwayAmount of 0.06, so the clamp only acts when
        // swayAmount is raised past it.
        float moveForwardBack = Mathf.Sin(Time.time * animationSpeed) * swayAmount * movementDirection.y;

        // Ograniczenie kompensacji w zależności od maksymalnej wartości
        moveForwardBack = Mathf.Clamp(moveForwardBack, -maxSwayAmount, maxSwayAmount);
        moveSideways = Mathf.Clamp(moveSideways, -maxSwayAmount, maxSwayAmount);

        // Tworzenie wektora kompensacji ruchu
        Vector3 finalPosition = new Vector3(moveSideways, moveForwardBack, 0f);
        // The factor is Time.deltaTime times swaySmoothValue, about 0.067 at 60 frames per second,
        // so each frame covers only part of the distance.
        transform.localPosition = Vector3.Slerp(transform.localPosition, finalPosition + initialPosition, Time.deltaTime * swaySmoothValue);
    }
}
