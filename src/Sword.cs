/*
 * Runs a melee weapon that swings while left click is held and spins on R, with a crosshair that
 * pulses. Update checks the input gates and starts the Swing or Spin coroutine. Swing clears
 * canshoot, plays its sound and animation, and casts one ray along transform.forward up to
 * maxDistance. On an enemy tag it either starts a glory kill, or marks the hit point with prefab
 * and applies damage. It then waits out a cooldown before it resets the animator and canshoot.
 * Each swing enlarges targetScale, which Update shrinks back every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random=UnityEngine.Random;

public class Sword : MonoBehaviour
{
    /// <summary>
    /// Cooldown in seconds after a swing when Fast mode is off; Start copies it into originalrate.
    /// </summary>
    public float rate;
    public float maxDistance;
    public int damage;
    /// <summary>
    /// Stays false for the whole swing and its cooldown, so holding left click swings at the
    /// cooldown pace instead of every frame.
    /// </summary>
    public bool canshoot=true;
    public bool isSpinning;
    public float spinTime;
    public float Equiptime;
    public string EquipAnim;
    public string SpinAnim;
    public string Anim;
    public GameObject gun;
    public AudioSource audioSource;
    public AudioClip shootSound;
    public AudioClip EquipSound;
    /// <summary>
    /// Set on enable and cleared on disable; WeaponAim reads it and refuses right-click zoom while
    /// the sword is out.
    /// </summary>
    public bool SwordActive;
    public grappling Grappling;
    private PlayerStatsUi playerStats;
    private float originalrate;
    public Image image;
    /// <summary>
    /// Current crosshair scale: each swing adds target, and Update takes off 0.01 per frame within
    /// originalScale1 to maxValue.
    /// </summary>
    private float targetScale;
    public float originalScale1;
    public float maxValue;
    public float target;
    private Vector3 originalScale;
    private Canvas canvas;
    public Vector3 startScale=new Vector3(2,2,2);//początkowa wielkość crosshaira
    public Sprite crosshairS;//crosshair krzyżyka   miecza
    public GameObject prefab;
    // Start is called before the first frame update
    void Start()
    {
        audioSource=GetComponent<AudioSource>();
        playerStats=GetComponentInParent<PlayerStatsUi>();
        originalrate=rate;
        // Uses the first Canvas found and its first child Image named Crosshair; if none matches,
        // image keeps its assigned value.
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
        originalScale=image.rectTransform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        // Energy must be at least 20, and a grapple or glory kill in progress blocks swinging.
        if(Input.GetMouseButton(0) && canshoot && !isSpinning && !Grappling.Grappling && !playerStats.glorykill && playerStats.Energy>19)
        {
            StartCoroutine(Swing());
        }

        // Spin also needs canshoot, so it can't start in the middle of a swing.
        if(Input.GetKeyDown(KeyCode.R) && canshoot && !isSpinning)
        {
            StartCoroutine(Spin());
        }
        // Fast mode uses a fixed 0.3 s cooldown in Swing, so rate is just kept at its original
        // value.
        if(playerStats.Fast && rate!=originalrate)
        {
            rate=originalrate;
        }

        image.rectTransform.localScale = new Vector3(targetScale, targetScale, targetScale);
        if (targetScale>=originalScale1)
        {
            targetScale -= 0.01f;
        }

        // Example: with originalScale1 1, target 0.5 and maxValue 2, a swing makes 1.5, and 50
        // frames bring it back to 1. The clamp keeps the last subtraction from going below 1 and
        // caps stacked swings at 2.
        targetScale = Mathf.Clamp(targetScale, originalScale1, maxValue);
    }
    void OnEnable() 
    {
        playerStats=GetComponentInParent<PlayerStatsUi>();
        
        image.rectTransform.localScale = startScale;//ustawic na początkową wielkość crosshaira
        
        image.sprite = crosshairS; // Wstaw swój sprite

        isSpinning = false; // Spin is not active when switching to the weapon
        StartCoroutine(Equip());
        SwordActive=true;
        canshoot=true;
        // Passes the runtime class name, here "Sword", to PlayerStatsUi.
        playerStats.SetCurrentAmmo(this.GetType().Name);
    }
    private void OnDisable() 
    {
        SwordActive=false;
    }
    private IEnumerator Spin()
    {
        isSpinning = true;
        gun.GetComponent<Animator>().Play(SpinAnim);

        yield return new WaitForSeconds(spinTime);

        isSpinning = false;
        if (canshoot)
        {
            gun.GetComponent<Animator>().Play("New State");
        }
    }

    private IEnumerator Equip()
    {
        audioSource.PlayOneShot(EquipSound);
        gun.GetComponent<Animator>().Play(EquipAnim);

        yield return new WaitForSeconds(Equiptime);

        // Returns to idle only while no swing holds canshoot false, so a swing started during the
        // equip animation keeps its own animation.
        if (canshoot)
        {
            gun.GetComponent<Animator>().Play("New State");
        }
        
    }

    private IEnumerator Swing()
    {
        canshoot=false;
        targetScale+=target;


        audioSource.PlayOneShot(shootSound);
        
        gun.GetComponent<Animator>().Play(Anim);
        

        RaycastHit hit;

        // One ray per swing, and only the first collider within maxDistance counts, so an enemy
        // behind any other collider is not reached.
        if(Physics.Raycast(transform.position, transform.forward, out hit, maxDistance))
        {
            // The three tag branches run the same logic on different enemy components; an object
            // has one tag, so at most one branch runs per swing.
            if(hit.collider.CompareTag("Enemy"))
            {
                
                enemy2 enemyHealth = hit.transform.gameObject.GetComponent<enemy2>();
                // A glory kill sets playerStats.glorykill, which blocks further swings in Update,
                // hands the enemy's KillTime and KillName to GloryKill, and destroys the object
                // owning the hit collider without applying damage.
                if(enemyHealth.CanGloryKill)
                {
                    playerStats.glorykill=true;
                    playerStats.GloryKill(enemyHealth.KillTime, enemyHealth.KillName);
                    Destroy(hit.collider.gameObject);
                }
                else//jesli nie moze percic
                {
                            // Stwórz dziurę na podłoże
                            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal); // Wyśrodkowanie na ścianie podążającej za normą punktu kontaktu

                            Instantiate(prefab, hit.point, rotation);
                    enemyHealth.ApplyDamage(damage);

                }
                

            }
            if(hit.collider.CompareTag("Enemy2"))
            {
                
                FollowingShootingEnemy enemyHealth = hit.transform.gameObject.GetComponent<FollowingShootingEnemy>();
                if(enemyHealth.CanGloryKill)
                {
                    playerStats.glorykill=true;
                    playerStats.GloryKill(enemyHealth.KillTime, enemyHealth.KillName);
                    Destroy(hit.collider.gameObject);
                }
                else//jesli nie moze percic
                {
                            // Stwórz dziurę na podłoże
                            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal); // Wyśrodkowanie na ścianie podążającej za normą punktu kontaktu

                            Instantiate(prefab, hit.point, rotation);
                    enemyHealth.ApplyDamage(damage);

                }
                    

                

            }
            if(hit.collider.CompareTag("Enemy3"))
            {
                
                RunningEnemy enemyHealth = hit.transform.gameObject.GetComponent<RunningEnemy>();
                if(enemyHealth.CanGloryKill)
                {
                    playerStats.glorykill=true;
                    playerStats.GloryKill(enemyHealth.KillTime, enemyHealth.KillName);
                    Destroy(hit.collider.gameObject);
                }
                else//jesli nie moze percic
                {
                            // Stwórz dziurę na podłoże
                            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal); // Wyśrodkowanie na ścianie podążającej za normą punktu kontaktu

                            Instantiate(prefab, hit.point, rotation);
                    enemyHealth.ApplyDamage(damage);

                }
                    

                

            }
            

            
        }
        if(playerStats.Fast)
        {
            yield return new WaitForSeconds(0.3f);
        }
        else{yield return new WaitForSeconds(rate);}
        
        gun.GetComponent<Animator>().Play("New State");
        canshoot=true;
    }
}
