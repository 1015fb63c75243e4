/*
 * Escape toggles a pause menu when the level data allows pausing. Pause freezes game time, pauses
 * the music, shows the panel and frees the cursor, and Resume reverses each step. The static
 * gameIsPaused flag is read by Manager's timer update and by ShootScript.
 */
using UnityEngine;


public class PauseMenu : MonoBehaviour {

    // Child UI Objects
    Transform backlayPause;
    Manager gameManager;

    public static bool gameIsPaused;

    void Start () {
        gameManager = Manager.instance;

        Transform canvas = transform.Find("Canvas");
        backlayPause = canvas.transform.Find("BacklayPause");
        
    }
	
	// Update is called once per frame
	void Update () {
        if(Input.GetKeyDown(KeyCode.Escape) && gameManager.levelData.allowPause) {
            if (gameIsPaused) {
                Resume();
            } else {
                Pause();
            }
        }

    }

    public void Pause() {
        // Scene 1 shows the panel's first child and scene 2 its second; Resume hides only the
        // parent panel.
        if (gameManager.levelData.scene == 1) {
            backlayPause.GetChild(0).gameObject.SetActive(true);
        } else if (gameManager.levelData.scene == 2) {
            backlayPause.GetChild(1).gameObject.SetActive(true);
        }
        // timeScale 0 stops physics and scaled time, so Time.deltaTime-driven code such as the UI
        // flash stops too.
        Time.timeScale = 0f;
        gameManager.audioController.Pause();
        backlayPause.gameObject.SetActive(true);
        
        // Show mouse cursor
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        gameIsPaused = true;
    }

    public void Resume() {
        Time.timeScale = 1f;
        gameManager.audioController.Resume();

        backlayPause.gameObject.SetActive(false);

        // Hide mouse cursor
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        gameIsPaused = false;
    }

    /// <summary>
    /// Resume runs first to restore timeScale 1 and clear the pause flag, then the cursor it locked
    /// is freed again before the menu loads.
    /// </summary>
    public void MainMenu() {
        // Stop Audio
        gameManager.audioController.Stop();
        // Time to 1f
        Resume();
        // Mouse back
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        // Scene to MainMenu
        gameManager.levelManager.LoadMenu();
    }
}
