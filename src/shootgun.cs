/*
 * Fires a pellet shotgun in one of three modes: isShotgun, isweakShotgun, or neither. Shells come
 * from the shootgunsheels pool on the parent Ammo component. Update clears canShoot when the pool
 * is too low, and starts Reload once the weak mode's loaded rounds are spent. While left click is
 * held it runs Shoot, or Shoot2 in weak mode. Both coroutines clear canShoot, spawn a muzzle flash
 * at the next tip in turn plus bulletsPerShot pellets within ±spreadAngle, and restore canShoot
 * after fireRate seconds. Each shot also widens spreadAngle and the crosshair scale, which Update
 * eases back every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using Random=UnityEngine.Random;

public class shootgun : MonoBehaviour
{
    public float bulletSpeed = 10f;
    public float fireRate = 1f;
    public float spreadAngle = 10f;
    public int bulletsPerShot = 5;
    /// <summary>
    /// Shells taken from the pool by each Shoot; Shoot2 takes none, and in weak mode the pool pays
    /// on Reload instead.
    /// </summary>
    public int ammoussage=1;

    public Transform bulletGunTip;
    public Transform[] muzzleFlashGunTips;
    public GameObject bulletPrefab;
    public AudioClip shootSound;
    public AudioClip ReloadSound;
    public GameObject muzzleFlashPrefab;
    public bool isShotgun;
    public bool isweakShotgun;

    /// <summary>
    /// Rounds still loaded in weak mode: Start and Reload set it to 2 and only Shoot2 lowers it, so
    /// other modes never reach zero and never reload.
    /// </summary>
    public int magazineSize;
    /// <summary>
    /// Set to 2 in Start; each Reload subtracts this amount from the pool.
    /// </summary>
    public int AmmoInMagazine;
    public bool canShoot=true;
    public GameObject gun;
    public string AnimName;
    public string AnimName2;
    public float SpinTime;
    public string EquipAnim;
    public float EquipTime;
    public AudioSource audioSource;
    /// <summary>
    /// Index of the next muzzle flash tip. Shoot and Shoot2 advance it, and Shoot and Poczekaj read
    /// it to pick the animation and the ejection point.
    /// </summary>
    private int currentMuzzleFlashGunTipIndex;
    

    public string SpinAnim;
    public GameObject cam;
    public string CamAnim;
    private bool isSpinning=false;
    public PlayerStatsUi stats;

    public float OriginalFireRate;
    /// <summary>
    /// Stops FastShoot from dividing fireRate again on every frame of Fast mode.
    /// </summary>
    private bool alreadyDivided=false;
    public bool issingle;

    private pauseMenu pause;
    private Ammo ammo;
    private PickUpDrop drop;

    public Transform ejectionPoint;
    public Transform ejectionPoint2;
    public GameObject shellPrefab;
    public float ejectionTime=2;
    public float lifeTime = 3;

    public Image image;
    private float targetScale;
    public float originalScale1;
    public float maxValue;
    public float target;
    private Vector3 originalScale;
    private Canvas canvas;
    public Vector3 startScale=new Vector3(2,2,2);//początkowa wielkość crosshaira
    public Sprite crosshairS;//crosshair krzyżyka jabd1
    /// <summary>
    /// Spread captured in Start; Update never lets spreadAngle drop below it.
    /// </summary>
    private float StartSpread;
    public float MaxSpread;
    public float MinusAmount;

    private gunshwith Switch;

    // Start is called before the first frame update
    void Start()
    {
        ammo=GetComponentInParent<Ammo>();
        pause=GetComponentInParent<pauseMenu>();
        drop=GetComponentInParent<PickUpDrop>();
        // Overrides any inspector value, so the weak mode always starts with two loaded rounds.
        magazineSize=2;
        AmmoInMagazine=magazineSize;
        Switch=GetComponentInParent<gunshwith>();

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
        OriginalFireRate=fireRate;
        originalScale=image.rectTransform.localScale;

        StartSpread=spreadAngle;

    }
    void OnEnable() 
    {
        image.rectTransform.localScale = startScale;//ustawic na początkową wielkość crosshaira
        
        image.sprite = crosshairS; // Wstaw swój sprite

        isSpinning=false;
        cam.GetComponent<Animator>().Play("New State");
        StartCoroutine(GunSwitch());
        canShoot=true;
        StartCoroutine(Equip());
        stats.SetCurrentAmmo(this.GetType().Name);
    }

    // Update is called once per frame
    void Update()
    {
        // The shotgun modes need two shells in the pool and the plain mode needs one. These checks
        // only clear canShoot; it is set again when a shot or reload finishes, or on enable.
        if(ammo.shootgunsheels<1)
        {
            canShoot=false;
        }
        if(isweakShotgun || isShotgun)
        {
            if(ammo.shootgunsheels<2)
            {
                canShoot=false;
            }
        }
        // Reload sets canShoot false at once, so this starts only one reload; the pool checks
        // above come first, so no reload starts without the shells for it.
        if(magazineSize==0 && canShoot)
        {
            // Only Shoot2 lowers magazineSize, so only the weak mode ever reaches this reload.
            StartCoroutine(Reload());
        }
        
        if(Input.GetMouseButton(0) && canShoot && !isSpinning  && !stats.isDead && !pause.isPaused && !drop.holding)
        {
            // In weak mode with an empty magazine, Reload has already cleared canShoot above, so
            // the else branch isn't reached then.
            if(isweakShotgun && magazineSize!=0)
            {
                StartCoroutine(Shoot2());
            }
            else
            {
                StartCoroutine(Shoot());
                // On this path the pool pays per shot, as soon as the shot starts.
                ammo.shootgunsheels-=ammoussage;
            }
        }
        // Releasing the button without enough shells for the mode calls SwitchToSlot(0) on the
        // parent gunshwith. That means below 2 shells for the shotgun modes and below 1 otherwise.
        if(Input.GetMouseButtonUp(0) && isShotgun && ammo.shootgunsheels<2)
        {
            Switch.SwitchToSlot(0);
        }
        if(Input.GetMouseButtonUp(0) && isweakShotgun && ammo.shootgunsheels<2)
        {
            Switch.SwitchToSlot(0);
        }
        if(Input.GetMouseButtonUp(0) && !isweakShotgun  && !isShotgun && ammo.shootgunsheels<1)
        {
            Switch.SwitchToSlot(0);
        }
        // R only needs to be held, but Spin sets isSpinning before its first yield, so only one
        // spin runs at a time. Holding R starts a new spin as each one ends.
        if(Input.GetKey(KeyCode.R) && !isSpinning)
        {
            StartCoroutine(Spin());
        }

        // Example: a fireRate of 1 s becomes about 0.667 s in Fast mode. It returns to
        // OriginalFireRate when Fast ends. The flag is set after the call, so the division happens
        // only on the first Fast frame.
        if(stats.Fast)
        {
            FastShoot();
            alreadyDivided=true;
        }
        else
        {
            fireRate=OriginalFireRate;
            alreadyDivided=false;
        }

        image.rectTransform.localScale = new Vector3(targetScale, targetScale, targetScale);
        if (targetScale>=originalScale1)
        {
            targetScale -= 0.01f;
        }

        targetScale = Mathf.Clamp(targetScale, originalScale1, maxValue);


        // Example: with StartSpread 10, target 3 and MinusAmount 0.1, a shot raises the spread to
        // 13, and 30 frames bring it back to 10. The clamp also caps stacked shots at MaxSpread.
        if(spreadAngle>StartSpread)
        {
            spreadAngle-=MinusAmount;
        }
        spreadAngle = Mathf.Clamp(spreadAngle, StartSpread, MaxSpread);
    }

    /// <summary>
    /// Sets canShoot directly; Update's pool checks can clear it again on the next frame.
    /// </summary>
    public void SetActive(bool value)
    {
        canShoot=value;
        
    }

    private IEnumerator Shoot()
    {
        // The same target value widens both the pellet spread and the crosshair.
        spreadAngle+=target;
        if(issingle){gun.GetComponent<Animator>().Play(AnimName);}
        cam.GetComponent<Animator>().Play(CamAnim);
        targetScale+=target;
        canShoot = false;
        // Stops whatever this source is still playing before the shot sound; Shoot2 skips this.
        audioSource.Stop();
        if(shootSound!=null)
        {
            audioSource.PlayOneShot(shootSound);
        }

        // Instantiate muzzle flash GameObject
        if (muzzleFlashPrefab != null)
        {
            Transform currentMuzzleFlashGunTip = muzzleFlashGunTips[currentMuzzleFlashGunTipIndex];
            GameObject muzzleFlashInstance = Instantiate(muzzleFlashPrefab, currentMuzzleFlashGunTip.position,
                currentMuzzleFlashGunTip.rotation*Quaternion.Euler(0,180,0));

            // Parent the muzzle flash to the current muzzle flash gun tip
            muzzleFlashInstance.transform.parent = currentMuzzleFlashGunTip;

            // Destroy the muzzle flash after a certain time (adjust the time accordingly)
            Destroy(muzzleFlashInstance, 0.1f);

            // Wraps around the tips: with two tips the index goes 0, 1, 0, 1.
            currentMuzzleFlashGunTipIndex = (currentMuzzleFlashGunTipIndex + 1) % muzzleFlashGunTips.Length;

            
            // The index has already moved on, so with two tips a shot from tip 1 plays AnimName
            // and a shot from tip 0 plays AnimName2.
            if(currentMuzzleFlashGunTipIndex==0)
            {
                gun.GetComponent<Animator>().Play(AnimName);
            }
            else{gun.GetComponent<Animator>().Play(AnimName2);}
            
        }
        

        

        

        // Instantiate multiple bullet GameObjects with random angles within the spread angle
        for (int i = 0; i < bulletsPerShot; i++)
        {
            // Pitch and yaw are drawn separately, so a pellet can be off by the full spread on
            // both axes at once. With spreadAngle 10, either angle can reach 10 degrees.
            float randomXAngle = Random.Range(-spreadAngle, spreadAngle);
            float randomYAngle = Random.Range(-spreadAngle, spreadAngle);

            Quaternion bulletRotation = Quaternion.Euler(randomXAngle, randomYAngle, 0);

            GameObject bulletInstance = Instantiate(bulletPrefab, bulletGunTip.position, bulletGunTip.rotation * bulletRotation);
            // Velocity is set once along the pellet's own forward; the pellet prefab needs a
            // Rigidbody.
            bulletInstance.GetComponent<Rigidbody>().velocity = bulletInstance.transform.forward * bulletSpeed;
        }
        
        
        // Shell ejection runs on its own timer and doesn't delay the fire-rate wait.
        StartCoroutine(Poczekaj());
        yield return new WaitForSeconds(fireRate);
        
        canShoot = true;
        if(!isSpinning){gun.GetComponent<Animator>().Play("New State");}
        cam.GetComponent<Animator>().Play("New State");

        // Leaves the weapon unable to fire once the pool is empty.
        if(ammo.shootgunsheels<=0)
        {
            canShoot=false;
        }

    }

    private IEnumerator Poczekaj()
    {
        yield return new WaitForSeconds(ejectionTime);

        

        // The tip index is read after the delay, so a shot fired in the meantime can change which
        // ejection point is used.
        if (currentMuzzleFlashGunTipIndex == 0)
        {
            if(shellPrefab!=null && ejectionPoint!=null)
            {
                GameObject shellInstance = Instantiate(shellPrefab, ejectionPoint.position,
                    ejectionPoint.rotation);

                // Parent the shell to the ejection point
                shellInstance.transform.parent = ejectionPoint;

                // Destroy the shell after its lifetime
                Destroy(shellInstance, lifeTime);
            }
        }
        else
        {
            if(shellPrefab!=null && ejectionPoint2!=null)
            {
                GameObject shellInstance = Instantiate(shellPrefab, ejectionPoint2.position,
                    ejectionPoint2.rotation);

                // Parent the shell to the ejection point
                shellInstance.transform.parent = ejectionPoint2;

                // Destroy the shell after its lifetime
                Destroy(shellInstance, lifeTime);
            }
        }
        

        
    }

    private IEnumerator Shoot2()
    {
        spreadAngle+=target;
        gun.GetComponent<Animator>().Play(AnimName);
        cam.GetComponent<Animator>().Play(CamAnim);
        // Uses up one loaded round without touching the pool.
        magazineSize-=1;
        targetScale+=target;
        canShoot = false;

        if(shootSound!=null)
        {
            audioSource.PlayOneShot(shootSound);
        }
        

        // Instantiate muzzle flash GameObject
        if (muzzleFlashPrefab != null)
        {
            Transform currentMuzzleFlashGunTip = muzzleFlashGunTips[currentMuzzleFlashGunTipIndex];
            GameObject muzzleFlashInstance = Instantiate(muzzleFlashPrefab, currentMuzzleFlashGunTip.position,
                currentMuzzleFlashGunTip.rotation*Quaternion.Euler(0,180,0));

            // Parent the muzzle flash to the current muzzle flash gun tip
            muzzleFlashInstance.transform.parent = currentMuzzleFlashGunTip;

            // Destroy the muzzle flash after a certain time (adjust the time accordingly)
            Destroy(muzzleFlashInstance, 0.1f);

            currentMuzzleFlashGunTipIndex = (currentMuzzleFlashGunTipIndex + 1) % muzzleFlashGunTips.Length;
            
        }
        
        // Instantiate multiple bullet GameObjects with random angles within the spread angle
        for (int i = 0; i < bulletsPerShot; i++)
        {
            float randomXAngle = Random.Range(-spreadAngle, spreadAngle);
            float randomYAngle = Random.Range(-spreadAngle, spreadAngle);

            Quaternion bulletRotation = Quaternion.Euler(randomXAngle, randomYAngle, 0);

            GameObject bulletInstance = Instantiate(bulletPrefab, bulletGunTip.position, bulletGunTip.rotation * bulletRotation);
            bulletInstance.GetComponent<Rigidbody>().velocity = bulletInstance.transform.forward*bulletSpeed;
            
        }

        yield return new WaitForSeconds(fireRate);
        if(!isSpinning){gun.GetComponent<Animator>().Play("New State");}
        cam.GetComponent<Animator>().Play("New State");
        canShoot = true;

        if(ammo.shootgunsheels<=0)
        {
            canShoot=false;
        }

    }
    private IEnumerator Reload()
    {
        // Ejects the spent shells after ejectionTime while the reload animation plays.
        StartCoroutine(Poczekaj());
        canShoot=false;
        audioSource.PlayOneShot(ReloadSound);
        gun.GetComponent<Animator>().Play("doubleBarrel2Reload");
        yield return new WaitForSeconds(1.2f);
        gun.GetComponent<Animator>().Play("New State");
        magazineSize=2;
        // Example: with a pool of 6, two Shoot2 shots leave it at 6, then Reload takes
        // AmmoInMagazine (2), leaving 4.
        ammo.shootgunsheels-=AmmoInMagazine;
        canShoot=true;
    }

    private IEnumerator Spin()
    {
        isSpinning = true;
        gun.GetComponent<Animator>().Play(SpinAnim);

        yield return new WaitForSeconds(SpinTime);

        // Returns to idle only when no shot is in its cooldown; otherwise that shot's own reset
        // does it.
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
        // The camera switch animation runs for 0.59 s and goes back to idle only if no shot
        // started meanwhile.
        yield return new WaitForSeconds(0.59f);
        if (canShoot)
        {
            cam.GetComponent<Animator>().Play("New State");
        }
        
    }

    void FastShoot()
    {
        if(!alreadyDivided)
        {
            fireRate/=1.5f;
        }
        
    }
}
