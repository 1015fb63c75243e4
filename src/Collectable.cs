/*
 * Spins the object at rotSpeed degrees per second about each flagged axis and, if oscillate is
 * set, bobs its height along a looping curve.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {

    public bool rotateX;
    public bool rotateY;
    public bool rotateZ;
    public bool oscillate;
    public int rotSpeed = 60;
    public AnimationCurve oscillation;

    float yStart;

	void Start () {
        yStart = transform.position.y;
    }
	
	void Update () {
        if (rotateX)
            transform.Rotate(new Vector3(rotSpeed, 0, 0) * Time.deltaTime);
        if (rotateY)
            transform.Rotate(new Vector3(0, rotSpeed, 0) * Time.deltaTime);
        if (rotateZ)
            transform.Rotate(new Vector3(0, 0, rotSpeed) * Time.deltaTime);
        // The curve loops over its last key's time: keys ending at 2 and Time.time 5.3 give 1.3.
        if (oscillate)
            transform.position = new Vector3(transform.position.x, yStart + oscillation.Evaluate(Time.time % oscillation[oscillation.length - 1].time), transform.position.z);
    }
}
