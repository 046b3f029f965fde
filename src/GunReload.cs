/*
 * Each frame, rotates this object to match the rotation of the object named Main Camera, so it
 * keeps facing the view.
 */
using UnityEngine;
using UnityEngine.UI;


public class GunReload : MonoBehaviour
{
    private Camera my_camera;

    void Start()
    {
        my_camera = GameObject.Find("Main Camera").GetComponent<Camera>();
    }

    void Update()
    {
        transform.LookAt(transform.position + my_camera.transform.rotation * Vector3.forward, my_camera.transform.rotation * Vector3.up);
    }
}
