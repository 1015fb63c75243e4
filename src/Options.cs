/*
 * Loads stored player preferences into Manager and the audio listener on Start, then sets the
 * menu's sliders, toggles and best-score text to match. The slider and toggle handlers apply each
 * change at once and write it to PlayerPrefs, and SavePrefs writes the stored values to disk.
 * Booleans are stored as 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Options : MonoBehaviour {

    // Child UI Objects
    public GameObject canTimer;
    public GameObject canVSync;

    public UnityEngine.UI.Slider volSlider;
    public UnityEngine.UI.Slider mouseSlider;

    public TextMeshProUGUI personalBest;

    Manager gameManager;

    void Start() {

        // Manager.instance must already exist when this Start runs.
        gameManager = Manager.instance;
        
        // Preferences are applied first; UpdateOptions then reads PlayerPrefs again to set the
        // widgets.
        GetPrefs();
        UpdateOptions();

    }

    public void ToggleTimer() {
        gameManager.timer = !gameManager.timer;
        PlayerPrefs.SetInt("timer", gameManager.timer ? 1 : 0);
        Debug.Log("Timer: " + gameManager.timer);
    }

    public void ToggleVsync() {
        gameManager.vSync = !gameManager.vSync;
        PlayerPrefs.SetInt("vSync", gameManager.vSync ? 1 : 0);
        Debug.Log("V-Sync: " + gameManager.vSync);

        // Turning V-Sync off also caps the frame rate at 300; turning it on sets vSyncCount 1 and
        // leaves targetFrameRate as it is.
        if (gameManager.vSync) {
            QualitySettings.vSyncCount = 1;
        } else {
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 300;
        }
    }

    public void SetVolume (float vol) {
        AudioListener.volume = vol;
        PlayerPrefs.SetFloat("vol", vol);

        // The handle is found by a fixed child path under the slider.
        Transform handle = volSlider.transform.GetChild(2).GetChild(0).GetChild(0);
        // The handle turns with the value: 1 gives 0 degrees, 0.5 gives 300 and 0 gives 600.
        handle.rotation = Quaternion.Euler(new Vector3(-90, 0, (1f - vol) * 600));

        if (vol == 0) 
            handle.GetComponent<UI_Can>().SetState(false);
        else 
            handle.GetComponent<UI_Can>().SetState(true);
    }

    public void SavePrefs() {
        PlayerPrefs.Save();
    }

    public void SetMouseSens (float sens) {
        // Manager gets twice the slider value, so the default 0.5 gives the same sensitivity of 1
        // that Awake sets.
        gameManager.mouseSens = 2*sens;
        PlayerPrefs.SetFloat("sens", sens);

        Transform handle = mouseSlider.transform.GetChild(2).GetChild(0).GetChild(0);
        handle.rotation = Quaternion.Euler(new Vector3(-90, 0, (1f - sens) * 600));

        if (sens == 0) 
            handle.GetComponent<UI_Can>().SetState(false);
        else 
            handle.GetComponent<UI_Can>().SetState(true);
    }

    private void GetPrefs() {
        
        // Defaults when nothing is stored: volume 0.8, sensitivity 0.5, timer and V-Sync on, best
        // score 0.
        AudioListener.volume = PlayerPrefs.GetFloat("vol", .8f);
        gameManager.personalBest = PlayerPrefs.GetInt("personalBest", 0);

        gameManager.mouseSens = PlayerPrefs.GetFloat("sens", .5f) * 2;

        gameManager.timer = (1 == PlayerPrefs.GetInt("timer", 1));
        gameManager.vSync = (1 == PlayerPrefs.GetInt("vSync", 1));

        if (gameManager.vSync) {
            QualitySettings.vSyncCount = 1;
        } else {
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 300;
        }
    }

    private void UpdateOptions() {
        volSlider.value = PlayerPrefs.GetFloat("vol", .8f);
        mouseSlider.value = PlayerPrefs.GetFloat("sens", .5f);

        canTimer.GetComponent<UI_Can>().SetState(1 == PlayerPrefs.GetInt("timer", 1));
        canVSync.GetComponent<UI_Can>().SetState(1 == PlayerPrefs.GetInt("vSync", 1));

        // Reads the best score from Manager, which GetPrefs has just loaded.
        personalBest.text = "Personal Best: " + gameManager.personalBest;
    }
}
