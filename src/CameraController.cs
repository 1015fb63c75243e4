/*
 * Keeps the camera at its Start distance behind the player, turns it with horizontal mouse
 * movement, and pulls it in front of any obstacle between them whose tag isn't NoCamCollision;
 * distPH holds the final player-to-camera distance.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    public GameObject player;
    [Range(-5f, 5f)]public float yShift;
    public float distPH
    {
        get;
        private set;
    }

    Manager gameManager;
    float offsetDistance;

    void Start () {
        gameManager = Manager.instance;
        offsetDistance = Vector3.Distance(player.transform.position, transform.position);
    }
	
	void LateUpdate () {

        rotY += Input.GetAxis("Mouse X") * gameManager.mouseSens;
        // Backing off along the camera's own forward axis from the player makes the yaw above
        // orbit it.
        transform.position = player.transform.position;
        transform.Translate(0, 0, -offsetDistance, Space.Self);
        transform.Translate(0, yShift, 0, Space.World);

        Vector3 camPos = transform.position;
        Vector3 playerPos = player.transform.position;
        Vector3 direction = camPos - playerPos;

        Ray ray = new Ray(playerPos, direction);
        float distP_C = Vector3.Distance(playerPos, camPos);
        distPH = distP_C;

        if (Physics.Raycast(ray, out RaycastHit hit, distP_C))
        {
			if (hit.collider.tag != "NoCamCollision")
				{
				distPH = Vector3.Distance(playerPos, hit.point);
				// Example: 5 units apart with a hit 3 units out moves the camera 2 forward.
				transform.Translate(0, 0, distP_C - distPH, Space.Self);
				}
        }
    }

    public float rotY
    {
        get { return transform.rotation.eulerAngles.y; }
        set
        {
            Vector3 currAngle = transform.rotation.eulerAngles;
            transform.rotation = Quaternion.Euler(currAngle.x, value, currAngle.z);
        }
    }
}
