/*
 * A camera rig that waits briefly, then subscribes to HudManager's loadStart and gameStart events
 * to pick up the character model and player target. Each LateUpdate it places itself at that
 * target plus offset. SetTarget can replace the target at any time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SmoothFollow : MonoBehaviour
{
    //  Scripts
    CharModel charModel;
    HudManager hudManager;

    //  Controle da câmera com zoom do android
    [HideInInspector]
    public float MINSCALE = 2f;  // Minimo de zoom
    [HideInInspector]
    public float MAXSCALE = 5f;     // Maximo de zoom
    [HideInInspector]
    public float minPinchSpeed = 5f;  // Para não atrapalhar o controle
    [HideInInspector]
    public float varianceInDistances = 5f;   // Para não atrapalhar o controle

    private Vector2 prevDist = new Vector2(0, 0);
    private Vector2 curDist = new Vector2(0, 0);
    private float touchDelta = 0;
    private float speedTouch0 = 0;
    private float speedTouch1 = 0;

    // Variaveis de Camera
    [HideInInspector]
    public Transform target;
    [HideInInspector]
    public Camera selectedCamera;
    public int speed = 4;

    //  Zoom câmera;
    public Vector3 offset;

    public bool targetLoaded;

    IEnumerator IEStart()
    {
        // The HudManager lookup runs after a 0.01 second wait rather than directly in Start, so it
        // happens on a later frame.
        yield return new WaitForSeconds(0.01f);
        hudManager = FindObjectOfType<HudManager>();
        // Setup and FindPlayer run only when HudManager raises loadStart and gameStart.
        hudManager.loadStart += Setup;
        hudManager.gameStart += FindPlayer;
    }

    void Start()
    {
        StartCoroutine(IEStart());
        selectedCamera = GetComponent<Camera>();
        selectedCamera.depthTextureMode = DepthTextureMode.None;
    }
    
    void Setup() {
        // Pegando componentes
        selectedCamera = GetComponent<Camera>();
        charModel = hudManager.charModel;
        
    }

    public void FindPlayer()
    {
        // If playerTarget is still null at gameStart, targetLoaded stays false and the camera does
        // not follow until SetTarget is called.
        if (hudManager.playerTarget != null)
        {
            target = hudManager.playerTarget;
            targetLoaded = true;
        }
    }

    void Update()
    {
    }

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
        targetLoaded = true;
    }

    /// <summary>
    /// LateUpdate runs after every Update call in the frame, so the camera uses the target's
    /// position for this frame. The offset is a world-space vector, so the camera does not rotate
    /// with the target.
    /// </summary>
    void LateUpdate()
    {
        // Both checks are needed, because target can be destroyed after targetLoaded was set;
        // Unity's null comparison catches destroyed objects.
        if (targetLoaded && target != null)
        {
            transform.position = target.position + offset;
        }
    }


    void Zoom()
    {
        if (!charModel.running && !charModel.weapon.shooting)
        {
            curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
            prevDist = ((Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition)) - ((Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition));
            touchDelta = curDist.magnitude - prevDist.magnitude;
            speedTouch0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
            speedTouch1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;

            if (touchDelta + varianceInDistances <= 1 && speedTouch0 > minPinchSpeed && speedTouch1 > minPinchSpeed)
            {
                selectedCamera.fieldOfView = Mathf.Clamp(selectedCamera.fieldOfView + speed, 20, 60);
            }
            if (touchDelta + varianceInDistances > 1 && speedTouch0 > minPinchSpeed && speedTouch1 > minPinchSpeed)
            {
                selectedCamera.fieldOfView = Mathf.Clamp(selectedCamera.fieldOfView - speed, 20, 60);
            }
        }
    }
}
