/*
 * Keeps one persistent game controller that holds the round's counters, player settings and
 * per-level HUD bindings. The first instance registers itself in Awake, survives scene loads and
 * subscribes LevelStart to LevelManager.OnLevelDataFetched. With no LevelManager it starts the
 * level itself from the scene's Data. LevelStart loads level data, binds the HUD text fields that
 * data enables, then refreshes them. Every counter change goes through a method that calls
 * UpdateUI. Each frame the remaining audio time drives the timer text and the crow spawning on
 * level 4, and GameOver writes the final figures to the end screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Text;

public class Manager : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake; any later copy removes its own component instead.
    /// </summary>
    public static Manager instance;
    /// <summary>
    /// Toggled by the LeftControl+F+4 combo and read by Raycaster and ShootScript to decide whether
    /// to draw shot lines.
    /// </summary>
    public static bool debug;

    // UI
    TextMeshProUGUI uiCollected;
    /// <summary>
    /// Each HUD field is bound only when the level data enables it; unbound fields stay null and
    /// UpdateUI skips them.
    /// </summary>
    TextMeshProUGUI uiGrains;
    TextMeshProUGUI uiSaved;
    TextMeshProUGUI uiProtected;
    TextMeshProUGUI uiKills;
    TextMeshProUGUI uiTimer;
    UnityEngine.UI.Text uiDebug;

    // Gains
    public int collected { get; private set; }
    public int grains { get; private set; }

    // Score
    public int saved { get; private set; }
    public int kills { get; private set; }
    /// <summary>
    /// Loaded from PlayerPrefs by Options and raised and stored by GameOver.
    /// </summary>
    public int personalBest;

    /// <summary>
    /// Only AddSaved raises this and SubSaved does not lower it, so it counts every planting in the
    /// round; it also gates crow spawning and is shown as the planted total.
    /// </summary>
    int savedPeak;
    /// <summary>
    /// Unlike collected, which SubCollected and SetCollected can change, this only grows and is
    /// shown on the end screen.
    /// </summary>
    int collectedTotal;

    // Setting
    public float mouseSens;
    public GameObject ui { get; private set; }
    /// <summary>
    /// Edge latch: holding the key combo flips debug once, and releasing LeftControl arms it again.
    /// </summary>
    bool debugToggle = true;
    public bool vSync = true;
    public bool timer = true;
    private int fps;

    /// <summary>
    /// One-shot latch so InvokeRepeating("SpawnCrow") starts at most once per round; ResetScores
    /// re-arms it.
    /// </summary>
    bool spawningCrows = true;

    // Other
    public Boo.Lang.List<Vector3> plantPositions = new Boo.Lang.List<Vector3>();
    public Boo.Lang.List<GameObject> defendedSaplings = new Boo.Lang.List<GameObject>();
    public LevelManager levelManager;
    public AudioController audioController { get; private set; }
    public Data levelData { get; private set; }
    private int currentLevel;
    /// <summary>
    /// Kept so a new flash can stop the one still running.
    /// </summary>
    private Coroutine uiFlash;

    void Awake() {

        if (instance == null) {
            // Keeps this object alive across scene loads so scores and settings carry over.
            DontDestroyOnLoad(this);
            instance = this;

            audioController = GetComponent<AudioController>();
            audioController.enabled = true;
            
            mouseSens = 1;

            // LevelManager raises this event when level data is ready, which runs the same start
            // sequence as dev mode.
            LevelManager.OnLevelDataFetched += LevelStart;

            // With no LevelManager assigned the level starts straight away from the scene's Data
            // object.
            if (levelManager == null) {
                Debug.Log("DEV MODE");
                LevelStart();
            }

            gameObject.tag = "Untagged";
            GameStart();
        
        } else {
            // Only this component is removed from the duplicate object.
            Destroy(this);
        }

    }

    private void Start() {
        // Music starts here only when the level data asks for it and the level number is not 0.
        if (levelData.playOnStart && currentLevel != 0) {
            GetComponent<AudioController>().Play();
        }
        
    }

    void Update() {

        LevelSpecificUpdates();        
        
        // All three keys must be held; clearing debugToggle stops the flag flipping again on every
        // frame of the hold.
        if (debugToggle && Input.GetKey(KeyCode.LeftControl)  && Input.GetKey(KeyCode.F) && Input.GetKey(KeyCode.Alpha4)) {
            debug = !debug;
            uiDebug.enabled = debug;
            debugToggle = false;
        }

        if (Input.GetKeyUp(KeyCode.LeftControl)) {
            debugToggle = true;
        }

        if (debug) {
            // The cast truncates, e.g. a delta of 0.016 s gives 62.5 and shows 62.
            fps = (int)(1d / Time.deltaTime);
        }

    }

    private void FixedUpdate() {

        // Rebuilds the debug overlay text at the physics rate while debug is on.
        if (debug) {
            StringBuilder sb = new StringBuilder();
            sb.Append("Debug Mode\nver. 1.2\n");
            sb.Append("\nFPS: " + fps);
            sb.Append("\nV-Sync: " + vSync);
            sb.Append("\nAudio LoopCycle: " + audioController.TimeLeft().ToString("F3"));
            // Dev mode has no LevelManager, so the overlay leaves out its lines there.
            if (levelManager != null) {
                sb.Append("\nLevel: " + levelManager.currentData.levelName);
                sb.Append("\nCurrent Level: " + levelManager.currentLevel);
                sb.Append("\nPreload Status: " + levelManager.LoadStatus());
            }
            sb.Append("\nServer communication: " + ScoreHandler.communication);
            uiDebug.text = sb.ToString();
        }

    }

    void OnLevelWasLoaded(int scene) {

        // On the persistent instance a new scene gets the dev-mode start again if there is still
        // no LevelManager; a copy placed in the new scene removes its AudioController and Manager.
        if (instance == this) {
            if (levelManager == null) {
                Debug.Log("DEV MODE");
                LevelStart();
            }
        } else {
            AudioController ac = GetComponent<AudioController>();
            Destroy(ac);
            Destroy(this);
        }

    }

    void GameStart() {
        var sg = GetComponent<StartGame>();
        // StartGame is optional; it is only enabled when present on this object.
        if (sg != null) {
            sg.enabled = true;
        }
    }


    /// <summary>
    /// Level data must come first because FetchUIComponents reads its UI flags; UpdateUI then
    /// writes the current counters into the fields just found.
    /// </summary>
    void LevelStart() {
        FetchLevelData();
        FetchUIComponents();
        UpdateUI();
    }

    /// <summary>
    /// Clears all round counters and re-arms crow spawning; defendedSaplings and personalBest are
    /// left as they are.
    /// </summary>
    public void ResetScores() {
        collected = 0;
        grains = 0;
        saved = 0;
        kills = 0;
        savedPeak = 0;
        collectedTotal = 0;
        plantPositions = new Boo.Lang.List<Vector3>();
        spawningCrows = true;
    }

    /// <summary>
    /// Called once a second by InvokeRepeating; each call picks one sapling at random, removes it
    /// from the list and lands a crow on it, and does nothing when no saplings remain.
    /// </summary>
    public void SpawnCrow() {

        if (defendedSaplings.Count > 0) {
            Debug.Log("Spawn Crow (Manager)");
            // The int overload excludes the upper bound, so with 5 saplings the index is 0 to 4.
            int spawnRand = UnityEngine.Random.Range(0, defendedSaplings.Count);
            GameObject spawnSapling = defendedSaplings[spawnRand];

            defendedSaplings.RemoveAt(spawnRand);

            GameObject crowGO = (GameObject)Resources.Load("Crow", typeof(GameObject));

            Quaternion target = crowGO.transform.rotation;
            // Adds a random yaw of 0 to 359 degrees around the prefab's own rotation.
            target *= Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);

            GameObject crow = Instantiate(crowGO, spawnSapling.transform.position, target);

            // CrowScript sits on a child named "Crow" of the instantiated prefab.
            CrowScript cs = crow.transform.Find("Crow").GetComponent<CrowScript>();
            cs.LinkSapling(spawnSapling);

            cs.Land();

        }
    }

    /// <summary>
    /// Flashes the protected-counter backlay red and fades it back to its default tint.
    /// </summary>
    public void SaplingDestroyed() {
        Color newColor = new Color(1f, 0f, 0f, 200f / 255f);
        UnityEngine.UI.Image image = ui.transform.Find("Canvas/BacklayProtected").GetComponent<UnityEngine.UI.Image>();

        // Stopping the running flash first keeps two coroutines from writing the same image
        // colour.
        if (uiFlash != null) {
            StopCoroutine(uiFlash);
        }
        uiFlash = StartCoroutine(UiFlash(image, newColor, .5f));

    }

    void LevelSpecificUpdates() {
        
        // Timer
        if (timer && uiTimer != null && !PauseMenu.gameIsPaused) {
            // Two decimals with the point swapped for a colon, e.g. 42.517 becomes "42.52" and
            // then "42:52".
            uiTimer.text = audioController.TimeLeft().ToString("F2").Replace('.', ':');
        }
        
        // Crows
        if (levelData.level == 4 && spawningCrows && audioController.TimeLeft() < 40) {
            InvokeRepeating("SpawnCrow", 0, 1);
            spawningCrows = false;
        } else if (levelData.level == 4 && spawningCrows && savedPeak <= 20 && defendedSaplings.Count > 3) {
            InvokeRepeating("SpawnCrow", 0, 1);
            spawningCrows = false;
        } else if (audioController.TimeLeft() < 25f && savedPeak > 30) {
            CancelInvoke("SpawnCrow");
        } else if (audioController.TimeLeft() < 15) {
            CancelInvoke("SpawnCrow");
        }

    }

    /// <summary>
    /// t rises from 0 to 1 over flashTime seconds, and the weight 1 - t starts fully at the flash
    /// colour and fades toward white. Time.deltaTime is 0 while time is paused, so the fade waits
    /// during a pause.
    /// </summary>
    IEnumerator UiFlash(UnityEngine.UI.Image image, Color color, float flashTime) {
        Color defaultColor = new Color(1f, 1f, 1f, 200f / 255f);

        for (float t = 0f; t < 1; t += (Time.deltaTime / flashTime)) {
            image.color = Color.Lerp(defaultColor, color, 1 - t);

            yield return null;
        }

    }

    /// <summary>
    /// Each collected item is worth two grains, e.g. adding 3 raises collected by 3 and grains by
    /// 6.
    /// </summary>
    public void AddCollected(int amount) {
        collected += amount;
        collectedTotal += amount;

        grains += amount * 2;

        UpdateUI();
    }

    /// <summary>
    /// Reverses AddCollected for collected and grains but leaves collectedTotal as it is.
    /// </summary>
    public void SubCollected(int amount) {
        collected -= amount;
        grains -= amount * 2;

        UpdateUI();
    }

    /// <summary>
    /// Only collected changes; grains and the running total stay as they are.
    /// </summary>
    public void SetCollected(int amount) {
        collected = amount;

        UpdateUI();
    }

    public void SetGrains(int amount) {
        grains = amount;

        UpdateUI();
    }

    public void SubGrains(int amount) {
        grains -= amount;

        UpdateUI();
    }

    public void AddSaved(int amount) {
        saved += amount;

        // Raised alongside saved, but SubSaved does not lower it.
        savedPeak += amount;
        UpdateUI();
    }

    public void SubSaved(int amount) {
        saved -= amount;

        UpdateUI();
    }

    public void AddKills(int amount) {
        kills += amount;

        UpdateUI();
    }

    /// <summary>
    /// Writes every bound counter; the saved and protected fields both show saved.
    /// </summary>
    public void UpdateUI() {

        if (uiCollected != null) {
            uiCollected.text = "" + collected;
        }

        if (uiKills != null) {
            uiKills.text = "" + kills;
        }

        if (uiSaved != null) {
            uiSaved.text = "" + saved;
        }

        if (uiProtected != null) {
            uiProtected.text = "" + saved;
        }

        if (uiGrains != null) {
            uiGrains.text = "" + grains;
        }

    }

    /// <summary>
    /// Submits saved to the ScoreHandler on the UI object, hides every Canvas screen, then shows
    /// the end screen. The figures are found by fixed child names, so a renamed child makes Find
    /// return null and the lookup throw.
    /// </summary>
    public void GameOver() {
        ui.GetComponent<ScoreHandler>().Set(saved);

        DisableUIScreens();
        Transform canvas = ui.transform.Find("Canvas");
        Transform backlayEndscreen = canvas.transform.Find("BacklayEndscreen");
        backlayEndscreen.gameObject.SetActive(true);

        Transform endScoreEmpty = backlayEndscreen.transform.Find("EndScoreEmpty");

        Transform currScore = endScoreEmpty.transform.Find("EndScore");
        currScore = currScore.transform.Find("SignEnd2");
        currScore = currScore.transform.Find("Canvas");
        TextMeshProUGUI uiEndScore = currScore.transform.Find("Num").GetComponent<TextMeshProUGUI>();

        currScore = backlayEndscreen.transform.Find("Score_Planted");
        TextMeshProUGUI uiEndPlant = currScore.transform.Find("Planted").GetComponent<TextMeshProUGUI>();

        currScore = backlayEndscreen.transform.Find("Score_Collected");
        TextMeshProUGUI uiEndCollected = currScore.transform.Find("Collected").GetComponent<TextMeshProUGUI>();

        currScore = backlayEndscreen.transform.Find("Score_Crows");
        TextMeshProUGUI uiEndCrows = currScore.transform.Find("Crows").GetComponent<TextMeshProUGUI>();

        // The best score is stored only when this round beats it.
        if (saved > personalBest) {
            personalBest = saved;
            PlayerPrefs.SetInt("personalBest", personalBest);
        }

        uiEndScore.text = "" + saved;
        // The end screen shows plantings as savedPeak, so saplings that crows later destroyed
        // still count.
        uiEndPlant.text = "" + savedPeak;
        uiEndCollected.text = "" + collectedTotal;
        uiEndCrows.text = "" + kills;


    }

    /// <summary>
    /// Deactivates every active direct child of the Canvas, HUD backlays included.
    /// </summary>
    public void DisableUIScreens() {
        Transform canvas = ui.transform.Find("Canvas");

        for (var i = 0; i < canvas.transform.childCount; i++) {
            var child = canvas.transform.GetChild(i).gameObject;
            if (child.active) child.SetActive(false);
        }
    }

    /// <summary>
    /// Needs objects named "Debug" and "UI" in the loaded scene. The timer field is bound only if
    /// BacklayTimer exists, while the other backlays must exist whenever their level flag is set.
    /// </summary>
    private void FetchUIComponents() {
        uiDebug = GameObject.Find("Debug").transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();

        ui = GameObject.Find("UI");
        Transform canvas = ui.transform.Find("Canvas");

        // The overlay Text is found again in each scene, so the debug state is applied to it
        // again.
        if (debug) {
            uiDebug.enabled = debug;
        }

        if (timer) {
            Transform timerSign = canvas.transform.Find("BacklayTimer");
            if (timerSign != null) {
                uiTimer = timerSign.transform.Find("Time").GetComponent<TextMeshProUGUI>();
            }
        }

        if (levelData.canUI) {
            Transform canSign = canvas.transform.Find("BacklayCan");
            uiCollected = canSign.transform.Find("Collected").GetComponent<TextMeshProUGUI>();
        }

        if (levelData.grainUI) {
            Transform grainSign = canvas.transform.Find("BacklayGrain");
            uiGrains = grainSign.transform.Find("Grains").GetComponent<TextMeshProUGUI>();
        }

        if (levelData.savedUI) {
            Transform savedSign = canvas.transform.Find("BacklaySaved");
            uiSaved = savedSign.transform.Find("Saved").GetComponent<TextMeshProUGUI>();
        }

        if (levelData.protectedUI) {
            Transform protectedSign = canvas.transform.Find("BacklayProtected");
            // The protected backlay's counter child is also named "Saved".
            uiProtected = protectedSign.transform.Find("Saved").GetComponent<TextMeshProUGUI>();
        }

        if (levelData.killUI) {
            Transform killsSign = canvas.transform.Find("BacklayKills");
            uiKills = killsSign.transform.Find("Kills").GetComponent<TextMeshProUGUI>();
        }

    }

    private void FetchLevelData() {

        // With a LevelManager its current data and level number are copied.
        if (levelManager != null) {

            levelData = levelManager.currentData;
            currentLevel = levelManager.currentLevel;

        } else {

            Debug.Log("You are running in Dev-Mode! (No LevelManager found)");

            // In dev mode the Data comes from the object tagged GlobalScripts, and its own level
            // number is used.
            levelData = GameObject.FindGameObjectWithTag("GlobalScripts").GetComponent<Data>();
            currentLevel = levelData.level;
            LevelManager.PrepareLevel(levelData);

            // Starting grains are seeded only on this dev-mode path.
            grains = levelData.startingGrains;
        }
        Debug.Log("Managers levelData = " + (levelData != null));
    }
}
