/*
 * A zombie health bar that each frame faces opposite the camera's forward, with the camera's down
 * as up. HealthBar scales the bar on x by current HP over starting HP.
 */
using UnityEngine;
using UnityEngine.UI;


public class ZombieHP : MonoBehaviour
{
    public ZombieManager zombieManager;
    private Camera my_camera;
    public GameObject _liveBar;
    public float _liveBarSize;
    public float _divisor;

    void Start()
    {
        my_camera = GameObject.Find("Main Camera").GetComponent<Camera>();
    }

    void OnEnable()
    {
        _divisor = zombieManager.hpZombieInicial;
    }

    void Update()
    {
        transform.LookAt(transform.position + my_camera.transform.rotation * Vector3.back, my_camera.transform.rotation * Vector3.down);
    }

    public void HealthBar()
    {
        // For example, starting HP 20 with 5 left gives an x scale of 0.25.
        _liveBarSize = zombieManager.hpZombie / _divisor;
        _liveBar.transform.localScale = new Vector3(_liveBarSize, 1, 1);
        _liveBarSize = Mathf.Clamp(_liveBarSize, 0f, 1f);
    }
}
