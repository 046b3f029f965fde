/*
 * Slides a trap along its local X and/or Z axis each LateUpdate at a signed speed. Entering a
 * "TrapChange" trigger flips the sign and pauses movement for delayMove seconds. The looping sound
 * starts 0.2 s after HudManager raises countStart, and the AudioSource is disabled when
 * AudioManager reports SFX muted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;

public class TrapMove : MonoBehaviour
{
    public Transform objMove;
    public float moveSpeed;
    public float delayMove;
    private float currentMoveSpeed;

    public bool moveX;
    public bool moveZ;

    public bool stop;

    public AudioClip baybladeAudio;
    public AudioSource aSource;

    private PhotonView photonView;

    /// <summary>
    /// A HudManager must exist in the scene, or this subscription throws.
    /// </summary>
    private void Start()
    {
        FindObjectOfType<HudManager>().countStart += PlayAudio;
        AudioManager.onMuteSFX += RemoveAudio;
    }

    /// <summary>
    /// Awake runs before Start, so the speed, the PhotonView and the AudioSource are ready before
    /// any event handler can fire.
    /// </summary>
    private void Awake()
    {
        currentMoveSpeed = moveSpeed;
        photonView = gameObject.GetPhotonView();

        if (aSource == null)
            aSource = GetComponent<AudioSource>();
    }

    public void PlayAudio()
    {
        StartCoroutine(StartSound());
    }

    void RemoveAudio()
    {
        if (aSource != null)
        {
            aSource.enabled = false;
        }
    }

    IEnumerator StartSound()
    {
        yield return new WaitForSeconds(0.2f);
        if (baybladeAudio != null)
        {
            AudioManager.PlaySFXSource(aSource, baybladeAudio, 1f);
        }

        // The source is re-enabled after playing, so a later countStart turns sound back on after
        // a mute.
        aSource.enabled = true;
    }

    private void LateUpdate()
    {
        if (moveX && !stop)
            MoveX();

        if (moveZ && !stop)
            MoveZ();
    }

    void MoveX()
    {
        // Translate works in local space here, and the sign of currentMoveSpeed gives the
        // direction.
        transform.Translate(new Vector3(currentMoveSpeed * Time.deltaTime, 0, 0));
    }

    void MoveZ()
    {
        transform.Translate(new Vector3(0, 0, currentMoveSpeed * Time.deltaTime));
    }

    [PunRPC]
    void RPCChangeMovement()
    {
        // Reversal flips the sign. With moveSpeed 3, a current speed of 3 becomes -3, and -3
        // becomes 3.
        if (currentMoveSpeed < 0)
        {
            currentMoveSpeed = moveSpeed;
        }
        else
        {
            currentMoveSpeed = -moveSpeed;
        }

        StartCoroutine(StopMove());
    }

    /// <summary>
    /// If a second reversal happens while paused, the first coroutine clears stop when its own
    /// delay ends, which shortens the second pause.
    /// </summary>
    IEnumerator StopMove()
    {
        stop = true;
        yield return new WaitForSeconds(delayMove);
        stop = false;
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("TrapChange"))
        {
            // Online, only the master client broadcasts the reversal, through the server, so all
            // clients flip together; offline the trap flips locally.
            if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient)
                photonView.RPC("RPCChangeMovement", PhotonTargets.AllViaServer);
            else if (PhotonNetwork.offlineMode)
                RPCChangeMovement();
        }
    }
}
