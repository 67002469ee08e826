using UnityEngine;

/// <summary>
/// Has no behaviour. Attaching it has no effect.
/// </summary>
public class weaponPickUp : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
