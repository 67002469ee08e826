/*
 * Fires a spread of Rigidbody projectiles while the left mouse button is held, spending the parent
 * Ammo component's huntingriffleammo count. Update gates each shot on canShoot, isSpinning and the
 * player's dead, paused and holding flags. Shoot clears canShoot at once, spawns the flash,
 * pellets and a delayed shell, and sets canShoot back after fireRate seconds. canShoot is the lock
 * shared by Update, OnEnable, SetActive and every coroutine, and Equip, Spin and GunSwitch return
 * their animators to "New State" only when it is true at the end of their wait. Update also
 * shrinks the crosshair after each shot and shortens the fire delay while stats.Fast is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class HuntingRiffle : MonoBehaviour
{
    public Transform bulletGunTip;
    /// <summary>
    /// Flash points are used in turn, one per shot. When muzzleFlashPrefab is set this array needs
    /// at least one entry, since Shoot indexes it and takes the index modulo its length.
    /// </summary>
    public Transform[] muzzleFlashGunTips;     // Różne miejsca wylotu błysku
    public GameObject bulletPrefab;
    public AudioClip shootSound;                // Dźwięk strzału
    public GameObject muzzleFlashPrefab;        // Prefab błysku lufy
    public GameObject gun;
    public string AnimName;                 // Nazwa animacji strzału
    public string AnimName2;
    public float SpinTime;
    public string EquipAnim;
    public AudioSource audioSource;
    /// <summary>
    /// Index of the flash point for the next shot. It also picks between AnimName and AnimName2,
    /// and in Poczekaj it picks between the two ejection points.
    /// </summary>
    private int currentMuzzleFlashGunTipIndex;
    public float bulletSpeed = 10f;             // Prędkość pocisku
    /// <summary>
    /// Used as the wait in seconds between shots: with 1, the next shot can start one second after
    /// the last.
    /// </summary>
    public float fireRate = 1f;                // Szybkość strzałów na sekundę
    public float spreadAngle = 10f;            // Kąt rozrzutu pocisków
    public int bulletsPerShot = 5;             // Liczba pocisków na strzał
    public int ammoussage = 1;                // ile amunicji jest zużywane na strzał
    public bool canShoot = true;              // Czy broń może strzelać
    public float EquipTime;
    private Ammo ammo;
    public string SpinAnim;
    public GameObject cam;              // Kamera gracza
    public string CamAnim;                // Nazwa animacji strzału
    private bool isSpinning = false;            // Flaga spinu
    public PlayerStatsUi stats;
    /// <summary>
    /// Overwritten in Start with the inspector fireRate; Update copies it back whenever stats.Fast
    /// is false.
    /// </summary>
    public float OriginalFireRate;
    /// <summary>
    /// True once the Fast reduction has been applied, so fireRate is divided once per Fast period
    /// rather than every frame.
    /// </summary>
    private bool alreadyDivided;
    /// <summary>
    /// When true, Shoot also plays AnimName at the start of each shot, before the flash logic may
    /// replace it.
    /// </summary>
    public bool issingle;
    private pauseMenu pause;
    private PickUpDrop drop;

    //Shell
    public Transform ejectionPoint;             // Punkt skąd tuleja będzie wyrzucana
    public Transform ejectionPoint2;
    public GameObject shellPrefab;              // Prefab tulei
    /// <summary>
    /// Delay in seconds between a shot and its shell appearing.
    /// </summary>
    public float ejectionTime = 2f;
    public float lifeTime = 3f;

    //Crosshair
    public Image image;
    /// <summary>
    /// Current crosshair scale. It starts at 0, and the clamp raises it to originalScale1 on the
    /// first Update.
    /// </summary>
    private float targetScale;
    /// <summary>
    /// Lower bound for targetScale; maxValue is the upper bound and target is added per shot.
    /// </summary>
    public float originalScale1;
    public float maxValue;
    public float target;

    private Vector3 originalScale;
    private Canvas canvas;
    private gunshwith Switch;

    /// <summary>
    /// Scale the crosshair gets in OnEnable; Update replaces it with targetScale on the next frame.
    /// </summary>
    public Vector3 startScale = new Vector3(2f, 2f, 2f);
    public Sprite crosshairS;

    void Start()
    {

        ammo = GetComponentInParent<Ammo>();
        pause = GetComponentInParent<pauseMenu>();
        Switch = GetComponentInParent<gunshwith>();

        // Captures the inspector fire delay before any Fast division so it can be restored.
        OriginalFireRate = fireRate;
        drop = GetComponentInParent<PickUpDrop>();
        canvas = FindObjectOfType<Canvas>();

        // Takes the first Image under the found Canvas whose object is named "Crosshair"; if none
        // matches, image keeps its inspector value.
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

        // Shoot runs synchronously up to its first yield, so canShoot is already false when this
        // returns and no second shot starts until the fireRate wait ends. Ammo is taken after the
        // shot starts.
        if (Input.GetMouseButton(0) && canShoot && !isSpinning && !stats.isDead && !pause.isPaused && !drop.holding)
        {
            StartCoroutine(Shoot());
            ammo.huntingriffleammo -= ammoussage;
        }

        // Out of ammo and the button released: asks the parent gunshwith to switch to slot 0.
        if (Input.GetMouseButtonUp(0) && ammo.huntingriffleammo < 1)
        {
            Switch.SwitchToSlot(0);
        }
        // Checked every frame, so once the count is below 1 no shot starts, even if
        // SetActive(true) or a finished Shoot set canShoot back.
        if (ammo.huntingriffleammo < 1)
        {
            canShoot = false;
        }
        // Holding R starts Spin again each time the previous one ends; isSpinning blocks firing
        // during it.
        if (Input.GetKey(KeyCode.R) && !isSpinning)
        {
            StartCoroutine(Spin());
        }
        // Example with fireRate 1: on the first Fast frame it is divided to about 0.667 s. Later
        // frames skip the division because alreadyDivided is true, and when Fast ends it returns
        // to 1.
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

        // The scale is applied before the decay, which is 0.01 per frame rather than per second.
        // With originalScale1 1, maxValue 2 and target 0.3, a shot gives 1.3, which returns to 1
        // over about 30 frames.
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
        // canShoot is set true before Equip starts so that Equip's end-of-wait check resets the
        // gun animator; the ammo check below can still turn it off.
        canShoot = true;
        StartCoroutine(Equip());
        // Passes the class name "HuntingRiffle", so renaming the class changes the value stats
        // receives.
        stats.SetCurrentAmmo(this.GetType().Name);

        if (ammo.huntingriffleammo < 1)
        {
            canShoot = false;
        }
    }

    /// <summary>
    /// Lets other code block or allow firing; Update turns canShoot back off each frame while ammo
    /// is below 1.
    /// </summary>
    public void SetActive(bool value)
    {
        canShoot = value;
    }

    private System.Collections.IEnumerator Shoot()
    {

        // Set before any yield so that Update sees the lock in the same frame.
        canShoot = false;

        targetScale += target;

        // Cuts off the previous shot's sound before the new one plays.
        audioSource.Stop();

        if (shootSound != null)
        {
            audioSource.PlayOneShot(shootSound);
        }

        if (issingle)
        {
            gun.GetComponent<Animator>().Play(AnimName);            // Odtwórz animację strzału
        }

        cam.GetComponent<Animator>().Play(CamAnim);
        // Instantiate muzzle flash at the selected gun tip
        if (muzzleFlashPrefab != null)
        {
            Transform muzzleFlashTip = muzzleFlashGunTips[currentMuzzleFlashGunTipIndex];
            // The flash is turned 180 degrees about the tip's Y axis, parented so it follows the
            // barrel, and removed after 0.1 seconds.
            GameObject muzzleFlash = Instantiate(muzzleFlashPrefab, muzzleFlashTip.position, muzzleFlashTip.rotation * Quaternion.Euler(0, 180, 0));
            muzzleFlash.transform.parent = muzzleFlashTip;
            Destroy(muzzleFlash, 0.1f); // Zniszcz błysk po 0.1 sekundy

            // Zmień indeks do następnej końcówki błysku
            currentMuzzleFlashGunTipIndex = (currentMuzzleFlashGunTipIndex + 1) % muzzleFlashGunTips.Length;
            // The clip depends on the index after advancing. With two tips, a shot from tip 0
            // plays AnimName2 and a shot from tip 1 plays AnimName; this replaces the issingle
            // clip when both apply.
            if (currentMuzzleFlashGunTipIndex == 0)
            {
                gun.GetComponent<Animator>().Play(AnimName);
            }
            else
            {
                gun.GetComponent<Animator>().Play(AnimName2);
            }
        }



        // Tworzenie pocisków z losowym rozrzutem
        for (int i = 0; i < bulletsPerShot; i++)
        {
            // Losowanie kąta rozrzutu
            float randomAngleY = Random.Range(-spreadAngle, spreadAngle);
            // Pitch and yaw each fall within [-spreadAngle, spreadAngle] degrees, so spreadAngle
            // 10 puts each pellet up to 10 degrees off the tip's forward on each axis.
            float randomAngleX = Random.Range(-spreadAngle, spreadAngle);
            Quaternion spreadRotation = Quaternion.Euler(randomAngleY, randomAngleX, 0);

            // Instantiate bullet with random rotation
            GameObject bullet = Instantiate(bulletPrefab, bulletGunTip.position, bulletGunTip.rotation * spreadRotation);
            // The prefab needs a Rigidbody; each pellet moves along its own spread direction at
            // bulletSpeed.
            bullet.GetComponent<Rigidbody>().velocity = bullet.transform.forward * bulletSpeed;
        }

        // Zakończ strzelanie i czekaj na odstęp czasu
        StartCoroutine(Poczekaj());
        // Poczekaj runs on its own, so when ejectionTime exceeds fireRate a shell can appear after
        // canShoot is already back on.
        yield return new WaitForSeconds(fireRate);

        // A Spin started during the wait keeps its clip; otherwise the gun returns to idle.
        if (!isSpinning)
        {
            gun.GetComponent<Animator>().Play("New State");
        }

        cam.GetComponent<Animator>().Play("New State");
        canShoot = true;
        // Update already took the ammo, so firing the last round leaves canShoot false here.
        if (ammo.huntingriffleammo <= 0)
        {
            canShoot = false;
        }
    }

    private System.Collections.IEnumerator Poczekaj()
    {

        // The index is read after this wait, so shots fired in the meantime can change which
        // ejection point is used.
        yield return new WaitForSeconds(ejectionTime);
        // Tworzenie tuleji (shell) w punkcie wyrzutu
        if (currentMuzzleFlashGunTipIndex == 0)
        {
            if (shellPrefab != null && ejectionPoint != null)
            {
                GameObject shell = Instantiate(shellPrefab, ejectionPoint.position, ejectionPoint.rotation);
                shell.transform.parent = ejectionPoint;
                Destroy(shell, lifeTime); // Zniszcz tuleję po pewnym czasie
            }
        }
        else
        {
            if (shellPrefab != null && ejectionPoint2 != null)
            {
                GameObject shell = Instantiate(shellPrefab, ejectionPoint2.position, ejectionPoint2.rotation);
                shell.transform.parent = ejectionPoint2;
                Destroy(shell, lifeTime); // Zniszcz tuleję po pewnym czasie
            }
        }
    }


    private System.Collections.IEnumerator Spin()
    {
        isSpinning = true;
        gun.GetComponent<Animator>().Play(SpinAnim);

        yield return new WaitForSeconds(SpinTime);

        // The gun stays in the spin clip if canShoot is false at this point, for example during a
        // shot or with no ammo.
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

        yield return new WaitForSeconds(0.59f);
        if (canShoot == true)
        {
            cam.GetComponent<Animator>().Play("New State");
        }

    }
    /// <summary>
    /// Divides the fire delay by 1.5 only on the first Fast frame; Update sets alreadyDivided right
    /// after the call.
    /// </summary>
    private void FastShoot()
    {
        if (!alreadyDivided)
        {
            fireRate /= 1.5f;
        }
    }

}
