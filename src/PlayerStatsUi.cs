/*
 * Holds the player's vitals and the many flags other scripts set. Each frame it writes the vitals
 * to the HUD texts, turns a pending door message into a timed message, and counts down the speed
 * and slow-time power-ups. Once the level has ended it shows the end panel. Damage comes in
 * through ApplyDamage and messages through DisplayText, which schedules its own clearing after
 * MessageTime. The ammo text depends on the class name last passed to SetCurrentAmmo and on the
 * Ammo component fetched in Start.
 */
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// The player's health, armour and energy with their HUD texts, messages, the current weapon's
/// ammo, glory kills, power-ups, keys, weapons owned and the level's state.
/// </summary>
public class PlayerStatsUi : MonoBehaviour
{
    public float health = 100;
    public float Armour = 0;
    public float Energy = 100;
    public bool isDead;

    [Header("HUD")]
    public TextMeshProUGUI HealthText;
    public TextMeshProUGUI ArmourText;
    public TextMeshProUGUI EnergyText;
    public TextMeshProUGUI AmmoText;
    public TextMeshProUGUI MessageText;
    public TextMeshProUGUI OpenDoorText;
    public GameObject DeathPanel;
    public GameObject EndPanel;
    public Animator GloryKillAnimator;

    [Header("Durations")]
    public float MessageTime = 3f;
    public float FastTime = 10f;
    public float SlowTimeLength = 5f;
    public float SlowTimeScale = 0.5f;

    public string WrongKeyS = "";
    public bool ButtonPressed;
    public bool HaveBKey, HaveYKey, HaveRKey;
    public bool glorykill;
    public bool Fast;
    public bool SlowTime;
    public bool slowsound;
    public bool Ended;
    public int MaxSecrets;
    public int maxEnemies;

    public bool hasbassoult, hasBow, hasoneHowdah, hasDoubleHowdah, hasmortar, hasRiveter, hasMinigun, hasMinigun2,
        hasAutoshotgun, hasone1888, hasDoubleLever, hasAssoultriffle, hasHntr, hasOneEagle, hasDoubleEagle, hasShotgun,
        hasone1887, hasDouble1887, hasDb2, hasDB1;

    private Ammo ammo;
    /// <summary>
    /// Null until SetCurrentAmmo is called; a null value falls to the default case and leaves the
    /// ammo text empty.
    /// </summary>
    private string currentAmmo;
    private float fastTimer;
    private float slowTimer;

    void Start()
    {
        ammo = GetComponent<Ammo>();
    }

    void Update()
    {
        Show(HealthText, health.ToString("0"));
        Show(ArmourText, Armour.ToString("0"));
        Show(EnergyText, Energy.ToString("0"));
        Show(AmmoText, CurrentAmmoText());

        // Door leaves its message here; it shows like any other and clears after MessageTime.
        if (!string.IsNullOrEmpty(WrongKeyS))
        {
            DisplayText(WrongKeyS);
            WrongKeyS = "";
        }

        // Counted in scaled time; setting Fast again while it runs doesn't restart the count.
        if (Fast)
        {
            fastTimer += Time.deltaTime;
            if (fastTimer >= FastTime)
            {
                Fast = false;
                fastTimer = 0;
            }
        }

        if (SlowTime)
        {
            // slowsound marks that slow time has begun, so the timer is reset only on its first
            // frame.
            if (!slowsound)
            {
                slowsound = true;
                slowTimer = 0;
            }
            // Also after a resume from the pause menu, which sets the scale to 1.
            if (Time.timeScale != 0)
            {
                Time.timeScale = SlowTimeScale;
            }
            // deltaTime is scaled, so with the defaults the 5 seconds run at half speed and last
            // about 10 seconds of real time; the end restores a scale of 1.
            slowTimer += Time.deltaTime;
            if (slowTimer >= SlowTimeLength)
            {
                SlowTime = false;
                slowsound = false;
                Time.timeScale = 1f;
            }
        }

        if (Ended && EndPanel != null && !EndPanel.activeSelf)
        {
            EndPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Armour takes the damage first and the rest comes off health.
    /// </summary>
    public void ApplyDamage(float damage)
    {
        // Negative damage absorbs nothing and adds to health. For example, Armour 30 and damage 50
        // absorb 30, leaving Armour 0 and taking 20 off health, from 100 to 80.
        float absorbed = Mathf.Clamp(damage, 0, Armour);
        Armour -= absorbed;
        health -= damage - absorbed;
        // isDead makes the panel open only once; health is not clamped and can go below 0.
        if (health <= 0 && !isDead)
        {
            isDead = true;
            if (DeathPanel != null)
            {
                DeathPanel.SetActive(true);
            }
        }
    }

    public void DisplayText(string text)
    {
        Show(MessageText, text);
        // Cancelling first gives each new message the full MessageTime; otherwise an earlier
        // pending clear would wipe it too soon.
        CancelInvoke("ClearText");
        Invoke("ClearText", MessageTime);
    }

    void ClearText()
    {
        Show(MessageText, "");
    }

    public void ResetText()
    {
        Show(OpenDoorText, "");
        ButtonPressed = false;
    }

    /// <summary>
    /// Weapons pass their class name when they are switched to.
    /// </summary>
    public void SetCurrentAmmo(string weapon)
    {
        currentAmmo = weapon;
    }

    string CurrentAmmoText()
    {
        // The keys are weapon class names; the bow shows Energy instead of a count from Ammo.
        switch (currentAmmo)
        {
            case "handGun": return ammo.pistolammo.ToString();
            case "assoultRiffle": return ammo.riffleammo.ToString();
            case "HuntingRiffle": return ammo.huntingriffleammo.ToString();
            case "Minigun": return ammo.minigunAmmo.ToString();
            case "Riveter": return ammo.rockets.ToString();
            case "shootgun": return ammo.shootgunsheels.ToString();
            case "louncher": return ammo.grenades.ToString();
            case "BowScript": return Energy.ToString("0");
            default: return "";
        }
    }

    /// <summary>
    /// Only plays the animation and clears glorykill after time seconds; setting it true is left to
    /// the caller.
    /// </summary>
    public void GloryKill(float time, string name)
    {
        GloryKillAnimator.Play(name);
        StartCoroutine(EndGloryKill(time));
    }

    IEnumerator EndGloryKill(float time)
    {
        yield return new WaitForSeconds(time);
        glorykill = false;
    }

    /// <summary>
    /// Every HUD write goes through here, so a text field that is not set is skipped.
    /// </summary>
    void Show(TextMeshProUGUI text, string value)
    {
        if (text != null)
        {
            text.text = value;
        }
    }
}
