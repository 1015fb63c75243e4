using UnityEngine;

/// <summary>
/// Enabled once by the first Manager. In the main menu, Return starts a new game.
/// </summary>
public class StartGame : MonoBehaviour {

    void Update() {
        Manager gameManager = Manager.instance;

        if (gameManager.levelManager.currentLevel == 0 && Input.GetKeyDown(KeyCode.Return)) {
            gameManager.ResetScores();
            gameManager.levelManager.LoadLevel(1);
        }
    }
}
