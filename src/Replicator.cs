using UnityEngine;

/// <summary>
/// Makes copies of its prefab at its own place, one each interval, while spawning.
/// </summary>
public class Replicator : MonoBehaviour {

    public GameObject prefab;
    public float interval = 1f;

    public void StartSpawning() {
        InvokeRepeating("Spawn", 0, interval);
    }

    public void StopSpawning() {
        CancelInvoke("Spawn");
    }

    void Spawn() {
        Instantiate(prefab, transform.position, transform.rotation);
    }
}
