/*
 * Strikes objects named Crow on contact, then cuts this body's speed to a tenth and enables
 * gravity.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.name == "Crow")
            col.gameObject.GetComponent<CrowScript>().Hit();

        Rigidbody rb = GetComponent<Rigidbody>();
        rb.velocity = rb.velocity * 0.1f;
        rb.useGravity = true;
    }
}
