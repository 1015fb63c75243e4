using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the main menu's GlobalScripts object after the Manager and persists with it. It fetches
/// each level's Data and tells the Manager through OnLevelDataFetched.
/// </summary>
public class LevelManager : MonoBehaviour {

    public static event Action OnLevelDataFetched;

    public Data currentData { get; private set; }
    public int currentLevel { get; private set; }

    AsyncOperation loading;

    void Awake() {
        // Only the Manager's own LevelManager acts; the copy in a reloaded menu removes itself.
        if (Manager.instance.levelManager != this) {
            Destroy(this);
            return;
        }
        // Manager.Awake has already cleared this object's tag, so its own Data is taken.
        FetchLevelData(GetComponent<Data>());
    }

    void OnLevelWasLoaded(int scene) {
        if (Manager.instance.levelManager != this) return;

        FetchLevelData(GameObject.FindGameObjectWithTag("GlobalScripts").GetComponent<Data>());

        // Level 0 never autoplays music, as in Manager.Start.
        if (currentData.playOnStart && currentLevel != 0) {
            AudioController audioController = Manager.instance.audioController;
            audioController.Play();
            audioController.LoadClipImmidiate(currentData.track, true);
        }
    }

    void FetchLevelData(Data data) {
        currentData = data;
        currentLevel = data.level;
        PrepareLevel(data);

        if (OnLevelDataFetched != null) {
            OnLevelDataFetched();
        }
    }

    /// <summary>
    /// Puts the per-level static state in its start: not paused, time running, and the cursor locked
    /// only on a level that can be paused.
    /// </summary>
    public static void PrepareLevel(Data data) {
        PauseMenu.gameIsPaused = false;
        Time.timeScale = 1f;
        Cursor.lockState = data.allowPause ? CursorLockMode.Locked : CursorLockMode.None;
        Cursor.visible = !data.allowPause;
    }

    public void LoadMenu() {
        LoadLevel(0);
    }

    public void LoadLevel(int scene) {
        loading = SceneManager.LoadSceneAsync(scene);
    }

    /// <summary>
    /// Progress of the last load, 1 when none was asked for since the first scene.
    /// </summary>
    public float LoadStatus() {
        return loading != null ? loading.progress : 1f;
    }
}
