/*
 * While the left mouse button is held, each frame adds random jitter to accumulated angles, clamps
 * them per axis and writes them as the camera's local rotation. Every frame, Update then eases the
 * camera back toward the rotation captured in Start, so playerCamera must be assigned before Start
 * runs.
 */
using UnityEngine;

public class WeaponRecoil : MonoBehaviour
{
    public Transform playerCamera; 

    public float maxRecoilAngleX = 5f; 
    public float maxRecoilAngleY = 2f; 
    public float maxRecoilAngleZ = 1f; 
    public float recoilSpeed = 5f;     
    public float recoilPower = 1f;    
    public float recoverySpeed = 2f; 

    private Quaternion originalRotation; 
    private Vector3 currentRecoilAngles; 

    
    void Start()
    {
        originalRotation = playerCamera.localRotation; 
    }

    
    void Update()
    {
        if (Input.GetMouseButton(0)) 
        {
            ApplyRecoil();
        }

        
        // Runs on recoil frames too, so each kick is pulled back at once; with recoverySpeed 2 at
        // 60 fps, t is about 0.03 per frame.
        playerCamera.localRotation = Quaternion.Slerp(playerCamera.localRotation, originalRotation, Time.deltaTime * recoverySpeed);
    }

    
    void ApplyRecoil()
    {
        
        float recoilX = Random.Range(-recoilPower, recoilPower);
        float recoilY = Random.Range(-recoilPower, recoilPower);
        float recoilZ = Random.Range(-recoilPower, recoilPower);

        
        currentRecoilAngles += new Vector3(recoilX, recoilY, recoilZ);

        
        // Clamping after accumulation caps drift, e.g. x at 4.5 plus 1 becomes 5.5, clamped to 5.
        currentRecoilAngles.x = Mathf.Clamp(currentRecoilAngles.x, -maxRecoilAngleX, maxRecoilAngleX);
        currentRecoilAngles.y = Mathf.Clamp(currentRecoilAngles.y, -maxRecoilAngleY, maxRecoilAngleY);
        currentRecoilAngles.z = Mathf.Clamp(currentRecoilAngles.z, -maxRecoilAngleZ, maxRecoilAngleZ);

        
        // Absolute rotation, not offset from originalRotation.
        playerCamera.localRotation = Quaternion.Euler(
            -currentRecoilAngles.x,
            -currentRecoilAngles.y,
            -currentRecoilAngles.z
        );

        
        // Decays stored angles after writing them, shrinking the next frame's base.
        currentRecoilAngles = Vector3.Lerp(currentRecoilAngles, Vector3.zero, Time.deltaTime * recoilSpeed);
    }
}
