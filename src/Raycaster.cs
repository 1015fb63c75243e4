/*
 * On right-click, casts a ray from the camera through the mouse position. A hit Rigidbody gets a
 * small push against the surface normal and is sent a HitByRay message, and in debug mode the shot
 * is drawn with the LineRenderer.
 */
using UnityEngine;

public class Raycaster : MonoBehaviour {

    private Camera camera;

    LineRenderer shotLine;

    // Use this for initialization
    void Start () {
        camera = GetComponent<Camera> ();

        shotLine = GetComponent<LineRenderer> ();
    }
    // Update is called once per frame
    void LateUpdate() {

       if(Input.GetKeyDown(KeyCode.Mouse1)) {
        ShootRay ();
       }
    }


    private void ShootRay() {
        RaycastHit hit;
        Ray ray = camera.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit)) {
            if (Manager.debug) {
                shotLine.SetPosition (0, transform.position);
                shotLine.SetPosition (1, hit.point);
            }

            if (hit.rigidbody != null) {
                // A force of magnitude 1 along the reversed normal, in the default Force mode.
                hit.rigidbody.AddForce(-hit.normal);
                // Objects without a HitByRay method ignore the message without an error.
                hit.transform.SendMessage("HitByRay", null, SendMessageOptions.DontRequireReceiver);
            } else {
                return;
            }
        } else {
            return;
        }
    }
}
