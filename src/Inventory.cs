using UnityEngine;

/// <summary>
/// Breakable pickup: damage reduces drop, and the object is destroyed at zero or below.
/// </summary>
public class Inventory : MonoBehaviour
{
    public float drop = 2;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Commence(float amount)
    {
        drop -= amount;
        if (drop <= 0)
        {
            Go();
        }
    }
    private void Go()
    {
        Destroy(gameObject); 
    }
}
