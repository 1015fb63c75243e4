/*
 * Escape opens the quit panel when allowQuit is set and closes it whenever it is showing; the
 * Resume and Quit buttons hide it or end the application.
 */
using UnityEngine;

public class QuitMenu : MonoBehaviour {

    public GameObject quitMenu;

    public static bool allowQuit = true;

    private bool visible = false;
	
	// Update is called once per frame
	void Update () {
        // allowQuit only blocks opening; an open panel can still be closed.
        if(Input.GetKeyDown(KeyCode.Escape) && !visible && allowQuit) {

            Display(true);

        } else if (Input.GetKeyDown(KeyCode.Escape) && visible) {

            Display(false);

        }
	}

    public void Resume() {
        Display(false);
    }

    public void Quit() {
        Application.Quit();
    }

    void Display(bool state) {
        quitMenu.SetActive(state);
        visible = state;   
    }
}
