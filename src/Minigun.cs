/*
 * Fires a continuous stream of Rigidbody projectiles while the left mouse button is held, spending
 * the parent Ammo component's minigunAmmo. Each shot started from Update locks canShoot, spawns a
 * flash, pellets and a shell at once, and unlocks after fireRate seconds. spreadAngle widens by
 * target with every shot, and Update narrows it each frame back toward its Start value, alongside
 * the same crosshair growth and decay. Releasing the button or running out plays a stop clip
 * through Stop. Equip, Spin and GunSwitch reset their animators only when canShoot is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class Minigun : MonoBehaviour
{
    public Transform bulletGunTip;
    public Transform[] muzzleFlashGunTips;     // Różne miejsca wylotu błysku
    public GameObject bulletPrefab;
    public AudioClip shootSound;
    public GameObject muzzleFlashPrefab;        // Prefab błysku lufy
    public float bulletSpeed = 10f;             // Prędkość pocisku
    /// <summary>
    /// Used as the wait in seconds between shots rather than as a count per second.
    /// </summary>
    public float fireRate = 1f;                // Szybkość strzałów na sekundę
    public float spreadAngle = 10f;            // Kąt rozrzutu pocisków
    public int bulletsPerShot = 5;             // Liczba pocisków na strzał
    public int ammoussage = 1;
    public bool canShoot = true;               // Czy broń może strzelać
    public float EquipTime;
    public AudioSource audioSource;
    /// <summary>
    /// Index of the next flash point, advanced modulo the array length after each flash.
    /// </summary>
    private int currentMuzzleFlashGunTipIndex;
    public GameObject gun;
    public string AnimName;
    public float SpinTime;
    public string EquipAnim;
    public string SpinAnim;                // Nazwa animacji spinu
    public GameObject cam;              // Kamera gracza
    public string CamAnim;                // Nazwa animacji strzału
    private bool isSpinning = false;
    public PlayerStatsUi stats;
    /// <summary>
    /// Filled from the inspector fireRate in Start; Update restores it whenever stats.Fast is
    /// false.
    /// </summary>
    public float OriginalFireRate;
    private bool alreadyDivided;
    private pauseMenu pause;
    private Ammo ammo;
    private PickUpDrop drop;

    //Shell
    public Transform ejectionPoint;             // Punkt skąd tuleja będzie wyrzucana
    public GameObject shellPrefab;              // Prefab tulei
    public float ejectionForce = 2f;
    public float lifeTime = 3f;

    //Crosshair
    public Image image;
    private float targetScale;
    public float originalScale1;
    public float maxValue;
    public float target;

    private Vector3 originalScale;
    private Canvas canvas;
    public Sprite crosshairS;

    /// <summary>
    /// The inspector spreadAngle captured in Start, and the floor that the spread decays back to.
    /// </summary>
    private float StartSpread;
    /// <summary>
    /// Ceiling for spreadAngle during sustained fire.
    /// </summary>
    public float MaxSpread;
    /// <summary>
    /// Amount taken from spreadAngle on each frame it is above StartSpread.
    /// </summary>
    public float MinusAmount;

    private gunshwith Switch;

    /// <summary>
    /// Scale the crosshair gets in OnEnable until Update applies targetScale on the next frame.
    /// </summary>
    public Vector3 startScale = new Vector3(2f, 2f, 2f);

    void Start()
    {
        ammo = GetComponentInParent<Ammo>();
        OriginalFireRate = fireRate;
        // Must run before any shot, since Update clamps spreadAngle to at least this value.
        StartSpread = spreadAngle;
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

        // Shoot clears canShoot before returning, so at most one shot starts per fireRate
        // interval. Ammo is taken after the shot starts.
        if (Input.GetMouseButton(0) && canShoot && !isSpinning && !stats.isDead && !pause.isPaused && !drop.holding)
        {
            StartCoroutine(Shoot());
            ammo.minigunAmmo -= ammoussage;
        }

        // Out of ammo and the button released: asks the parent gunshwith for slot 0.
        if (Input.GetMouseButtonUp(0) && ammo.minigunAmmo < 1)
        {
            Switch.SwitchToSlot(0);
        }
        if (ammo.minigunAmmo < 1)
        {
            canShoot = false;
        }
        // This holds on every frame while ammo is below 1, so a new Stop coroutine starts on each
        // such frame, not only once.
        if (Input.GetMouseButtonUp(0) || ammo.minigunAmmo < 1)
        {
            StartCoroutine(Stop());
        }
        if (Input.GetKey(KeyCode.R) && !isSpinning)
        {
            StartCoroutine(Spin());
        }
        // Example with fireRate 0.1: while Fast it becomes about 0.067 once; when Fast ends it
        // returns to 0.1.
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

        // Crosshair decay is per frame: it drops 0.01 each frame and is clamped between
        // originalScale1 and maxValue.
        image.rectTransform.localScale = new Vector3(targetScale, targetScale, targetScale);
        if (targetScale >= originalScale1)
        {
            targetScale -= 0.01f;
        }
        targetScale = Mathf.Clamp(targetScale, originalScale1, maxValue);
        // Example with StartSpread 5, MaxSpread 15, target 0.5 and MinusAmount 0.02: 20 quick
        // shots raise the spread to 15, and it takes 500 frames without firing to fall back to 5.
        if (spreadAngle > StartSpread)
        {
            spreadAngle -= MinusAmount;
        }
        spreadAngle = Mathf.Clamp(spreadAngle, StartSpread, MaxSpread);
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
        // Passes the class name "Minigun", so renaming the class changes what stats receives.
        stats.SetCurrentAmmo(this.GetType().Name);
        if (ammo.minigunAmmo < 1)
        {
            canShoot = false;
        }
    }

    /// <summary>
    /// Lets other code block or allow firing; Update turns canShoot off again while ammo is below
    /// 1.
    /// </summary>
    public void SetActive(bool value)
    {
        canShoot = value;
    }

    private System.Collections.IEnumerator Shoot()
    {

        canShoot = false;

        targetScale += target;
        // The same target value widens both the crosshair and the spread; Update caps the spread
        // at MaxSpread.
        spreadAngle += target;


        // The audio source is not stopped first, so sounds from quick shots overlap.
        if (shootSound != null)
        {
            audioSource.PlayOneShot(shootSound);
        }


        // AnimName plays on every shot, and Shoot does not reset the gun animator afterward; Stop
        // returns it to idle on release.
        gun.GetComponent<Animator>().Play(AnimName);

        cam.GetComponent<Animator>().Play(CamAnim);
        // Instantiate muzzle flash at the selected gun tip
        if (muzzleFlashPrefab != null)
        {
            // When muzzleFlashPrefab is set, at least one flash tip is needed here.
            Transform muzzleFlashTip = muzzleFlashGunTips[currentMuzzleFlashGunTipIndex];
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
            // Pitch and yaw each fall within [-spreadAngle, spreadAngle] degrees, using the spread
            // as widened by earlier shots.
            Quaternion spreadRotation = Quaternion.Euler(randomAngleY, randomAngleX, 0);

            // Instantiate bullet with random rotation
            GameObject bullet = Instantiate(bulletPrefab, bulletGunTip.position, bulletGunTip.rotation * spreadRotation);
            bullet.GetComponent<Rigidbody>().velocity = bullet.transform.forward * bulletSpeed;
        }

        // Tworzenie tuleji (shell) w punkcie wyrzutu
        if (shellPrefab != null && ejectionPoint != null)
        {
            // The shell appears with the shot at the single ejection point, follows it as a child,
            // and is removed after lifeTime.
            GameObject shell = Instantiate(shellPrefab, ejectionPoint.position, ejectionPoint.rotation);
            shell.transform.parent = ejectionPoint;
            Destroy(shell, lifeTime); // Zniszcz tuleję po pewnym czasie
        }

        // Zakończ strzelanie i czekaj na odstęp czasu
        yield return new WaitForSeconds(fireRate);


        cam.GetComponent<Animator>().Play("New State");
        canShoot = true;
        // Update already took the ammo, so the last round leaves canShoot false.
        if (ammo.minigunAmmo <= 0)
        {
            canShoot = false;
        }
    }
    private System.Collections.IEnumerator Stop()
    {
        // After 1 second this returns the gun to idle, whatever canShoot or isSpinning hold.
        gun.GetComponent<Animator>().Play("Minigun2Stop");
        yield return new WaitForSeconds(1f);

        gun.GetComponent<Animator>().Play("New State");
    }

    private System.Collections.IEnumerator Spin()
    {
        isSpinning = true;
        gun.GetComponent<Animator>().Play(SpinAnim);

        yield return new WaitForSeconds(SpinTime);

        // If canShoot is false here, the spin clip is left playing.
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
        // The gun returns to idle after EquipTime only when firing is allowed at that moment.
        if (canShoot == true)
        {
            gun.GetComponent<Animator>().Play("New State");
        }

    }
    private System.Collections.IEnumerator GunSwitch()
    {
        cam.GetComponent<Animator>().Play("CamGunSwitch");

        yield return new WaitForSeconds(0.59f);
        if (canShoot == true)
        {
            cam.GetComponent<Animator>().Play("New State");
        }

    }
    /// <summary>
    /// Divides the fire delay by 1.5 only while alreadyDivided is still false.
    /// </summary>
    private void FastShoot()
    {
        if (!alreadyDivided)
        {
            fireRate /= 1.5f;
        }
    }

}
