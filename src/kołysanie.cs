/*
 * Tweens this object's local rotation over 0.25 seconds to a tilt on z or on x, setting the other
 * two axes to 0.
 */
using DG.Tweening;
 using UnityEngine;
using UnityEngine.UIElements;

public class kołysanie : MonoBehaviour
{
     
     void Start()
    {

     }

    void Update()
    {
        
    }
    public void DoTilte(float zTilt)  
    {
        transform.DOLocalRotate(new Vector3(0, 0, zTilt), 0.25f);
    }
    public void DoTilte2(float xTilt)  
    {
        transform.DOLocalRotate(new Vector3(xTilt, 0, 0), 0.25f);
    }
}
