/*
 * Marks one planting spot. While the player is inside its trigger, pressing space with at least
 * one grain plants here. Planting spends a grain, counts a save, registers a new sapling with
 * Manager as a crow target, then removes the spot.
 */
using UnityEngine;

public class PlantScript : MonoBehaviour {

    public GameObject sapling;

    private Manager gameManager;
    /// <summary>
    /// Guards against planting twice before Destroy takes effect.
    /// </summary>
    private bool planted = false;
    private bool onTrigger;


    // Use this for initialization
    void Start () {
        gameManager = Manager.instance;
    }
    
    // Update is called once per frame
    void Update () {
                if (Input.GetKeyDown("space") && !planted && onTrigger && gameManager.grains > 0) {
            Plant();
        }
    }

    void OnTriggerEnter (Collider other) {
        // Only colliders on the Player layer count as standing on the spot.
        if (other.gameObject.layer == LayerMask.NameToLayer("Player")) {
            onTrigger = true;
        }
    }
    void OnTriggerStay (Collider other) {
    }

    void OnTriggerExit (Collider other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player")) {
            onTrigger = false;
            return;
        }
    }

    void CheckPlant(Collider other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player") && Input.GetKeyDown("space") && !planted && gameManager.grains > 0) {
            Plant();
        }
    }

    void Plant() {
        planted = true;
        gameManager.SubGrains (1);
        gameManager.AddSaved (1);
        // The spot's own position is recorded, and the sapling is spawned there with its prefab
        // rotation.
        gameManager.plantPositions.Add(transform.position);
        gameManager.defendedSaplings.Add(Instantiate(sapling, transform.position, sapling.transform.rotation));
        // The spot is removed so it cannot be planted again.
        Destroy(gameObject);
    }
}
