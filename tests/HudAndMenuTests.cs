/*
 * Exercises the player HUD, the pause menu and the main menu through the shared Level and Host
 * helpers. Each test builds objects, drives frames with Host.Step or Host.Run and simulated keys,
 * then asserts on component fields, UI text, Time.timeScale, PlayerPrefs and the recorded scene
 * load or quit. Order inside a test matters, because later steps build on state left by earlier
 * ones, such as a running timer or a panel already open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HudAndMenuTests : Scene
{
    [Fact]
    public void J43_PlayerStats_armour_takes_damage_first_and_death_shows_the_panel()
    {
        var rig = Level.Player(Vector3.zero);
        rig.stats.DeathPanel = Level.Make("death panel", Vector3.zero);
        rig.stats.DeathPanel.SetActive(false);
        rig.stats.Armour = 30;
        // Armour 30 against 50 damage: the asserts expect armour to soak 30 and health to lose the
        // remaining 20, ending at 0 and 80.
        rig.stats.ApplyDamage(50);
        // One frame lets the UI texts catch up with the new values before they are read.
        Host.Step();
        Assert.Equal((0f, 80f), (rig.stats.Armour, rig.stats.health));
        Assert.Equal("80", rig.stats.HealthText.text);
        Assert.Equal("0", rig.stats.ArmourText.text);
        Assert.Equal("100", rig.stats.EnergyText.text);
        Assert.False(rig.stats.isDead);
        // 80 more damage takes health from 80 to 0, which is expected to set isDead and show the
        // death panel at once, without a frame in between.
        rig.stats.ApplyDamage(80);
        Assert.True(rig.stats.isDead);
        Assert.True(rig.stats.DeathPanel.activeSelf);
        Vector3 at = rig.player.transform.position;
        // A dead player must ignore movement input: 0.2 s of forward axis may change z by no more
        // than the three-decimal tolerance.
        Host.SetAxis("Vertical", 1);
        Host.Run(0.2f);
        Assert.Equal(at.z, rig.player.transform.position.z, 3);
    }

    [Fact]
    public void J43_Messages_clear_and_the_ammo_text_follows_the_current_weapon()
    {
        var rig = Level.Player(Vector3.zero);
        rig.stats.MessageTime = 1;
        // With a one-second message time, "hello" survives 0.5 s. At 1.3 s the box is expected to
        // show the WrongKeyS string set meanwhile, and at 1.6 s it is expected to be empty.
        rig.stats.DisplayText("hello");
        Host.Run(0.5f);
        Assert.Equal("hello", rig.stats.MessageText.text);
        rig.stats.WrongKeyS = "I Need The Red Key";
        Host.Run(0.8f);
        Assert.Equal("I Need The Red Key", rig.stats.MessageText.text);
        Host.Run(0.3f);
        Assert.Equal("", rig.stats.MessageText.text);

        rig.ammo.pistolammo = 42;
        // The ammo text follows the weapon name passed in: the pistol count for "handGun", a
        // shotgun count of 50 that the test never sets, Energy for "BowScript", and nothing for
        // "Sword".
        rig.stats.SetCurrentAmmo("handGun");
        Host.Step();
        Assert.Equal("42", rig.stats.AmmoText.text);
        rig.stats.SetCurrentAmmo("shootgun");
        Host.Step();
        Assert.Equal("50", rig.stats.AmmoText.text);
        rig.stats.SetCurrentAmmo("BowScript");
        // Energy changes after the switch, so the bow's text has to be refreshed each frame rather
        // than taken once.
        rig.stats.Energy = 70;
        Host.Step();
        Assert.Equal("70", rig.stats.AmmoText.text);
        rig.stats.SetCurrentAmmo("Sword");
        Host.Step();
        Assert.Equal("", rig.stats.AmmoText.text);
    }

    [Fact]
    public void J43_GloryKill_SlowTime_and_Fast_end_after_their_time()
    {
        var rig = Level.Player(Vector3.zero);
        Host.Step();
        rig.stats.glorykill = true;
        // GloryKill(1, "rip") is expected to start the "rip" animator state and clear the flag
        // between 0.9 s and 1.1 s.
        rig.stats.GloryKill(1f, "rip");
        Assert.Equal("rip", rig.stats.GloryKillAnimator.currentState);
        Host.Run(0.9f);
        Assert.True(rig.stats.glorykill);
        Host.Run(0.2f);
        Assert.False(rig.stats.glorykill);

        rig.stats.FastTime = 1;
        rig.stats.Fast = true;
        Host.Run(1.1f);
        Assert.False(rig.stats.Fast);

        rig.stats.SlowTimeLength = 1;
        rig.stats.SlowTime = true;
        Host.Step();
        // Slow time halves the time scale. Escape pauses to 0, and a second Escape must bring back
        // 0.5, not 1.
        Assert.Equal(0.5f, Time.timeScale);
        Press(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Press(KeyCode.Escape);
        Assert.Equal(0.5f, Time.timeScale);
        // The 1-second slow time still runs after 1.5 s and has ended by 2.1 s, which fits a
        // countdown in scaled time: 1.5 s at 0.5 is 0.75 s, and 2.1 s is 1.05 s. On expiry the
        // slow sound flag clears and the scale returns to 1.
        Host.Run(1.5f);
        Assert.True(rig.stats.SlowTime);
        Host.Run(0.6f);
        Assert.False(rig.stats.SlowTime || rig.stats.slowsound);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void J44_Pause_freezes_time_shows_the_menu_and_leaves_to_the_main_menu()
    {
        var menu = Level.Make("menu", Vector3.zero);
        // The pause component gets the menu object through pauseMenuPrefab, and its first frame
        // must hide that menu.
        var pause = Level.Add<pauseMenu>(Level.Make("player", Vector3.zero), ("pauseMenuPrefab", menu));
        Host.Step();
        Assert.False(menu.activeSelf);
        Press(KeyCode.Escape);
        Assert.True(pause.isPaused && menu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // With the scale at 0, half a second of frames must leave Time.time unchanged.
        float t = Time.time;
        Host.Run(0.5f);
        Assert.Equal(t, Time.time);
        Press(KeyCode.Escape);
        Assert.False(pause.isPaused || menu.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Leaving for the main menu while paused has to reset the time scale to 1 as well as load
        // the scene named "main menu".
        pause.pauseGame();
        pause.GoTomainMenu();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("main menu", SceneManager.lastLoaded);
        pause.QuitGame();
        Assert.True(Application.quitCalled);
    }

    [Fact]
    public void J45_MainMenu_opens_and_closes_panels_saves_settings_and_loads_levels()
    {
        // Preferences stored before the menu starts: sensitivity 3 and an "Effects" value of 0.5.
        PlayerPrefs.SetFloat("Sensitivity", 3);
        PlayerPrefs.SetFloat("Effects", 0.5f);
        var ui = Level.Make("menu", Vector3.zero);
        // Every panel is a child of the menu object, and the slider and toggle references are
        // handed in by field name.
        GameObject Panel(string name) => Level.Make(name, Vector3.zero, ui.transform);
        Slider Slide(string name) => Panel(name).AddComponent<Slider>();
        var menu = Level.Add<MainMenu>(ui, ("FullScreenTog", Panel("full screen").AddComponent<Toggle>()), ("VsyncTog", Panel("vsync").AddComponent<Toggle>()),
            ("episodesOrLevels", Panel("episodes or levels")), ("episodes", Panel("episodes")), ("episodesLevels", Panel("episode levels")),
            ("Levels", Panel("levels")), ("settings", Panel("settings")), ("Mainholder", Panel("main")), ("AudioSettings", Panel("audio")),
            ("VideoSettings", Panel("video")), ("Controlls", Panel("controls")), ("Sensslider", Slide("sensitivity")),
            ("AllVlider", Slide("all volume")), ("EffVlider", Slide("effects")), ("WeaponSlider", Slide("weapon size")));
        Host.Step();
        // After the first frame the sensitivity slider reads the stored 3, "EffectVol" holds 1,
        // and the "Effects" key is no longer stored.
        Assert.Equal(3f, menu.Sensslider.value);
        Assert.Equal(0.5f, menu.WeaponSlider.value);
        Assert.Equal(1f, PlayerPrefs.GetFloat("EffectVol", -1));
        Assert.Equal(-1f, PlayerPrefs.GetFloat("Effects", -1));
        Assert.False(menu.settings.activeSelf || menu.episodes.activeSelf);

        menu.EpisodesOrLevels();
        menu.Episodes();
        Assert.True(menu.episodes.activeSelf && !menu.Mainholder.activeSelf);
        // Escape from an episode list closes it and its parent chooser and brings the main holder
        // back. From video settings it returns straight to the main holder, not to the settings
        // panel.
        Press(KeyCode.Escape);
        Assert.False(menu.episodes.activeSelf || menu.episodesOrLevels.activeSelf);
        Assert.True(menu.Mainholder.activeSelf);
        menu.Setting();
        menu.VideoS();
        Assert.True(menu.VideoSettings.activeSelf && !menu.settings.activeSelf);
        Press(KeyCode.Escape);
        Assert.False(menu.VideoSettings.activeSelf);
        Assert.True(menu.Mainholder.activeSelf);

        menu.Sensslider.value = 2;
        menu.EffVlider.value = 0.5f;
        menu.WeaponSlider.value = 0.75f;
        menu.FullScreenTog.isOn = false;
        menu.VsyncTog.isOn = false;
        Host.Step();
        // Settings are written only on ApplyGraphicChanges. Sensitivity 2 is stored as is, weapon
        // size 0.75 is stored as 1.5, and effects 0.5 is stored as -9 and effects 0 as -80. The
        // two toggles turn off full screen and vsync.
        menu.ApplyGraphicChanges();
        Assert.False(Screen.fullScreen);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(2f, PlayerPrefs.GetFloat("Sensitivity", 0));
        Assert.Equal(-9f, PlayerPrefs.GetFloat("EffectVol", 0), 3);
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("WeaponSize", 0));
        menu.EffVlider.value = 0;
        Host.Step();
        menu.ApplyGraphicChanges();
        Assert.Equal(-80f, PlayerPrefs.GetFloat("EffectVol", 0));

        // With no episode picked, LevelOne loads nothing. After Ep3 or Ep4 the level buttons load
        // the scene named from episode and level, E3M2 and E4M5.
        menu.LevelOne();
        Assert.Null(SceneManager.lastLoaded);
        menu.Ep3();
        menu.LevelTwo();
        Assert.Equal("E3M2", SceneManager.lastLoaded);
        menu.Ep4();
        menu.LevelFive();
        Assert.Equal("E4M5", SceneManager.lastLoaded);
        // playGame loads by build index 1, and storyMode loads by the scene name E1M1.
        menu.playGame();
        Assert.Equal(1, SceneManager.lastLoaded);
        menu.storyMode();
        Assert.Equal("E1M1", SceneManager.lastLoaded);
        menu.Quit();
        Assert.True(Application.quitCalled);
    }
}
