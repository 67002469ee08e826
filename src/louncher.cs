/*
 * Fires projectiles from the parent Ammo component's grenades count while the left mouse button is
 * held, using the same shoot, spin, equip and crosshair cycle as the other weapons here. Update
 * starts Shoot when canShoot and the player's dead, paused and holding flags allow it. Shoot locks
 * canShoot, plays the clip and flash, launches bulletsPerShot projectiles with random spread, and
 * unlocks after fireRate seconds. While enabled it turns off canzoom on the parent WeaponAim, and
 * OnDisable turns it back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class louncher : MonoBehaviour
{
    public Transform bulletGunTip;
    public Transform[] muzzleFlashGunTips;     // Różne miejsca wylotu błysku
    public GameObject bulletPrefab;
    public AudioClip shootSound;
    public GameObject muzzleFlashPrefab;        // Prefab błysku lufy
    public GameObject gun;
    public string AnimName;
    public float SpinTime;
    public string EquipAnim;
    public float bulletSpeed = 10f;             // Prędkość pocisku
    /// <summary>
    /// The wait in seconds before the next shot can start.
    /// </summary>
    public float fireRate = 1f;                // Szybkość strzałów na sekundę
    public float spreadAngle = 10f;            // Kąt rozrzutu pocisków
    public int bulletsPerShot = 5;             // Liczba pocisków na strzał
    public int ammoussage = 1;                // ile amunicji jest zużywane na strzał
    public bool canShoot = true;
    public AudioSource audioSource;
    /// <summary>
    /// Index of the next flash point, cycled modulo the array length.
    /// </summary>
    private int currentMuzzleFlashGunTipIndex;
    public float EquipTime;
    public string SpinAnim;                // Nazwa animacji spinu
    public GameObject cam;              // Kamera gracza
    public string CamAnim;                // Nazwa animacji strzału
    private bool isSpinning = false;
    private Ammo ammo;
    public Vector3 startScale = new Vector3(2f, 2f, 2f);
    public PlayerStatsUi stats;
    /// <summary>
    /// Set from the inspector fireRate in Start; Update restores it whenever stats.Fast is false.
    /// </summary>
    public float OriginalFireRate;
    /// <summary>
    /// True once the Fast reduction has been applied, so fireRate is divided only once per Fast
    /// period.
    /// </summary>
    private bool alreadyDivided;
    private WeaponAim aim;
    private pauseMenu pause;
    private PickUpDrop drop;

    //Crosshair
    public Image image;
    private float targetScale;
    public float originalScale1;
    public float maxValue;
    /// <summary>
    /// Added to the crosshair scale on each shot.
    /// </summary>
    public float target;

    private Vector3 originalScale;
    private Canvas canvas;
    public Sprite crosshairS;
    private gunshwith Switch;



    void Start()
    {

        ammo = GetComponentInParent<Ammo>();
        // Captured before any Fast division so the delay can be restored.
        OriginalFireRate = fireRate;
        aim = GetComponentInParent<WeaponAim>();
        pause = GetComponentInParent<pauseMenu>();
        drop = GetComponentInParent<PickUpDrop>();
        Switch = GetComponentInParent<gunshwith>();

        canvas = FindObjectOfType<Canvas>();

        // Takes the first Image under the found Canvas named "Crosshair"; if none matches, image
        // keeps its inspector value.
        foreach (var img in canvas.GetComponentsInChildren<Image>())
        {
            // Check if the image has the specific name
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

        // Sprawdź, czy lewy przycisk myszki jest wciśnięty
        if (Input.GetMouseButton(0) && canShoot && !isSpinning && !stats.isDead && !pause.isPaused && !drop.holding)
        {
            // Shoot clears canShoot before returning, so holding the button fires once per
            // fireRate interval. The grenade count drops after the shot starts.
            StartCoroutine(Shoot());
            ammo.grenades -= ammoussage;
        }

        // Out of grenades and the button released: asks the parent gunshwith to switch to slot 0.
        if (Input.GetMouseButtonUp(0) && ammo.grenades < 1)
        {
            Switch.SwitchToSlot(0);
        }

        // Checked every frame, so with fewer than 1 grenade no shot starts even after canShoot is
        // set back.
        if (ammo.grenades < 1)
        {
            canShoot = false;
        }

        // Sprawdź, czy R jest wciśnięte
        if (Input.GetKey(KeyCode.R) && !isSpinning)
        {
            StartCoroutine(Spin());
        }

        // Example with fireRate 1.5: while Fast it is divided once to 1; it goes back to 1.5 when
        // Fast ends.
        if (stats.Fast)
        {
            FastShoot();
            alreadyDivided = true;
        }
        else
        {
            fireRate = OriginalFireRate;
            alreadyDivided = false;
        }

        // Shrinks 0.01 per frame toward originalScale1 and never exceeds maxValue.
        image.rectTransform.localScale = new Vector3(targetScale, targetScale, targetScale);
        if (targetScale >= originalScale1)
        {
            targetScale -= 0.01f;
        }
        targetScale = Mathf.Clamp(targetScale, originalScale1, maxValue);
    }

    void OnEnable()
    {
        // OnEnable runs before Start on the first enable, so ammo is fetched here too.
        ammo = GetComponentInParent<Ammo>();
        image.rectTransform.localScale = startScale;
        image.sprite = crosshairS;
        isSpinning = false; // Spin is not active when switching to the weapon
        cam.GetComponent<Animator>().Play("New State");
        StartCoroutine(GunSwitch());
        canShoot = true;
        StartCoroutine(Equip());
        // Passes the class name "louncher" to stats.
        stats.SetCurrentAmmo(this.GetType().Name);

        // Zoom is turned off while the launcher is active; OnDisable turns it back on. The first
        // enable comes before Start, so aim is looked up here.
        aim = GetComponentInParent<WeaponAim>();
        aim.canzoom = false;

        if (ammo.grenades < 1)
        {
            canShoot = false;
        }
    }
    /// <summary>
    /// Uses the aim reference from OnEnable and turns zoom back on when the launcher is disabled.
    /// </summary>
    void OnDisable()
    {
        aim.canzoom = true;
    }

    /// <summary>
    /// Lets other code block or allow firing; Update turns canShoot back off while grenades are
    /// below 1.
    /// </summary>
    public void SetActive(bool value)
    {
        canShoot = value;
    }

    private System.Collections.IEnumerator Shoot()
    {

        canShoot = false;

        targetScale += target;

        // Cuts off the previous shot's sound before the new one plays.
        audioSource.Stop();

        if (shootSound != null)
        {
            audioSource.PlayOneShot(shootSound);
        }


        gun.GetComponent<Animator>().Play(AnimName);

        cam.GetComponent<Animator>().Play(CamAnim);
        // Instantiate muzzle flash at the selected gun tip
        if (muzzleFlashPrefab != null)
        {
            Transform muzzleFlashTip = muzzleFlashGunTips[currentMuzzleFlashGunTipIndex];
            // The flash is turned 180 degrees about the tip's Y axis, follows the tip as its
            // child, and is removed after 0.1 seconds.
            GameObject muzzleFlash = Instantiate(muzzleFlashPrefab, muzzleFlashTip.position, muzzleFlashTip.rotation * Quaternion.Euler(0, 180, 0));
            muzzleFlash.transform.parent = muzzleFlashTip;
            Destroy(muzzleFlash, 0.1f); // Zniszcz błysk po 0.1 sekundy

            // Zmień indeks do następnej końcówki błysku
            currentMuzzleFlashGunTipIndex = (currentMuzzleFlashGunTipIndex + 1) % muzzleFlashGunTips.Length;
        }

        // Tworzenie pocisków z losowym rozrzutem
        for (int i = 0; i < bulletsPerShot; i++)
        {
            // Losowanie kąta rozrzutu
            float randomAngleY = Random.Range(-spreadAngle, spreadAngle);
            float randomAngleX = Random.Range(-spreadAngle, spreadAngle);
            // Pitch and yaw each fall within [-spreadAngle, spreadAngle] degrees of the tip's
            // forward.
            Quaternion spreadRotation = Quaternion.Euler(randomAngleY, randomAngleX, 0);

            // Instantiate bullet with random rotation
            GameObject bullet = Instantiate(bulletPrefab, bulletGunTip.position, bulletGunTip.rotation * spreadRotation);
            // The projectile prefab needs a Rigidbody; each projectile leaves along its own spread
            // direction at bulletSpeed.
            bullet.GetComponent<Rigidbody>().velocity = bullet.transform.forward * bulletSpeed;
        }

        // Zakończ strzelanie i czekaj na odstęp czasu
        yield return new WaitForSeconds(fireRate);

        // A Spin started during the wait keeps its clip; otherwise the gun returns to idle.
        if (!isSpinning)
        {
            gun.GetComponent<Animator>().Play("New State");
        }

        cam.GetComponent<Animator>().Play("New State");
        canShoot = true;
        // The count was already reduced in Update, so the last grenade leaves canShoot false.
        if (ammo.grenades <= 0)
        {
            canShoot = false;
        }
    }

    private System.Collections.IEnumerator Spin()
    {
        isSpinning = true;
        gun.GetComponent<Animator>().Play(SpinAnim);

        yield return new WaitForSeconds(SpinTime);

        // The spin clip stays when firing is blocked at this point.
        if (canShoot == true)
        {
            gun.GetComponent<Animator>().Play("New State");
        }

        isSpinning = false;
    }
    private System.Collections.IEnumerator Equip()
    {
        gun.GetComponent<Animator>().Play(EquipAnim);

        yield return new WaitForSeconds(EquipTime);
        if (canShoot == true)
        {
            gun.GetComponent<Animator>().Play("New State");
        }

    }
    private System.Collections.IEnumerator GunSwitch()
    {
        cam.GetComponent<Animator>().Play("CamGunSwitch");

        // Fixed 0.59 second wait for the camera switch clip.
        yield return new WaitForSeconds(0.59f);
        if (canShoot == true)
        {
            cam.GetComponent<Animator>().Play("New State");
        }

    }
    private void FastShoot()
    {
        if (!alreadyDivided)
        {
            // Shortens the fire delay by a factor of 1.5; Update sets alreadyDivided right after,
            // so this divides only once.
            fireRate /= 1.5f;
        }
    }

}
