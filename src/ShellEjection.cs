using UnityEngine;

public class ShellEjection : MonoBehaviour
{
	public Transform ejectionPoint;
	public GameObject shellPrefab;
	public float ejectionForce = 2f;
	public float lifeTime = 3f;

	// Update is called once per frame
	void Update()
	{
		// Fires on every click, independent of ammo, pause or the weapon's own firing state.
		if (Input.GetMouseButtonDown(0))
		{
			// Eject a shell when the left mouse button is clicked
			EjectShell();
		}
	}

	void EjectShell()
	{
		if (shellPrefab != null && ejectionPoint != null)
		{
			// Instantiate the shell prefab at the ejection point
			GameObject shell = Instantiate(shellPrefab, ejectionPoint.position, ejectionPoint.rotation);

			// Apply physics forces to the shell to simulate ejection
			Rigidbody shellRigidbody = shell.GetComponent<Rigidbody>();
			// Prefabs without a Rigidbody still spawn and are destroyed, but do not move.
			if (shellRigidbody != null)
			{
				shellRigidbody.AddForce(ejectionPoint.forward * ejectionForce, ForceMode.Impulse);
			}

			// Destroy the shell after a few seconds
			Destroy(shell, lifeTime);
		}
	}
}
