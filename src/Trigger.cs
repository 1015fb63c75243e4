using UnityEngine;

/// <summary>
/// The credits scanner: while active, whatever enters its collider is scanned.
/// </summary>
public class Trigger : MonoBehaviour {

    public Credits credits;
    public bool active;

    void OnTriggerEnter(Collider other) {
        if (active) {
            credits.Scan();
        }
    }
}
