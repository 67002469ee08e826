/*
 * Turns mouse movement into camera pitch and player yaw, scaled by the saved sensitivity, and
 * locks or frees the cursor from the pause state each frame. Looking stops during a glory kill or
 * after death, as read from PlayerStatsUi.
 */
using UnityEngine;
using DG.Tweening;
public class cameramovement : MonoBehaviour
{
    playermovement Playermovement;
    public float originalsensitivity;
    public float mousesensivity = 500f;
    public float mouseSmoothTime = 0.03f;

    public Transform player;
    public Transform Camera;
    pauseMenu pauseMenu;
    PlayerStatsUi playerStatsUi;
    private bool Look;

    Vector2 currentMouseDelta;
    Vector2 currentMouseDeltaVelocity;

    float cameraCap;

    void Awake()
    {
         // Finds the scene object named "player"; pauseMenu and PlayerStatsUi must be on a parent
         // of this object.
         Playermovement = GameObject.Find("player").GetComponent<playermovement>();
        pauseMenu = GetComponentInParent<pauseMenu>();

        playerStatsUi = GetComponentInParent<PlayerStatsUi>();
    }
    private void Start()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        originalsensitivity = PlayerPrefs.GetFloat("Sensitivity", 1);
        mousesensivity = PlayerPrefs.GetFloat("Sensitivity", 1);
        // The saved value, default 1, is multiplied by 10, so a saved 1.5 turns each unit of mouse
        // delta into 15 degrees.
        originalsensitivity= originalsensitivity * 10;
        mousesensivity= mousesensivity * 10; 
    }
    // Update is called once per frame
    void Update()
    {

        if (!pauseMenu.isPaused)
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        if (Look)
        {
            Vector2 targetMouseDelta = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
            currentMouseDelta = Vector2.SmoothDamp(currentMouseDelta, targetMouseDelta, ref currentMouseDeltaVelocity, mouseSmoothTime);

            cameraCap -= currentMouseDelta.y * mousesensivity;
            // Pitch is accumulated and clamped to plus or minus 90; assigning it as the only euler
            // angle also zeroes the camera's local yaw and roll.
            cameraCap = Mathf.Clamp(cameraCap, -90f, 90f);
            Camera.localEulerAngles = Vector3.right * cameraCap;
            player.Rotate(Vector3.up * currentMouseDelta.x * mousesensivity);
        }

       
                // Look is set after the look block, so a change in glorykill or isDead takes
                // effect one frame later.
                if (playerStatsUi.glorykill == true || playerStatsUi.isDead == true)
                {
                    Look = false;
                }
                else
                {
                    Look = true;

                }


        

        if (playerStatsUi.glorykill)
        {
            Vector3 eulerRotation = transform.eulerAngles;
            transform.eulerAngles = new Vector3(0, eulerRotation.y, eulerRotation.z);
        }

        
    }
    public void DoFov(float endvalue)
    {
        GetComponent<UnityEngine.Camera>().DOFieldOfView(endvalue, 0.25f);
    }  
    public void DoTilte(float zTilt)
    {
        transform.DOLocalRotate(new Vector3(0, 0, zTilt), 0.25f);
    }
    public void returnCam()
    {
        // Each call eases pitch toward 0 by a share of the remaining angle; at 60 fps t is about
        // 0.083, so 30 degrees becomes about 27.5.
        float t = Time.deltaTime * 5f;
        cameraCap = Mathf.Lerp(cameraCap, 0f, t);
        transform.localRotation = Quaternion.Euler(cameraCap, 0, 0);
    }
}
