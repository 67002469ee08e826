/*
 * Runs a bullet weapon fed from the shared Ammo.pistolammo pool, with switches for a howdah mode
 * that draws on its own magazine, a minigun mode and single-shot recoil. Update checks canShoot,
 * isSpinning, death, pause and holding, starts Shoot and charges ammo. Shoot spawns pellets,
 * muzzle flashes, shells and animations, then reopens canShoot after fireRate. Each shot also
 * widens spreadAngle and the crosshair, and both shrink back in Update. An empty pistol pool locks
 * the gun, and releasing the button then switches to slot 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class handGun : MonoBehaviour
{
    public float bulletSpeed = 10;
    public float fireRate = 1;
    public float spreadAngle = 10f;
    public int bulletsPerShot = 5;
    public int ammoussage = 1;
    public Transform bulletGunTip;
    public Transform[] muzzleFlashGunTips;
    public GameObject bulletPrefab;
    public AudioClip shootSound;
    public AudioClip reloadSound;
    public GameObject muzzleFlashPrefab;
    public AudioSource audioSource;
    private int currentMuzzleFlashGunTipIndex = 0;
    public GameObject gun;
    public string AnimName;
    public string AnimName2;
    public float SpinTime = 1f;
    public string EquipAnim;
    public float EquipTime;
    public bool canShoot = true;
    public string SpinAnim;
    public GameObject cam;
    public string CamAnim;
    private bool isSpinning;
    public PlayerStatsUi stats;
    public float OriginalFireRate;
    private bool alreadyDivided;
    public bool issingle;
    public bool howdah;
    public int maxammo = 4;
    public int magazine;
    public int ammoLeft;
    public float reloadtime = 1.2f;
    private pauseMenu pause;
    public string reloadAnim;
    public bool isMinigun;
    private Ammo ammo;
    private PickUpDrop drop;
    public Transform ejectionPoint;
    public Transform ejectionPoint2;
    public GameObject shellPrefab;
    public float ejectionForce = 2f;
    public float lifeTime = 3f;
    public Image image;
    private float targetScale;
    public float originalScale1;
    public float maxValue;
    public float target;
    private Vector3 originalScale;
    private Canvas canvas;
    public Sprite crosshairS;
    public Vector3 startScale = new Vector3(2f, 2f, 2f);
    private float StartSpread;
    public float MaxSpread;
    public float MinusAmount;
    private gunshwith Switch;
    private void Start()
    {
        ammo = GetComponentInParent<Ammo>();
        OriginalFireRate = fireRate;
        // StartSpread keeps the spread set in the Inspector as the floor that bloom decays back
        // to.
        StartSpread = spreadAngle;
        // ammoLeft keeps the magazine value from Start, and Reload subtracts that amount from the
        // pistol pool on every reload.
        ammoLeft = magazine;
        pause = GetComponentInParent<pauseMenu>();
        drop = GetComponentInParent<PickUpDrop>();
        Switch = GetComponentInParent<gunshwith>();
        canvas = FindObjectOfType<Canvas>();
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
    void OnEnable()
    {
        // Fetched again here because OnEnable runs before Start on the first activation, and the
        // pistolammo check below needs it.
        ammo = GetComponentInParent<Ammo>();
        image.rectTransform.localScale = startScale;
        image.sprite = crosshairS;
        StartCoroutine(Equip());
        isSpinning = false;
        cam.GetComponent<Animator>().Play("New State");
        StartCoroutine(GunSwitch());
        canShoot = true;
        stats.SetCurrentAmmo(GetType().Name);
        if (ammo.pistolammo < 1)
        {
            canShoot = false;
        }
    }
    void Update()
    {
        // Reload sets canShoot false at once, so this starts one reload per empty magazine rather
        // than one per frame. It also runs before the fire check, so that frame cannot fire. Only
        // howdah shots lower magazine, but the check applies in every mode.
        if (magazine == 0&&canShoot)
        {
            StartCoroutine(Reload());
        }
        if (Input.GetMouseButton(0) && canShoot && !isSpinning && !stats.isDead && !pause.isPaused&&!drop.holding)
        {
            StartCoroutine(Shoot());
            // howdah shots spend magazine inside Shoot instead of the pistol pool. Other modes pay
            // ammoussage here once per shot, since Shoot clears canShoot before it first yields.
            if (!howdah)
            {
                ammo.pistolammo -= ammoussage;
            }
        }
        if (Input.GetMouseButtonUp(0)&&ammo.pistolammo < 1)
        {
            Switch.SwitchToSlot(0);
        }
        if (ammo.pistolammo < 1)
        {
            canShoot = false;
        }
        // A minigun plays its stop animation when the button is released or while the pistol pool
        // is empty.
        if (Input.GetMouseButtonUp(0)||ammo.pistolammo<1)
        {
            if (isMinigun)
            {
                StartCoroutine(Stop());
            }
        }
        if (Input.GetKey(KeyCode.R) && !isSpinning)
        {
            StartCoroutine(Spin());
        }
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
        image.rectTransform.localScale = new Vector3(targetScale, targetScale, targetScale);
        if (targetScale >= originalScale1)
        {
            targetScale -= 0.01f;
        }
        targetScale = Mathf.Clamp(targetScale, originalScale1, maxValue);
        // Spread bloom follows the crosshair: each shot adds target, then MinusAmount comes off
        // per frame within [StartSpread, MaxSpread]. With StartSpread 2, target 1 and MinusAmount
        // 0.1, one shot raises it to 3, and it settles at 2 after 10 frames. The clamp runs here,
        // so a shot's own pellets use the value right after target is added.
        if (spreadAngle > StartSpread)
        {
            spreadAngle-=MinusAmount;
        }
        spreadAngle = Mathf.Clamp(spreadAngle,StartSpread,MaxSpread);


    }
    public void SetActive(bool value)
    {
        canShoot = value;
    }

    IEnumerator Shoot()
    {
        spreadAngle += target;

        // Disable shooting temporarily to allow for the shoot animation
        canShoot = false;
        if (howdah)
        {
            magazine--;
        }

        targetScale += target;
        // Play the shoot animation if it's a single shot weapon
        if (issingle)
        {
            gun.GetComponent<Animator>().Play(AnimName);
           
        }
        cam.GetComponent<Animator>().Play(CamAnim);
        audioSource.Stop();
        if (shootSound != null)
        {
            audioSource.PlayOneShot(shootSound);
        }
        // If the muzzle flash prefab is assigned, instantiate it as a child of the corresponding gun tip transform

        if (muzzleFlashPrefab != null)
        {
                Transform currentGunTip = muzzleFlashGunTips[currentMuzzleFlashGunTipIndex];
            GameObject muzzleFlash = Instantiate(muzzleFlashPrefab, currentGunTip.position, currentGunTip.rotation * Quaternion.Euler(0f, 180f, 0f));
            muzzleFlash.transform.parent = currentGunTip;
            Destroy(muzzleFlash, 0.1f);


            // Increment the muzzle flash index and loop back to the first index if we've reached the end of the array
            currentMuzzleFlashGunTipIndex = (currentMuzzleFlashGunTipIndex + 1) % muzzleFlashGunTips.Length;
            // Shells eject alternately from ejectionPoint and ejectionPoint2, in step with the
            // muzzle tip index. None are spawned in howdah mode, and each stays parented to its
            // point and is destroyed after lifeTime seconds.
            if (currentMuzzleFlashGunTipIndex == 0)
            {
                gun.GetComponent<Animator>().Play(AnimName);
                if (shellPrefab != null && ejectionPoint != null&&!howdah)
                {
                    GameObject shell = Instantiate(shellPrefab, ejectionPoint.position, ejectionPoint.rotation);
                    shell.transform.parent = ejectionPoint;
                    Destroy(shell, lifeTime);
                }
            }
            else
            {
                gun.GetComponent<Animator>().Play(AnimName2);
                if (shellPrefab != null && ejectionPoint2 != null &&!howdah)
                {
                    GameObject shell = Instantiate(shellPrefab, ejectionPoint2.position, ejectionPoint2.rotation);
                    shell.transform.parent = ejectionPoint2;
                    Destroy(shell, lifeTime);
                }
            }
        }
        // Pellets use the current spreadAngle, so sustained fire scatters wider. Each pellet gets
        // its own pitch and yaw offsets in [-spreadAngle, spreadAngle].
        for (int i = 0; i < bulletsPerShot; i++)
        {
            float randomXAngle = Random.Range(-spreadAngle, spreadAngle);
            float randomYAngle = Random.Range(-spreadAngle, spreadAngle);
            Quaternion randomRotation = Quaternion.Euler(randomXAngle, randomYAngle, 0f);
            GameObject bullet = Instantiate(bulletPrefab, bulletGunTip.position, bulletGunTip.rotation * randomRotation);
            bullet.GetComponent<Rigidbody>().velocity = bullet.transform.forward * bulletSpeed;
        }
       
        
        // Wait for the fire rate delay before allowing the player to shoot again
        yield return new WaitForSeconds(fireRate);
        // A minigun's firing animation keeps running between shots and is reset only by Stop.
        if (!isMinigun && !isSpinning)
        {
            gun.GetComponent<Animator>().Play("New State");
        }
        cam.GetComponent<Animator>().Play("New State");
        canShoot = true;
        // Unlike OnEnable, this check uses <= 0, which gives the same result as < 1 for the
        // integer pool.
        if (ammo.pistolammo <= 0)
        {
            canShoot = false;
        } 
    }
    IEnumerator Stop()
    {
        // Plays MinigunStop for 1 second, then returns to idle whatever canShoot is.
        gun.GetComponent<Animator>().Play("MinigunStop");
        yield return new WaitForSeconds(1f);
        gun.GetComponent<Animator>().Play("New State");
    }
    IEnumerator Spin()
    {
        isSpinning = true;
        gun.GetComponent<Animator>().Play(SpinAnim);
        yield return new WaitForSeconds(SpinTime);
        if (canShoot)
        {
            gun.GetComponent<Animator>().Play("New State");
        }
        isSpinning = false;
    }
    IEnumerator Equip()
    {
        gun.GetComponent<Animator>().Play(EquipAnim);
        yield return new WaitForSeconds(EquipTime);
        if (canShoot)
        {
            gun.GetComponent<Animator>().Play("New State");
        }

    }
    IEnumerator GunSwitch()
    {
        cam.GetComponent<Animator>().Play("CamGunSwitch");
        yield return new WaitForSeconds(0.59f);
        if (canShoot)
        {
            cam.GetComponent<Animator>().Play("New State");
        }

    }
    IEnumerator Reload()
    {
        // Shooting stays locked for reloadtime. After that, magazine is refilled to maxammo and
        // ammoLeft is taken from the pistol pool: with maxammo 4 and ammoLeft 4, pistolammo 20
        // becomes 16.
        audioSource.PlayOneShot(reloadSound);
        canShoot = false;
        gun.GetComponent<Animator>().Play(reloadAnim);
        yield return new WaitForSeconds(reloadtime);
        gun.GetComponent<Animator>().Play("New State");
        magazine = maxammo;
        ammo.pistolammo -= ammoLeft;
        canShoot = true;
    }
    private void FastShoot()
    {
        // The minigun speeds up by 1.5 times, other guns double their rate; both apply once per
        // Fast period because of alreadyDivided.
        if (!alreadyDivided&&isMinigun)
        {
            // For example, a 0.3 second minigun delay becomes 0.2 seconds, and a 0.4 second delay
            // on another gun also becomes 0.2 seconds. Update puts back OriginalFireRate once Fast
            // ends.
            fireRate /= 1.5f;
        }
        else if(!alreadyDivided)
        {
            fireRate /= 2f;
        }

    }

}
