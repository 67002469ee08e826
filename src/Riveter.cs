using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Multi-barrel spread weapon. Each volley spends ammoussage from the parent Ammo's rockets, grows
/// the crosshair, and blocks further volleys for fireRate seconds.
/// </summary>
public class Riveter : MonoBehaviour
{
	public Transform bulletGunTip;
	public Transform[] muzzleFlashGunTips;
	public GameObject bulletPrefab;
	public AudioClip shootSound;
	public GameObject muzzleFlashPrefab;
	public float bulletSpeed = 10f;
	public float fireRate = 1f;
	public float spreadAngle = 10f;
	public int bulletsPerShot = 5;
	public int ammoussage = 1;
	public GameObject gun;
	public string AnimName;
	public bool canShoot = true;
	public float SpinTime;
	public string EquipAnim;
	public AudioSource audioSource;
	private int currentMuzzleFlashGunTipIndex = 0;
	public string SpinAnim;
	public GameObject cam;
	public string CamAnim;
	public float EquipTime;
	private Ammo ammo;
	private bool isSpinning = false;
	public PlayerStatsUi stats;
	public float OriginalFireRate;
	private bool alreadyDivided = false;
	private pauseMenu pause;
	private PickUpDrop drop;
	public Vector3 startScale = new Vector3(2f, 2f, 2f);
	public Image image; // Reference to the Image component that shows the crosshair
	private float targetScale;
	// Original scale of the crosshair image
	public float originalScale1;
	// Maximum scale value
	public float maxValue;
	public float target;
	private Vector3 originalScale;
	private Canvas canvas;
	public Sprite crosshairS;

	// Start is called before the first frame update
	private gunshwith Switch;
	void Start()
	{
		ammo = GetComponentInParent<Ammo>();
		OriginalFireRate = fireRate;
		pause = GetComponentInParent<pauseMenu>();
		drop = GetComponentInParent<PickUpDrop>();
		Switch = GetComponentInParent<gunshwith>();
		canvas = FindObjectOfType<Canvas>();
		Image[] images = canvas.GetComponentsInChildren<Image>();
		foreach (Image image in images)
		{
			// Check if the image's game object name is "Crosshair"
			if (image.gameObject.name == "Crosshair")
			{
				// Debugging output
				Debug.Log("Crosshair image found.");

				// Use it as the crosshair image
				this.image = image;

				break;
			}
		}
		// If no image named "Crosshair" exists, the inspector-assigned image is used instead.
		originalScale = image.rectTransform.localScale;
	}


	// Update is called once per frame
	void Update()
	{
		// Check if the player can shoot and is not already spinning
		if (Input.GetMouseButton(0) && canShoot && !isSpinning && !stats.isDead && !pause.isPaused && !drop.holding)
		{
			// Shoot the gun
			StartCoroutine(Shoot());
			// Ammo is charged when the volley starts, so rockets can go below zero if ammoussage
			// is larger than what remains.
			ammo.rockets -= ammoussage;
		}
		if (Input.GetMouseButtonUp(0) && ammo.rockets < 1)
		{
			Switch.SwitchToSlot(0);
		}

		if (ammo.rockets < 1)
		{
			canShoot = false;
		}

		// Check if the player pressed the R key and is not already spinning
		if (Input.GetKey(KeyCode.R) && !isSpinning)
		{
			// Start the gun spin coroutine
			StartCoroutine(Spin());
		}

		// FastShoot divides only once because alreadyDivided is set after the first call. Example:
		// fireRate 1 becomes about 0.667 and stays there while Fast is true.
		if (stats.Fast)
		{
			FastShoot();
			alreadyDivided = true;
		}

		else
		{
			// Leaving the bonus restores the rate captured in Start, so fireRate edited at runtime
			// is overwritten every frame.
			fireRate = OriginalFireRate;
			alreadyDivided = false;
		}
		image.rectTransform.localScale = new Vector3(targetScale, targetScale, targetScale);

		// Shrinks the crosshair by 0.01 per frame, so the recovery speed depends on frame rate.
		// The clamp below keeps it within originalScale1..maxValue.
		if (targetScale >= originalScale1)
		{
			targetScale -= 0.01f;
		}

		targetScale = Mathf.Clamp(targetScale, originalScale1, maxValue);
	}

	private void OnEnable()
	{
		ammo = GetComponentInParent<Ammo>();
		// startScale is shown only until the first Update, which overwrites it with targetScale.
		image.rectTransform.localScale = startScale;
		image.sprite = crosshairS;
		isSpinning = false;
		cam.GetComponent<Animator>().Play("New State");
		StartCoroutine(GunSwitch());
		canShoot = true;
		StartCoroutine(Equip());
		stats.SetCurrentAmmo(GetType().Name);
		// Equipping an empty weapon leaves it unable to fire. The switch to slot 0 happens only on
		// a mouse release.
		if (ammo.rockets < 1)
		{
			canShoot = false;
		}
	}

	public void SetActive(bool value)
	{
		canShoot = value;
	}

	private IEnumerator Shoot()
	{
		// Set canShoot to false to prevent continuous firing
		canShoot = false;
		// Each volley widens the crosshair by target. Update caps the result at maxValue.
		targetScale += target;
		// Stop the current sound and play the shoot sound
		audioSource.Stop();
		if (shootSound != null)
		{
			audioSource.PlayOneShot(shootSound);
		}

		gun.GetComponent<Animator>().Play(AnimName);

		cam.GetComponent<Animator>().Play(CamAnim);

		if (muzzleFlashPrefab != null)
		{
			Transform currentGunTip = muzzleFlashGunTips[currentMuzzleFlashGunTipIndex];
			// The flash is turned 180 degrees about Y relative to the tip.
			GameObject muzzleFlash = Instantiate(muzzleFlashPrefab, currentGunTip.position, currentGunTip.rotation * Quaternion.Euler(0f, 180f, 0f));
			muzzleFlash.transform.parent = currentGunTip;
			Destroy(muzzleFlash, 0.1f);  // Adjust the destroy time

			// Increment the current gun tip index
			currentMuzzleFlashGunTipIndex = (currentMuzzleFlashGunTipIndex + 1) % muzzleFlashGunTips.Length;
		}

		// Shoot multiple bullets
		for (int i = 0; i < bulletsPerShot; i++)
		{
			// Calculate a random spread angle for each axis
			float spreadX = Random.Range(-spreadAngle, spreadAngle);
			float spreadY = Random.Range(-spreadAngle, spreadAngle);

			// Apply the spread to the gun tip rotation
			Quaternion spreadRotation = Quaternion.Euler(spreadX, spreadY, 0f);

			// Instantiate a new bullet prefab at the gun tip position and rotation
			GameObject bullet = Instantiate(bulletPrefab, bulletGunTip.position, (this.bulletGunTip.rotation * spreadRotation));

			// Set the velocity of the bullet to simulate its forward movement
			bullet.GetComponent<Rigidbody>().velocity = bullet.transform.forward * bulletSpeed;
		}

		// Wait for the fire rate before allowing shooting again
		yield return new WaitForSeconds(fireRate);
		canShoot = true;
		// Keeps a running spin animation from being cut off by the idle reset.
		if (!isSpinning)
		{
			gun.GetComponent<Animator>().Play("New State");
		}
		cam.GetComponent<Animator>().Play("New State");
		// Re-locks firing if the last volley emptied the ammo, since canShoot was just set back to
		// true.
		if (ammo.rockets <= 0)
		{
			canShoot = false;
		}
	}

	private IEnumerator Spin()
	{
		// Set isSpinning to true to prevent shooting during spin
		isSpinning = true;

		// Play the spin animation on the gun
		gun.GetComponent<Animator>().Play(SpinAnim);

		// Wait for the spin animation to finish
		yield return new WaitForSeconds(SpinTime);

		// Set isSpinning back to false to allow shooting again
		if (canShoot)
		{
			gun.GetComponent<Animator>().Play("New State");
		}
		isSpinning = false;
	}

	private IEnumerator Equip()
	{
		gun.GetComponent<Animator>().Play(EquipAnim);
		yield return new WaitForSeconds(EquipTime);
		if (canShoot)
		{
			gun.GetComponent<Animator>().Play("New State");
		}
	}

	private IEnumerator GunSwitch()
	{
		cam.GetComponent<Animator>().Play("CamGunSwitch");
		// Fixed delay matched to the camera switch clip. Changing the clip's length needs this
		// value changed too.
		yield return new WaitForSeconds(0.59f);
		if (canShoot)
		{
			cam.GetComponent<Animator>().Play("New State");
		}
	}

	private void FastShoot()
	{
		if (alreadyDivided == false)
		{
			fireRate = fireRate / 1.5f;
		}
	}
}
