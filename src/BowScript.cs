/*
 * Runs a weapon that draws on the player's energy rather than an ammo pool. Update starts the
 * Shoot coroutine and takes ammoussage from stats.Energy, and Shoot fires a spread of pellets with
 * flash, sound and animations before reopening canShoot after fireRate seconds. The shared
 * canShoot and isSpinning flags keep shooting, spinning and equipping from overlapping. Each
 * activation re-runs OnEnable, which resets the crosshair and plays the equip animations. Below 10
 * Energy the weapon locks, and releasing the button then asks gunshwith for slot 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BowScript : MonoBehaviour
{
    public float bulletSpeed = 10;
    public float fireRate = 1;
    public float spreadAngle = 10;
    public int bulletsPerShot = 5;
    public int ammoussage = 10;
    public Transform bulletGunTip;
    public Transform[] muzzleFlashGunTips;
    public GameObject bulletPrefab;
    public AudioClip shootSound;
    public GameObject muzzleFlashPrefab;
    public GameObject gun;
    public string AnimName;
    public string AnimName2;
    public float SpinTime = 1f;
    public string EquipAnim;
    public AudioSource audioSource;
    private int currentMuzzleFlashGunTipIndex = 0;
    public float EquipTime ;
    public bool canShoot = true;
    private Ammo ammo;
    public string SpinAnim;
    public GameObject cam;
    public string CamAnim;
    private bool isSpinning;
    public PlayerStatsUi stats;
    public float OriginalFireRate;
    private bool alreadyDivided;
    public bool issingle;
    private pauseMenu pause;
    public Vector3 startScale = new Vector3(2f, 2f, 2f);
    private PickUpDrop drop;
    public AudioClip ChargeUp;
    public Image image;
    private float targetScale;
    public float originalScale1;
    public float maxValue;
    public float target;
    private Vector3 originalScale;
    private Canvas canvas;
    public Sprite crosshairS;
    private gunshwith Switch;
    private void Start()
    {
        ammo = GetComponentInParent<Ammo>();
        Switch = GetComponentInParent<gunshwith>();
        pause = GetComponentInParent<pauseMenu>();
        OriginalFireRate = fireRate;
        drop = GetComponentInParent<PickUpDrop>();
        // Takes the first Canvas found and keeps the first child Image named Crosshair. If none
        // matches, image keeps its Inspector value, and the scale read below uses that.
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
    private void Update()
    {
        // Shoot clears canShoot before its first yield, so the coroutine started here blocks this
        // branch on later frames until fireRate elapses. Energy is therefore charged once per
        // shot, not once per frame the button is held.
        if (Input.GetMouseButton(0) && canShoot && !isSpinning && !stats.isDead && !pause.isPaused&&!drop.holding)
        {
            StartCoroutine(Shoot());
           stats.Energy -= ammoussage;
        }
        if(Input.GetMouseButtonUp(0)&&stats.Energy < 10)
        {
            Switch.SwitchToSlot(0);
        }
        if(stats.Energy < 10)
        {
            canShoot = false;
        }
       
        if (Input.GetKey(KeyCode.R)&&!isSpinning)
        {
            StartCoroutine(Spin());
        }
        // alreadyDivided makes the division happen once per Fast period.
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
        // Crosshair kick: each shot adds target to targetScale, which then shrinks by 0.01 per
        // frame within [originalScale1, maxValue]. With originalScale1 1, target 0.5 and maxValue
        // 2, one shot gives 1.5, and it is back at 1 after about 50 frames, so the decay follows
        // frame rate.
        image.rectTransform.localScale = new Vector3(targetScale, targetScale, targetScale);
        if (targetScale >= originalScale1)
        {
            targetScale -= 0.01f;
        }
        targetScale = Mathf.Clamp(targetScale, originalScale1, maxValue);
    }
    void OnEnable()
    {
        // Activation resets the crosshair sprite and scale and re-enables shooting, but the energy
        // check below can lock it again at once.
        image.rectTransform.localScale = startScale;
        image.sprite = crosshairS;
        isSpinning = false;
        cam.GetComponent<Animator>().Play("New State");
        StartCoroutine(GunSwitch());
        canShoot = true;
        StartCoroutine(Equip());
        stats.SetCurrentAmmo(GetType().Name);
        if(stats.Energy < 10)
        {
            canShoot = false;
        }


    }
    /// <summary>
    /// Only toggles canShoot; the GameObject's active state is left as it is.
    /// </summary>
    public void SetActive(bool value)
    {
        canShoot = value;
    }
    IEnumerator Shoot()
    {
        // Disable shooting temporarily to allow for the shoot animation
        canShoot = false;
        targetScale += target;
        if (shootSound != null)
        {
            audioSource.PlayOneShot(shootSound);
        }
        if (issingle)
        {
            gun.GetComponent<Animator>().Play(AnimName);
     
        }
        cam.GetComponent<Animator>().Play(CamAnim);
        // If the muzzle flash prefab is assigned, instantiate it as a child of the corresponding gun tip transform
        if (muzzleFlashPrefab != null)
        {
            Transform currentGunTip = muzzleFlashGunTips[currentMuzzleFlashGunTipIndex];
            // The flash is turned 180 degrees about Y, parented to the tip so it follows the gun,
            // and destroyed after 0.1 seconds.
            GameObject muzzleFlash = Instantiate(muzzleFlashPrefab, currentGunTip.position, currentGunTip.rotation * Quaternion.Euler(0f, 180f, 0f));
            muzzleFlash.transform.parent = currentGunTip;
            Destroy(muzzleFlash, 0.1f);

            // Increment the muzzle flash index and loop back to the first index if we've reached the end of the array
            currentMuzzleFlashGunTipIndex = (currentMuzzleFlashGunTipIndex + 1) % muzzleFlashGunTips.Length;
            // Tips are used in turn. With two tips the index goes from 0 to 1, playing AnimName2,
            // then back to 0, playing AnimName, so the recoil animation alternates.
            if (currentMuzzleFlashGunTipIndex == 0)
            {
                gun.GetComponent<Animator>().Play(AnimName);
            }
            else
            {
                gun.GetComponent<Animator>().Play(AnimName2);
            }
        }


        for (int i = 0; i < bulletsPerShot; i++)
        {
            // Each pellet gets its own pitch and yaw offsets in [-spreadAngle, spreadAngle]. With
            // spreadAngle 10 and bulletsPerShot 5, five pellets leave up to 10 degrees off-axis on
            // each axis, each moving along its own forward at bulletSpeed.
            float randomXAngle = Random.Range(-spreadAngle, spreadAngle);
            float randomYAngle = Random.Range(-spreadAngle, spreadAngle);
            Quaternion randomRotation = Quaternion.Euler(randomXAngle, randomYAngle, 0f);
            GameObject bullet = Instantiate(bulletPrefab, bulletGunTip.position, bulletGunTip.rotation * randomRotation);
            bullet.GetComponent<Rigidbody>().velocity = bullet.transform.forward * bulletSpeed;
            
        }

        // Wait for the fire rate delay before allowing the player to shoot again
        yield return new WaitForSeconds(fireRate);
        // A spin that started mid-shot keeps its animation; otherwise the gun animator returns to
        // idle.
        if (!isSpinning)
        {
            gun.GetComponent<Animator>().Play("New State");
        }
        cam.GetComponent<Animator>().Play("New State");
        canShoot = true;
        // Rechecked after the delay, so a shot that took Energy below 10 leaves the weapon locked.
        if(stats.Energy <10)
        {
            canShoot = false;
        }
    }
    IEnumerator Spin()
    {
        // isSpinning blocks firing and new spins for SpinTime seconds. Idle is restored only while
        // canShoot is set.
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
    private void FastShoot()
    {
        // fireRate is a delay, so dividing it by 1.5 shortens it, for example from 1 second to
        // about 0.67. Update restores OriginalFireRate on every frame that Fast is off.
        if (!alreadyDivided)
        {
            fireRate /= 1.5f;
        }

    }
}
