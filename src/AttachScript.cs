/*
 * Follows parent on each flagged axis at the offset measured at Start; unflagged axes re-read
 * their offset every frame, so they stay put.
 */
using UnityEngine;

public class AttachScript : MonoBehaviour {

    public GameObject parent;
    public bool posX, posY, posZ;
    Vector3 offset;

	void Start () {
        offset = transform.position - parent.transform.position;
	}
	
	void LateUpdate () {
        if (!posX)
            offset.x = transform.position.x - parent.transform.position.x;
        if (!posY)
            offset.y = transform.position.y - parent.transform.position.y;
        if (!posZ)
            offset.z = transform.position.z - parent.transform.position.z;

        // Unflagged axes cancel out here.
        transform.position = parent.transform.position + offset;
    }
}
