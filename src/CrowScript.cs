using UnityEngine;

/// <summary>
/// Sits on the child named Crow of the Crow prefab. A landed crow eats its sapling unless it is hit
/// first.
/// </summary>
public class CrowScript : MonoBehaviour {

    public float eatTime = 10f;

    GameObject sapling;

    public void LinkSapling(GameObject sapling) {
        this.sapling = sapling;
    }

    public void Land() {
        Invoke("Eat", eatTime);
    }

    void Eat() {
        Destroy(sapling);
        Manager.instance.SubSaved(1);
        Manager.instance.SaplingDestroyed();
        // The crow leaves with its prefab root.
        Destroy(transform.parent.gameObject);
    }

    public void Hit() {
        Manager.instance.AddKills(1);
        CancelInvoke("Eat");
        Destroy(transform.parent.gameObject);
    }
}
