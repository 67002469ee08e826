using UnityEngine;

public class WeaponAim : MonoBehaviour
{
    public cameramovement co;
    public cameraZoom1 zoom1;
    public bool canzoom;
    public Sword sword;
    // Start is called before the first frame update
    void Start()
    {
        co.originalsensitivity=co.mousesensivity;

    }

    // Update is called once per frame
    void Update()
    {
        // Zoom halves mouse sensitivity.
        if (Input.GetMouseButtonDown(1) && canzoom && !sword.SwordActive)
        {
            co.DoFov(25f);
            co.mousesensivity/=2;
            zoom1.DoFov(25f);
        }
        // Release always restores the saved sensitivity, even if zoom was blocked.
        if (Input.GetMouseButtonUp(1))
        {
            co.DoFov(80f);
            co.mousesensivity = co.originalsensitivity;

            zoom1.DoFov(80f);
        }
        
    }
}
