/*
 * Each LateUpdate turns the object to match the orientation of the camera found by name, so it
 * faces the view.
 */
using UnityEngine;

public class LookToCamera : MonoBehaviour
{
    private Camera my_camera;

    private void LateUpdate()
    {
        my_camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        // This uses the camera's forward and up rather than its position, so the object copies the
        // camera's rotation instead of pointing at it.
        transform.LookAt(transform.position + my_camera.transform.rotation * Vector3.forward,
                         my_camera.transform.rotation * Vector3.up);
    }
}
