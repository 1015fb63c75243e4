/*
 * Tracks ground contact for the player body and reacts to named triggers: Can pickups are removed
 * and counted, FallTrigger returns the body to its start, and GoalTrigger only logs.
 */
using UnityEngine;

public class CollisionScript : MonoBehaviour {

    [HideInInspector]public bool onGround;

    Manager gameManager;
    Vector3 spawn;
    Rigidbody rb;

    void Start () {
        gameManager = Manager.instance;
        // Start position is the respawn point for DroppedDown.
        spawn = transform.position;
        rb = GetComponent<Rigidbody>();
    }

    void OnCollisionEnter(Collision col)
    {
        onGround = true;

        if (col.gameObject.name == "Crow")
        {
            col.gameObject.GetComponent<CrowScript>().Hit();
        }

    }

    void OnCollisionStay(Collision col)
    {
        onGround = true;
    }

    void OnCollisionExit(Collision col)
    {
        // Any one contact ending clears onGround until the next collision callback sets it again.
        onGround = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.name == "Can")
        {
            // The trigger collider is a child; destroying its parent removes the whole pickup.
            Destroy(other.transform.parent.gameObject);
            gameManager.AddCollected(1);
        }
        if(other.gameObject.name == "FallTrigger")
        {
            DroppedDown();
        }
        if(other.gameObject.name == "GoalTrigger")
        {
            Goal();
        }
    }

    void DroppedDown()
    {
        Debug.Log("Leider verloren");
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        transform.position = spawn + new Vector3(0, 1, 0);
    }

    void Goal()
    {
        Debug.Log("Ziel erreicht");
    }
}
