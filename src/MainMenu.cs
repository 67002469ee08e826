/*
 * Drives the main menu: buttons open nested panels, each tracked by a bool that Escape in Update
 * uses to close it and show the main holder again. Update copies slider values into fields every
 * frame, ApplyGraphicChanges applies screen and vsync settings and saves those values to
 * PlayerPrefs, and Start reloads them into the sliders. Episode buttons set one of the four EP
 * flags, and the LevelOne to LevelFive buttons then load the matching scene for that episode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
 
public class MainMenu : MonoBehaviour
{
    public Toggle FullScreenTog, VsyncTog; 
 
    public GameObject episodesOrLevels;
    public GameObject episodes;
    public GameObject episodesLevels;
    public GameObject Levels;

    public GameObject settings;
    public GameObject Mainholder;
    public GameObject AudioSettings;
    public GameObject VideoSettings;
    public GameObject Controlls;
    public Slider Sensslider;
    public Slider AllVlider;
    public Slider EffVlider;
    public Slider WeaponSlider;
    /// <summary>
    /// These flags mark which panels are open; the button methods set them and only Escape clears
    /// them.
    /// </summary>
    bool EpisodesorLevels;
    bool selectedEpisodes;
    bool SelectedEpisodes2;
    bool selectedLevels;
    bool selectedSettings;
    public bool EP1;
    public bool EP2;
    public bool EP3;
    public bool EP4;
    public float Sensitivity;
    float Sensitivity2;
    public float AllSound;
    public float Effects;
    float effectVolume;
    float WeaponSize;
    private void Update()
    {
        // Every branch runs on one press, so all open panels close together; Episodes and
        // EpisodesLevels leave EpisodesorLevels true, so a single Escape from any submenu also
        // hides the chooser and brings Mainholder back.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (EpisodesorLevels == true)
            {
                episodesOrLevels.SetActive(false);
                EpisodesorLevels = false;
                Mainholder.SetActive(true);
            }
            if (selectedEpisodes == true)
            {
                episodes.SetActive(false);
                selectedEpisodes = false;
            }
            if (SelectedEpisodes2 == true)
            {
                episodesLevels.SetActive(false); 
                SelectedEpisodes2 = false;
            }
            if (selectedLevels == true)
            {
                Levels.SetActive(false);
                selectedLevels = false;
            }
            if (selectedSettings == true)
            {
                settings.SetActive(false);
                Mainholder.SetActive(true);
                AudioSettings.SetActive(false);
                VideoSettings.SetActive(false);
                Controlls.SetActive(false);
                selectedSettings = false;
            }
        }
        // Read every frame so ApplyGraphicChanges saves whatever the sliders show when it is
        // pressed.
        Sensitivity = Sensslider.value;
        Effects = EffVlider.value;
        // Stored as twice the slider value, so a slider at 0.75 gives 1.5; Start halves it back
        // when filling the slider.
        WeaponSize = WeaponSlider.value * 2;

    }
    public void ApplyGraphicChanges() //applies graphic changes
    {
        Screen.fullScreen = FullScreenTog.isOn;
        if (VsyncTog.isOn)
        {
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }
        PlayerPrefs.SetFloat("Sensitivity", Sensitivity);

        // The slider value is mapped linearly from -20 to 2, so 0.5 gives -9; Mathf.Lerp clamps
        // the weight to 0..1 first.
        float Volume = MapSliderValueToVolume(EffVlider.value);
        PlayerPrefs.SetFloat("EffectVol", Volume);
        PlayerPrefs.SetFloat("WeaponSize", WeaponSize);
        PlayerPrefs.SetFloat("Effects", Effects);
        // Effects holds the same slider's value, so a slider at 0 writes -80 over the -20 the
        // mapping just stored.
        if (Effects == 0)
        {
            PlayerPrefs.SetFloat("EffectVol", -80);
        }
        
    }
    public void playGame()
    {
        // Loads by build index, unlike the level buttons, which load by scene name.
        SceneManager.LoadScene(1);
    }
    public void storyMode()
    {
        SceneManager.LoadScene("E1M1");
    }
    void Start()
    {
        // Saved values are read before DeleteAll below, with 1 as the default for any missing key.
        Sensitivity2 = PlayerPrefs.GetFloat("Sensitivity", 1);
        effectVolume = PlayerPrefs.GetFloat("EffectVol", 1);
        WeaponSize = PlayerPrefs.GetFloat("WeaponSize", 1f);
        Effects = PlayerPrefs.GetFloat("Effects", 1);
        settings.SetActive(false);
        // Clears every stored key; only EffectVol and Sensitivity are written back, so WeaponSize
        // and Effects exist only in fields until ApplyGraphicChanges saves them again.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetFloat("EffectVol", effectVolume);
        PlayerPrefs.SetFloat("Sensitivity", Sensitivity2);
        episodesOrLevels.SetActive(false);
        episodes.SetActive(false);
        episodesLevels.SetActive(false);
        episodes.SetActive(false);
        Levels.SetActive(false);
        FullScreenTog.isOn = Screen.fullScreen;
        AudioSettings.SetActive(false);
        VideoSettings.SetActive(false);
        Controlls.SetActive(false);
        Sensslider.value = 100;
        EffVlider.value = Effects;
        WeaponSlider.value = WeaponSize / 2;
        Sensslider.value = Sensitivity2;

        // The toggle mirrors the current vsync state; any count other than 0 shows it as on.
        if (QualitySettings.vSyncCount == 0)
        {
            VsyncTog.isOn = false;
        }
        else
        {
            VsyncTog.isOn = true;
        }
    }

    public void AudioS()
    {
        settings.SetActive(false);
        AudioSettings.SetActive(true);
    }   
    public void VideoS()
    {
        settings.SetActive(false);
        VideoSettings.SetActive(true);
    }
    public void ControllsS()
    {
        settings.SetActive(false);
        Controlls.SetActive(true);
    }
    /// <summary>
    /// Setting selectedSettings lets Escape close settings and its Audio, Video and Controls
    /// subpanels together.
    /// </summary>
    public void Setting()
    {
        settings.SetActive(true);
        selectedSettings = true;
        Mainholder.SetActive(false);
    }

    public void Quit()
    {
        Application.Quit();
    }
    public void EpisodesOrLevels()
    {
        episodesOrLevels.SetActive(true);
        EpisodesorLevels = true;
        Mainholder.SetActive(false);
    }
    public void Episodes()
    {
        episodes.SetActive(true);
        selectedEpisodes = true;
        episodesOrLevels.SetActive(false);
    }
    public void EpisodesLevels()
    {
        episodesLevels.SetActive(true);
        SelectedEpisodes2 = true;
        episodesOrLevels.SetActive(false);
    }
    public void LevelSelect()
    {
        Levels.SetActive(true);
        selectedLevels = true;
        episodesLevels.SetActive(false);

    }
    /// <summary>
    /// Each Ep method sets its own flag and clears the other three, so at most one episode is
    /// selected when a level button runs.
    /// </summary>
    public void Ep1()
    {
        EP1 = true;
        EP2 = false;
        EP3 = false;
        EP4 = false;
    }
    public void Ep2()
    {
        EP2 = true;
        EP1 = false;
        EP3 = false;
        EP4 = false;
    }
    public void Ep3()
    {
        EP3 = true;
        EP1 = false; 
        EP2 = false;
        EP4 = false;
    }
    public void Ep4()
    {
        EP4 = true;
        EP1 = false;
        EP2 = false;
        EP3 = false;

    }
    /// <summary>
    /// Loads E&lt;episode&gt;M1 for the selected episode; if no Ep method has run, no flag is true
    /// and nothing loads. LevelTwo, LevelThree, LeveFour and LevelFive follow the same pattern with
    /// M2 to M5.
    /// </summary>
    public void LevelOne()
    {
        if (EP1 == true)
        {
            SceneManager.LoadScene("E1M1");
        }
        if (EP2 == true)
        {
            SceneManager.LoadScene("E2M1");
        }
        if (EP3 == true)
        {
            SceneManager.LoadScene("E3M1");
        }
        if (EP4 == true)
        {
            SceneManager.LoadScene("E4M1");
        }
    }
    public void LevelTwo()
    {
        if (EP1 == true)
        {
            SceneManager.LoadScene("E1M2");
        }
        if (EP2 == true)
        {
            SceneManager.LoadScene("E2M2");
        }
        if (EP3 == true)
        {
            SceneManager.LoadScene("E3M2");
        }
        if (EP4 == true)
        {
            SceneManager.LoadScene("E4M2");
        }
    }
    public void LevelThree()
    {
        if (EP1 == true)
        {
            SceneManager.LoadScene("E1M3");
        }
        if (EP2 == true)
        {
            SceneManager.LoadScene("E2M3");
        }
        if (EP3 == true)
        {
            SceneManager.LoadScene("E3M3");
        }
        if (EP4 == true)
        {
            SceneManager.LoadScene("E4M3");
        }
    }
    public void LeveFour()
    {
        if (EP1 == true)
        {
            SceneManager.LoadScene("E1M4");
        }
        if (EP2 == true)
        {
            SceneManager.LoadScene("E2M4");
        }
        if (EP3 == true)
        {
            SceneManager.LoadScene("E3M4");
        }
        if (EP4 == true)
        {
            SceneManager.LoadScene("E4M4");
        }
    }
    public void LevelFive()
    {
        if (EP1 == true)
        {
            SceneManager.LoadScene("E1M5");
        }
        if (EP2 == true)
        {
            SceneManager.LoadScene("E2M5");
        }
        if (EP3 == true)
        {
            SceneManager.LoadScene("E3M5");
        }
        if (EP4 == true)
        {
            SceneManager.LoadScene("E4M5");
        }
    }
    /// <summary>
    /// Returns a linear blend between the two bounds, using sliderValue as the weight.
    /// </summary>
    private float MapSliderValueToVolume(float sliderValue)
    {
        float minDecibels = -20f;
        float maxDecibels = 2f;
        return Mathf.Lerp(minDecibels, maxDecibels, sliderValue);
    }
     
}
