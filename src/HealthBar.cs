/*
 * Polls the parent Health every showHPBarTime seconds and scales the bar's x axis by hp over
 * maxHP. It also turns the bar to match the main camera's rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealthBar : MonoBehaviour
{

    public GameObject liveBarObj;
    public GameObject liveBar;
    public float showHPBarTime;
    Camera my_camera;
    Health health;

    // Use this for initialization
    void Start()
    {
        my_camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        health = GetComponentInParent<Health>();
        StartCoroutine(CallHealthBar());
    }

    IEnumerator CallHealthBar()
    {
        while (true)
        {
            HealthBarcontrol(health.hp, health.maxHP);
            HPLookToCamera();
            yield return new WaitForSeconds(showHPBarTime);
        }
    }

    public void HealthBarcontrol(int hp, int startHp)
    {

        // hp is already clamped by Health, so with a positive maxHP the fraction lies in 0..1; 30
        // of 120 gives a width of 0.25.
        float hpFraction = ((float)hp / startHp);
        liveBar.transform.localScale = new Vector3(hpFraction, 1, 1);
        hpFraction = Mathf.Clamp(hpFraction, 0, 1);

    }
    public void HPLookToCamera()
    {
        // Facing a point along the camera's backward axis keeps the bar parallel to the view plane
        // wherever it sits on screen.
        liveBarObj.transform.LookAt((liveBarObj.transform.position) + my_camera.transform.rotation * Vector3.back, my_camera.transform.rotation * Vector3.down);
    }
}
