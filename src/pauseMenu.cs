/*
 * Escape toggles a pause panel. Pausing shows the panel and sets Time.timeScale to 0; resuming
 * hides it and restores 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class pauseMenu : MonoBehaviour
{
    public GameObject pauseMenuPrefab;
    public bool isPaused;


    private void Start()
    {
        pauseMenuPrefab.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPaused)
            {
                resumeGame();
            }
            else
            {
                pauseGame();
            }
        }
    }

    public void pauseGame()
    {
        pauseMenuPrefab.SetActive(true);
        Time.timeScale = 0f; // Zatrzymuje czas gry
        isPaused = true;
    }

    public void resumeGame()
    {
        pauseMenuPrefab.SetActive(false);
        Time.timeScale = 1f; // Wznawia czas gry
        isPaused = false;
    }

    public void GoTomainMenu()
    {
        // The time scale is reset first so the loaded scene does not start frozen when it is left
        // from the paused state.
        Time.timeScale = 1f; 
        SceneManager.LoadScene("main menu");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
