/*
 * Aims and fires grain shots. Each unpaused frame Mouse Y moves the crosshair in the upper half of
 * the screen, and a matching world target point sits at the camera's distPH depth. Space or
 * right-click with grains left fires a bullet toward whatever a ray through that target hits, then
 * spends one grain.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShootScript : MonoBehaviour {

    private Manager gameManager;

    public GameObject crosshair;
    public GameObject bulletPrefab;

    private GameObject followingCamera;

    RectTransform crosshairTrans;
    GameObject crosshairTarget;

    GameObject projectileOrigin;
    GameObject player;


    private float yPos;

    LineRenderer shotLine;
    

    // Use this for initialization
    void Start  () {
        // Manager.instance must already exist; the child objects are found by fixed names.
        gameManager = Manager.instance;

        followingCamera = transform.Find("Camera").gameObject;
        crosshairTarget = transform.Find("Crosshair").gameObject;

        player = transform.Find("PlayerSphere").gameObject;

        crosshairTrans = crosshair.GetComponent<RectTransform> ();

        projectileOrigin = transform.Find("ProjectileOrigin").gameObject;

        shotLine = GetComponent<LineRenderer> ();
    }
    
    // Update is called once per frame
    void LateUpdate () {

        if (!PauseMenu.gameIsPaused) {
            AdjustCrosshair ();

            // The grain check comes before firing, so at zero grains nothing fires and the count
            // never goes below zero here.
            if ((Input.GetKeyDown(KeyCode.Space) && gameManager.grains > 0) || (Input.GetKeyDown(KeyCode.Mouse1) && gameManager.grains > 0)) {
                Shoot ();
                gameManager.SubGrains(1);
            }
        }
    }

    void AdjustCrosshair() {
        // Larger screens need more mouse travel, e.g. height 1080 and mouseSens 1 give 1080 / 4 =
        // 270, so a delta of 27 moves yPos by 0.1.
        yPos += Input.GetAxis("Mouse Y") / (Screen.height / (4 * gameManager.mouseSens));
        // Keeps the aim from the viewport centre (0.5) to its top edge (1); the starting 0 is
        // raised to 0.5 on the first frame.
        yPos = Mathf.Clamp(yPos, .5f, 1f);

        // Offset from the crosshair's parent centre, e.g. yPos 1 at height 1080 gives 540.
        Vector2 newCrosshairPos = new Vector2(0, (yPos-.5f) * Screen.height);

        crosshairTrans.localPosition = newCrosshairPos;

        float localDistPH = followingCamera.GetComponent<CameraController>().distPH;

        crosshairTarget.transform.position = followingCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(.5f, yPos, localDistPH));
    }

    void Shoot () {
       

        Vector3 rayOrigin = followingCamera.transform.position; 
        Vector3 target = crosshairTarget.transform.position;
        Vector3 acOrigin = projectileOrigin.transform.position;

        Vector3 cameraRay = target - rayOrigin;

        // The ray starts at the target point and follows the camera-to-target direction, so
        // anything between camera and target is not tested.
        Ray ray = new Ray(target, cameraRay);


        RaycastHit hit;


        // Range 500: a miss aims at the point 500 units along the ray instead.
        if (Physics.Raycast(ray, out hit, 500)) {
            InstantiateBullet(hit.point);
            
            if (Manager.debug) {
                shotLine.SetPosition(0, acOrigin);
                shotLine.SetPosition(1, hit.point);
            }
        } else {
            Vector3 hitPos = ray.origin + ray.direction*500;
            if (Manager.debug) {
                shotLine.SetPosition(0, acOrigin);
                shotLine.SetPosition(1, hitPos);
            }
            InstantiateBullet(hitPos);
        }
    }

    void InstantiateBullet (Vector3 target) {
        GameObject clone = Instantiate(bulletPrefab, projectileOrigin.transform.position, projectileOrigin.transform.rotation);
        // The bullet ignores the player's collider so it does not collide with the shooter on
        // spawn.
        Physics.IgnoreCollision(clone.GetComponent<Collider>(), player.GetComponent<Collider>());

        // The bullet flies at 500 units per second straight toward the chosen point.
        Vector3 velocityVector = (target - projectileOrigin.transform.position).normalized * 500;

        clone.GetComponent<Rigidbody>().velocity = velocityVector;

        // Each bullet is destroyed one second after firing.
        Destroy(clone, 1f);
    }
}
