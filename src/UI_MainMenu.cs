/*
 * Has the Manager disable its UI screens, then shows the main menu.
 */
using UnityEngine;

public class UI_MainMenu : MonoBehaviour {

    public GameObject mainMenu;

    public void MainMenu() {
        Manager.instance.DisableUIScreens();
        mainMenu.SetActive(true);
    }
}
