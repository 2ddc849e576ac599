/*
 * Orbits a camera rig around a target. Each late update the rig eases toward the target plus an
 * offset, and a left-button mouse drag sets yaw and clamped pitch. E and Q slide the grandchild
 * camera along its local z axis and hand each step to CameraWallClamp.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Camera local z, readable by other classes; the zoom keys keep it between -maxZoomDistance
    /// and -minZoomDistance.
    /// </summary>
    public static float currZoomDistance { get; private set; }

    [SerializeField]
    private Transform target;
    
    private float rotX = 0;
    private float rotY = 0;

    [SerializeField]
    private Vector3 targetOffset = new Vector3(0, 1, 0);
    [SerializeField]
    private float minPitch = 10;
    [SerializeField]
    private float maxPitch = 45;
    [SerializeField]
    private float minZoomDistance = 2;
    [SerializeField]
    private float maxZoomDistance = 8;
    private float zoomSpeed = 4;

    private void Start()
    {
        Vector3 ang = this.transform.localEulerAngles;
        this.rotX = ang.x;
        this.rotY = ang.y;

        // Start enables the wall clamp only after reading the initial zoom distance from this
        // camera.
        Transform camXform = this.transform.GetChild(0).GetChild(0);

        currZoomDistance = camXform.localPosition.z;

        camXform.GetComponent<CameraWallClamp>().enabled = true;
    }

    private void LateUpdate()
    {
        transform.position = Vector3.Lerp(transform.position, target.position + targetOffset, Time.smoothDeltaTime * 20);

        if (Input.GetMouseButton(0))
        {
            rotY += Input.GetAxisRaw("Mouse X") * UIController.sensitivity;
            rotX -= Input.GetAxisRaw("Mouse Y") * UIController.sensitivity;

            rotX = Mathf.Clamp(rotX, minPitch, maxPitch);

            this.transform.rotation = Quaternion.Euler(0, rotY, 0) * Quaternion.Euler(rotX, 0, 0);
        }

        if (Input.GetKey(KeyCode.E))
        {
            Transform camXform = this.transform.GetChild(0).GetChild(0);
            Vector3 pos = camXform.localPosition;

            currZoomDistance += zoomSpeed * Time.deltaTime;
            // With the defaults this stays between -8 and -2, so E, which adds, moves the camera
            // nearer the rig.
            currZoomDistance = Mathf.Clamp(currZoomDistance, -maxZoomDistance, -minZoomDistance);

            pos.z = currZoomDistance;

            camXform.localPosition = pos;
            CameraWallClamp.instance.ClampCamera();

            // Reading back after ClampCamera keeps the stored distance equal to where the wall
            // clamp actually placed the camera.
            currZoomDistance = camXform.localPosition.z;
        }
        if (Input.GetKey(KeyCode.Q))
        {
            Transform camXform = this.transform.GetChild(0).GetChild(0);
            Vector3 pos = camXform.localPosition;

            currZoomDistance -= zoomSpeed * Time.deltaTime;
            currZoomDistance = Mathf.Clamp(currZoomDistance, -maxZoomDistance, -minZoomDistance);

            pos.z = currZoomDistance;

            camXform.localPosition = pos;
            CameraWallClamp.instance.ClampCamera();

            currZoomDistance = camXform.localPosition.z;
        }
    }
}
