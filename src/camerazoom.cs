using UnityEngine;

/// <summary>
/// Right click toggles zoom, and the field of view eases toward 20 or 80.
/// </summary>
public class camerazoom : MonoBehaviour
{
    private bool isZoomed = false;
     private int zoom = 20;
    private int normal = 80;
    private float smooth = 5;


    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            isZoomed = !isZoomed;
        }

        // Each frame closes a share of the gap; with Time.deltaTime at 0.02 the factor is 0.1, so
        // 80 moves to 74 on the first zoomed frame.
        if (isZoomed)
            GetComponent<Camera> ().fieldOfView = Mathf.Lerp(GetComponent<Camera> ().fieldOfView, zoom, Time.deltaTime * smooth);
        else
            GetComponent<Camera> ().fieldOfView = Mathf.Lerp(GetComponent<Camera> ().fieldOfView, normal, Time.deltaTime * smooth);
    }
}
