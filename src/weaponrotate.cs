/*
 * Each frame casts a ray along the camera's forward and, on a hit, turns this object's forward
 * toward the reversed surface normal; without a hit the rotation is left unchanged.
 */
using UnityEngine;

public class weaponrotate : MonoBehaviour
{
    public Transform playerCamera; 

    public float maxDistance = 2f; 
    public float rotationSpeed = 5f; 

    void Update()
    {
        HandleWeaponRotation();
    }

    void HandleWeaponRotation()
    {
        
        Vector3 rayOrigin = playerCamera.position; 
        Vector3 rayDirection = playerCamera.forward; 

        
        RaycastHit hit;
        if (Physics.Raycast(rayOrigin, rayDirection, out hit, maxDistance))
        {
            
            RotateWeaponAwayFromWall(hit.normal, hit.distance);
        }
    }

    void RotateWeaponAwayFromWall(Vector3 hitNormal, float distanceToWall)
    {
        
        // Closer hits give smaller steps: 0.5 of maxDistance 2 gives 0.25.
        float wallProximityFactor = Mathf.Clamp01(distanceToWall / maxDistance);

        
        Vector3 newDirection = Vector3.Slerp(transform.forward, -hitNormal, rotationSpeed * wallProximityFactor * Time.deltaTime);

        
        // LookRotation uses world up, replacing any roll.
        transform.rotation = Quaternion.LookRotation(newDirection);
    }
}
