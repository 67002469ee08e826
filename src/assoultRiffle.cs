/*
 * An automatic player gun. While the left button is held and a shot is allowed, Update starts
 * Shoot and takes ammoussage rounds from the shared Ammo store. Shoot plays sound and animations,
 * fires bulletsPerShot spread projectiles and ejects a shell. It reopens canShoot only after
 * fireRate seconds, which sets the rate of fire. Each shot also widens the spread and enlarges the
 * canvas crosshair, and Update shrinks both back every frame. Running dry switches to slot 0 on
 * button release, and the Fast flag on the player stats shortens the fire interval.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.UI;


public class assoultRiffle : MonoBehaviour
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
    public bool canShoot = true;
    public GameObject gun;
    public string AnimName;
    public string AnimName2;
    public string EquipAnim;
    public AudioSource audioSource;
    private int currentMuzzleFlashGunTipIndex;
    public float EquipTime;
    public float SpinTime;
    public string SpinAnim;
    public GameObject cam;
    public string CamAnim;
    public float ejectionForce = 2f;
    public float lifeTime = 3f;
    private bool isSpinning;
    public PlayerStatsUi stats;
    public float OriginalFireRate;
    private bool alreadyDivided;
    pauseMenu pause;
    Ammo ammo;
    PickUpDrop drop;
    public Transform ejectionPoint;
    public GameObject shellPrefab;
    /// <summary>
    /// The crosshair scale applied on enable, before Update takes over with targetScale.
    /// </summary>
    public Vector3 startScale = new Vector3(2f, 2f, 2f);

    public Image image;
    float targetScale;
    public float originalScale1;
    public float maxValue;
    /// <summary>
    /// Added on each shot to both the crosshair scale and the spread angle.
    /// </summary>
    public float target;
    private Vector3 originalScale;
    private Canvas canvas;
    private float randompitch;
    public Sprite crosshairS;
    private float StartSpread;
    public float MaxSpread;
    /// <summary>
    /// The spread removed each frame while it is above the starting angle.
    /// </summary>
    public float MinusAmount;

    private gunshwith Switch;

    void Start()
    {
        StartSpread = spreadAngle;
        ammo = GetComponentInParent<Ammo>();
        OriginalFireRate = fireRate;
        pause = GetComponentInParent<pauseMenu>();
        drop = GetComponentInParent<PickUpDrop>();
        Switch = GetComponentInParent<gunshwith>();
        canvas = FindObjectOfType<Canvas>();
        // Takes the first canvas Image named Crosshair.
        foreach (Image img in canvas.GetComponentsInChildren<Image>())
        {
            if (img.gameObject.name == "Crosshair")
            {
                Debug.Log("Crosshair image found.");
                image = img;
                break;
            }
        }
        originalScale = image.rectTransform.localScale;
    }

    void Update()
    {
        if (Input.GetMouseButton(0) && canShoot && !isSpinning && !stats.isDead && !pause.isPaused && !drop.holding)
        {
            StartCoroutine(Shoot());
            // Ammo is taken here rather than in Shoot, once per started shot.
            ammo.riffleammo = ammo.riffleammo - ammoussage;

        }
        if (ammo.riffleammo <= 0)
        {
            canShoot = false;
        }
        if (Input.GetMouseButtonUp(0) && ammo.riffleammo <= 0)
        {
            Switch.SwitchToSlot(0);
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Every release returns the gun animator to its rest state after 0.57 s.
            StartCoroutine(StopRecoil());
        }
        if (Input.GetKey(KeyCode.R) && !isSpinning)
        {
            StartCoroutine(Spin());
        }


        // alreadyDivided makes the division happen once per Fast spell: 0.3 s becomes 0.2 s and
        // stays there until Fast ends and OriginalFireRate returns.
        if (stats.Fast == true)
        {
            FastShoot();
            alreadyDivided = true;
        }
        else
        {
            fireRate = OriginalFireRate;
            alreadyDivided = false;
        }
        image.rectTransform.localScale = new Vector3(targetScale, targetScale, targetScale);
        // With originalScale1 1, maxValue 2 and target 0.2, a shot lifts the scale to 1.2 and 20
        // frames shrink it back to 1; the clamp keeps it between 1 and 2.
        if (targetScale >= originalScale1)
        {
            targetScale -= 0.01f;
        }
        // Clamp the target value to ensure it doesn't go below the threshold
        targetScale = Mathf.Clamp(targetScale, originalScale1, maxValue);
        if (spreadAngle > StartSpread)
        {
            spreadAngle -= MinusAmount;
        }
        spreadAngle = Mathf.Clamp(spreadAngle, StartSpread, MaxSpread);
    }



    void OnEnable()
    {
        ammo = GetComponentInParent<Ammo>();
        isSpinning = false;
        cam.GetComponent<Animator>().Play("New State");
        StartCoroutine(GunSwitch());
        canShoot = true;
        StartCoroutine(Equip());
        // Passes this class name, assoultRiffle, to the stats as the current ammo type.
        stats.SetCurrentAmmo(this.GetType().Name);
        image.rectTransform.localScale = startScale;
        image.sprite = crosshairS;
        // Rechecked after canShoot was forced true above, so an empty gun stays locked.
        if (ammo.riffleammo <= 0)
        {
            canShoot = false;
        }
    }
    public void SetActive(bool value)
    {
        canShoot = value;
    }
    IEnumerator Shoot()
    {
        spreadAngle += target;
        canShoot = false;
        if (stats.slowsound == true)
        {
            randompitch = Random.Range(0.4f, 0.6f);
        }
        else
        {
            randompitch = Random.Range(0.9f, 1.1f);
        }

        audioSource.pitch = randompitch;

        targetScale += target;
        // Stops whatever this source is playing before the new shot sounds.
        audioSource.Stop();
        if (shootSound != null)
        {

            audioSource.PlayOneShot(shootSound);
        }
        gun.GetComponent<Animator>().Play(AnimName);
        cam.GetComponent<Animator>().Play(CamAnim);
        if (muzzleFlashPrefab != null)
        {
            Transform currentMuzzleFlashGunTip = muzzleFlashGunTips[currentMuzzleFlashGunTipIndex];
            // The flash is turned 180 degrees about Y from the tip and parented so it moves with
            // the gun for its 0.1 s life.
            GameObject muzzleFlash = Instantiate(muzzleFlashPrefab, currentMuzzleFlashGunTip.position, currentMuzzleFlashGunTip.rotation * Quaternion.Euler(0, 180, 0));
            muzzleFlash.transform.parent = currentMuzzleFlashGunTip;
            Destroy(muzzleFlash, 0.1f); // Destroy the muzzle flash prefab after 0.1 seconds

            // Tips are used in turn: with two tips, the order is 0, 1, 0, 1.
            currentMuzzleFlashGunTipIndex = (currentMuzzleFlashGunTipIndex + 1) % muzzleFlashGunTips.Length;
        }
        // Create the bullets
        for (int i = 0; i < bulletsPerShot; i++)
        {

            // Each projectile gets its own random pitch and yaw within ±spreadAngle, so at 10
            // degrees a bullet may leave up to 10 degrees off on each axis.
            float randomSpreadX = Random.Range(-spreadAngle, spreadAngle);
            float randomSpreadY = Random.Range(-spreadAngle, spreadAngle);
            Quaternion spreadRotation = Quaternion.Euler(randomSpreadX, randomSpreadY, 0);
            GameObject bullet = Instantiate(bulletPrefab, bulletGunTip.position, bulletGunTip.rotation * spreadRotation);
            bullet.GetComponent<Rigidbody>().velocity = bullet.transform.forward * bulletSpeed;
        }
        if (shellPrefab != null && ejectionPoint != null)
        {
            GameObject shell = Instantiate(shellPrefab, ejectionPoint.position, ejectionPoint.rotation);
            shell.transform.parent = ejectionPoint;
            Destroy(shell, lifeTime);
        }

        // canShoot stays false during this wait, so fireRate is the gap between shots.
        yield return new WaitForSeconds(fireRate);
        gun.GetComponent<Animator>().Play(AnimName2);
        cam.GetComponent<Animator>().Play("New State");
        canShoot = true;
        if (ammo.riffleammo <= 0)
        {
            canShoot = false;
        }
    }
    private IEnumerator StopRecoil()
    {

        yield return new WaitForSeconds(0.57f);
        gun.GetComponent<Animator>().Play("New State");

    }
    private IEnumerator Spin()
    {
        isSpinning = true;
        gun.GetComponent<Animator>().Play(SpinAnim);
        yield return new WaitForSeconds(SpinTime);
        // The rest pose is restored only while the gun can fire.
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
