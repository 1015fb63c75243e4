/*
 * Moves the player by pushing its Rigidbody in the direction of the input axes relative to the
 * following camera, and adds force only while current speed is below maxSpeed.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

    public float acceleration;

    [Range(0, 50)] public float maxSpeed;
    [SerializeField] private float speed;

    public GameObject followingCamera;

    private Rigidbody rb;

    // Use this for initialization
    void Start () {
        rb = GetComponent<Rigidbody>();
    }

    private void FixedUpdate() {
        float forwardMove = Input.GetAxis("Vertical");
        float horiMove = Input.GetAxis("Horizontal");

        Vector3 forwardVector = followingCamera.transform.TransformDirection(new Vector3(0,0, 1));
        forwardVector *= forwardMove;

        Vector3 horiVector = followingCamera.transform.TransformDirection(new Vector3(1, 0, 0));
        horiVector *= horiMove;

        Vector3 moveDir = forwardVector + horiVector;
        // Normalising comes before y is cleared, so a pitched camera leaves a horizontal push
        // shorter than one unit.
        moveDir = moveDir.normalized;
        moveDir.y = 0;

        speed = rb.velocity.magnitude;
        // Speed is the full velocity magnitude, falling speed included, so fast falling also holds
        // back new push.
        if (speed < maxSpeed) {
            rb.AddForce(moveDir * acceleration);
        }


    }
}
