/*
 * Runs a supply-drone cycle. The drone carries a box to a drop point taken from SpawnHandler. The
 * master client, or an offline game, moves it with iTween and then tells all clients by RPC to
 * release the box. Each client detaches the box. The master drops it with a bounce, spawns the
 * drop-zone effect through RPC, and sends the drone back. When that return tween completes,
 * PackageRoutine waits until the box has been collected, then waits timeToNextPackage before
 * starting again. A local player who touches the box gains one special charge and makes every
 * client play the collect effect and hide the box.
 */
using System.Collections;
using System.Collections.Generic;
using Ez.Pooly;
using UnityEngine;

public class CarePackageDrone : MonoBehaviour
{
    public GameObject box;
    public GameObject drone;
    public ZoneDetect zoneDetect;
    public Transform placeToGo;
    private SpawnHandler spawnHandler;
    public float timeToGo;
    public float floatingHeight;
    public float timeToNextPackage;
    private Vector3 boxStartPosition;

    public Animator animator;
    public Animator boxAnimator;

    private PhotonView photonView;

    public bool autoStart;
    private Transform dropZone;
    private float valorX;
    private float valorZ;

    public BoxCollider boxCollider;
    public GameObject lightDrone;
    private AudioClip soundCollect;
    public AudioSource aSource;

    void Awake()
    {
        spawnHandler = FindObjectOfType<SpawnHandler>();
        zoneDetect.onCollisionEnter += OnTouched;
        boxStartPosition = box.transform.localPosition;
        photonView = gameObject.GetPhotonView();
        // A copy of the clip loaded from Resources. RPCDisableBox tests it for null before playing
        // it.
        soundCollect = Instantiate(Resources.Load("Sounds/sound_coletaCaixaEspecial", typeof(AudioClip))) as AudioClip;
    }

    IEnumerator Start()
    {
        // After a 0.1 s delay, the drone either starts at once or waits for the static match-start
        // event. OnDestroy unsubscribes from that event.
        yield return new WaitForSeconds(.1f);
        if (autoStart)
        {
            StartDrone();
        }
        else
        {
            MatchFSM.OnMatchStarted += StartDrone;
        }
    }

    void OnDestroy()
    {
        MatchFSM.OnMatchStarted -= StartDrone;
    }

    void StartDrone()
    {
        animator.SetBool("Release", false);
        drone.SetActive(true);
        StartCoroutine(MoveToPlace());
        box.gameObject.SetActive(true);
        // Removes any iTween left on the box from the last drop before it is reparented to the
        // drone and reset to the local position stored in Awake.
        Destroy(box.gameObject.GetComponent<iTween>());
        box.gameObject.transform.SetParent(drone.transform);
        box.gameObject.transform.localPosition = boxStartPosition;
        boxAnimator.Play("DroneBox");
        lightDrone.SetActive(true);
    }

    IEnumerator PackageRoutine()
    {
        // Polls once a second. The box becomes inactive only at the end of IEDisableBOX.
        while (box.activeInHierarchy)
        {
            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForSeconds(timeToNextPackage);
        StartDrone();
    }

    IEnumerator MoveToPlace()
    {
        placeToGo = spawnHandler.GetDroneDropPoint();
        // Keeps the drop point's x and z but flies at floatingHeight, so a point at (5, 0, 8) with
        // floatingHeight 6 becomes (5, 6, 8).
        Vector3 dropPoint = new Vector3(placeToGo.position.x, floatingHeight, placeToGo.position.z);
        Hashtable iTweenParams = iTween.Hash(
            "position", dropPoint,
            "easetype", iTween.EaseType.easeOutSine,
            "time", timeToGo
        );

        // Other clients start no movement here; they only learn of the release through
        // RPCReleasePack.
        if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient)
        {
            iTween.MoveTo(drone, iTweenParams);
            // Waits the same timeToGo as the tween, so the release happens as the drone arrives.
            yield return new WaitForSeconds(timeToGo);
            ReleasePack(dropPoint);
        }
    }

    [PunRPC]
    void RPCCreateFX(float x, float z)
    {
        // The coordinates are stored so RPCDisableBox can spawn the collect effect at the same
        // spot. dropZone is kept so IEDisableBOX can despawn it.
        valorX = x;
        valorZ = z;
        dropZone = Pooly.Spawn("FX_droneBox_place", new Vector3(x, 1f, z), Quaternion.identity);
    }

    void ReturnDrone()
    {
        if (PhotonNetwork.isMasterClient || PhotonNetwork.offlineMode)
        {
            Vector3 spawnPoint = spawnHandler.GetDroneSpawn().position;
            Hashtable iTweenParams = iTween.Hash(
                "position", new Vector3(spawnPoint.x, floatingHeight, spawnPoint.z),
                "oncomplete", "DisablePack",
                "time", timeToGo,
                "easetype", iTween.EaseType.easeInExpo
            );
            iTween.MoveTo(drone, iTweenParams);
        }
    }

    public void OnTouched(Collider collider)
    {
        // Only while the box is shown. The isMine test means only the client that owns the
        // touching player grants the charge and sends the RPC.
        if (collider.CompareTag("Player") && box.gameObject.activeInHierarchy)
        {
            CharModel charModel = collider.GetComponent<CharModel>();
            if (charModel.photonView.isMine)
            {
                // Adds one charge, for example from 2 to 3.
                charModel.specialCharge = charModel.specialCharge + 1;
                // AllViaServer delivers the RPC to every client, the sender included, so all
                // clients disable the box collider and play the collect effect.
                photonView.RPC("RPCDisableBox", PhotonTargets.AllViaServer);
            }
        }
    }

    [PunRPC]
    void RPCDisableBox()
    {
        if (soundCollect != null)
        {
            AudioManager.PlaySFXSource(aSource, soundCollect);
        }

        boxAnimator.Play("DroneBoxCollet");
        boxCollider.enabled = false;
        Pooly.Spawn("FX_droneBox_collect", new Vector3(valorX, 1f, valorZ), Quaternion.identity);
        StartCoroutine(IEDisableBOX());
    }

    IEnumerator IEDisableBOX()
    {
        dropZone.GetComponent<DisableParticles>().Disable();
        // This wait uses real time, so it ignores timeScale. After 2 s the drop zone is despawned
        // and the box is hidden, which lets PackageRoutine continue.
        yield return new WaitForSecondsRealtime(2f);
        Pooly.Despawn(dropZone);
        box.transform.localPosition = Vector3.zero;
        box.gameObject.SetActive(false);
    }

    public void ReleasePack(Vector3 positionToDrop)
    {
        lightDrone.SetActive(false);
        photonView.RPC("RPCReleasePack", PhotonTargets.AllViaServer, positionToDrop.x, positionToDrop.y,
            positionToDrop.z);
    }

    [PunRPC]
    void RPCReleasePack(float x, float y, float z)
    {
        boxCollider.enabled = true;
        animator.SetBool("Release", true);
        box.transform.position = new Vector3(x, y, z);
        // Moving the box under the drone's parent leaves it at the drop point when the drone flies
        // off.
        box.transform.parent = drone.transform.parent;
        if (PhotonNetwork.isMasterClient || PhotonNetwork.offlineMode)
        {
            // Only the master sends this, so each client spawns the drop-zone effect once.
            // placeToGo here is the point the master chose in MoveToPlace.
            photonView.RPC("RPCCreateFX", PhotonTargets.All, placeToGo.position.x, placeToGo.position.z);

            Hashtable iTweenParams = iTween.Hash(
                "position", new Vector3(box.transform.position.x, 0.7f, box.transform.position.z),
                "easetype", iTween.EaseType.easeOutBounce,
                "time", 0.5f
            );
            iTween.MoveTo(box, iTweenParams);
        }

        // Every client calls this, but only the master or an offline game moves the drone.
        ReturnDrone();
    }

    private void DisablePack()
    {
        // Sent through the server to all clients, so each one starts its own PackageRoutine.
        photonView.RPC("RPCDisablePack", PhotonTargets.AllViaServer);
    }

    [PunRPC]
    private void RPCDisablePack()
    {
        StartCoroutine(PackageRoutine());
    }
}
