/*
 * Runs a shrinking gas zone for the match. On match start an RPC reaches every client. The master
 * client picks one of the preset positions, waits delayStart, then sends the index in a buffered
 * RPC that places and shows the zone. Update then shrinks the collider's horizontal scale each
 * frame while the zone is active, and pausing the match freezes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GasCloud : MonoBehaviour
{
    public float delayStart;
    public float gasSpeed;
    public float currentSpeed;
    public GameObject colliderObj;
    public GameObject gasImage;
    public Vector3[] position;
    private PhotonView photonView;
    private int randomizePosition;
    public bool activeGas;

    private void Start()
    {
        MatchFSM.OnMatchStarted += StartGas;
        MatchFSM.OnMatchPause += PauseGas;
        photonView = GetComponent<PhotonView>();
        colliderObj.SetActive(false);
        gasImage.SetActive(false);
        currentSpeed = colliderObj.transform.localScale.x;
    }

    private void OnDestroy()
    {
        MatchFSM.OnMatchStarted -= StartGas;
        MatchFSM.OnMatchPause -= PauseGas;
    }

    public void StartGas()
    {
        photonView.RPC("GasStart", PhotonTargets.All);
    }

    [PunRPC]
    private void GasStart()
    {
        StartCoroutine(IEDelayStart());
    }

    private IEnumerator IEDelayStart()
    {
        if (PhotonNetwork.isMasterClient)
        {
            randomizePosition = Random.Range(0, position.Length);
        }
        yield return new WaitForSecondsRealtime(delayStart);
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("GasRandomizePosition", PhotonTargets.AllBufferedViaServer, randomizePosition);
        }
    }

    private void Update()
    {
        if (activeGas)
        {
            // Shrinking stops once the scale falls below 7, and the last step can overshoot
            // slightly. With a scale of 20 and gasSpeed 2, it takes about 6.5 seconds.
            if (currentSpeed >= 7)
            {
                currentSpeed -= Time.deltaTime * gasSpeed;
            }
            colliderObj.transform.localScale = new Vector3(currentSpeed, 5, currentSpeed);
        }
    }

    [PunRPC]
    private void GasRandomizePosition(int valorRandom)
    {
        // The bounds check ignores an index that does not fit this client's position array.
        if (valorRandom < 0 || valorRandom >= position.Length)
        {
            return;
        }
        activeGas = true;
        transform.position = position[valorRandom];
        colliderObj.SetActive(true);
        gasImage.SetActive(true);
    }

    private void PauseGas(bool isPaused)
    {
        activeGas = !isPaused;
    }
}
