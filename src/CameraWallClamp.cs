/*
 * Keeps the camera from clipping into walls: each frame a ray runs from the parent back along the
 * camera's view axis, pulling the camera in to any hit or out to full zoom.
 */
using UnityEngine;

public class CameraWallClamp : MonoBehaviour {
    public static CameraWallClamp instance;
    // Use this for initialization
    void Start()
    {
        instance = this;

    }
	
	// Update is called once per frame
	void Update () {
        ClampCamera();
	}

    public void ClampCamera()
    {
        RaycastHit hit;
        // currZoomDistance is used as a negative local z, so its negation is the ray length; mask
        // 1 tests only layer 0. Example: zoom -5, wall 3 back gives z -3.
        if (Physics.Raycast(transform.parent.position, -transform.forward, out hit, -CameraController.currZoomDistance, 1))
        {
            transform.localPosition = new Vector3(0, 0, -hit.distance);
        }
        else
        {
            transform.localPosition = new Vector3(0, 0, CameraController.currZoomDistance);
        }
    }
}
