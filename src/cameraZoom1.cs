/*
 * Tweens the attached camera's field of view to the given value over 0.25 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class cameraZoom1 : MonoBehaviour
{
    public void DoFov(float endvalue)
    {
        GetComponent<Camera>().DOFieldOfView(endvalue, 0.25f);
    }
}
