using UnityEngine;

/// <summary>
/// A can that shows a setting: its first child is shown only when the setting is on.
/// </summary>
public class UI_Can : MonoBehaviour {

    public void SetState(bool state) {
        transform.GetChild(0).gameObject.SetActive(state);
    }
}
