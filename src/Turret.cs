/*
 * Runs a deployable turret's drop, opening and removal. A parachute turret falls under gravity
 * plus an extra downward force until it reaches openCapsuleHeight or touches an object tagged
 * Touch. OpenCapsule then freezes the body, plays the opening animation and raises
 * onTurretStarted, which TurretControl uses to begin firing. Death of its Health and the end of
 * its buff both lead to OnTurretDestroyed, which runs RPCDestroyTurret on every client to start
 * the spawner and remove the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;
using System;

public class Turret : MonoBehaviour
{
    public Health health;
    public Buff buff;
    public BuffControl buffControl;
    public int Team { get { return buffControl.Team; } }
    public PoolySpawner spawner;
    public PhotonView photonView;
    public Animator capsuleAnimator;
    public GameObject capsule;
    public Rigidbody m_rigidbody;

    public float downSpeed;

    public Action onTurretStarted;
    public CharModel ownerCharModel;
    public ZoneDetect physicsDetect;
    public bool isParachute = true;
    public float dropHeight;
    public float openCapsuleHeight;
    bool capsuleOpen;

    public GameObject effectGO, poolyExtensionPrefab;

    IEnumerator Start()
    {
        // Setup waits 0.1 s before caching components and subscribing, so a death or buff end
        // inside that window is not heard.
        yield return new WaitForSeconds(.1f);
        health = GetComponent<Health>();
        spawner = GetComponent<PoolySpawner>();
        health.onDeath += OnTurretDestroyed;
        photonView = gameObject.GetPhotonView();

        if (!isParachute)
        {
            m_rigidbody.isKinematic = true;
        }
        else
        {
            if(effectGO != null)
            {
                effectGO.SetActive(false);
            }
        }

        if(buff != null)
        {
            buff.onBuffEnded += OnTurretDestroyed;
        }

        if(poolyExtensionPrefab != null)
        {
            Instantiate(poolyExtensionPrefab);
        }
    }

    void Update()
    {
        if (m_rigidbody != null)
        {
            // Force is added every frame, but once OpenCapsule makes the body kinematic it no
            // longer moves it.
            m_rigidbody.AddForce(Vector3.down * downSpeed);
        }
    }

    public void OnTurretDestroyed()
    {
        if (PhotonNetwork.offlineMode)
        {
            RPCDestroyTurret();
        }
        else
        {
            photonView.RPC("RPCDestroyTurret", PhotonTargets.AllViaServer);
        }
    }

    [PunRPC]
    void RPCDestroyTurret()
    {
        spawner.StartSpawn();
        StartCoroutine(IEDestroyTurret());
    }

    IEnumerator IEDestroyTurret()
    {
        if (physicsDetect != null)
        {
            physicsDetect.GetComponent<Collider>().enabled = false;
        }

        yield return new WaitForSeconds(.1f);

        if (PhotonNetwork.offlineMode)
        {
            Destroy(gameObject);
        }
        else if (photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    private void FixedUpdate()
    {
        // capsuleOpen keeps this height check from reopening the capsule every physics step.
        if (!capsuleOpen)
        {
            if (transform.position.y <= openCapsuleHeight)
            {
                OpenCapsule();
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Touch")&&isParachute)
        {
            Debug.Log("COLLISION");
            m_rigidbody.isKinematic = true;
            OpenCapsule();
        }
    }

    void OpenCapsule()
    {
        if(effectGO!=null)
        {
            effectGO.SetActive(true);
        } 
      
        m_rigidbody.useGravity = false;
        m_rigidbody.isKinematic = true;
        m_rigidbody.velocity = Vector3.zero;
        // The turret is snapped to a fixed resting height of 0.720, wherever it stopped.
        transform.position = new Vector3(transform.position.x, 0.720f, transform.position.z);
        StartCoroutine(OpenCapsuleRoutine());
        capsuleOpen = true;
    }

    IEnumerator OpenCapsuleRoutine()
    {
        capsuleAnimator.Play("Open");
        
        if (onTurretStarted != null)
        {
            onTurretStarted();
        }

        yield return new WaitForSeconds(5);
        capsule.SetActive(false);
    }
}
