/*
 * Handles a collectible coin through two mutually exclusive paths. In the networked path, the
 * owner's player collider sends one PunPickupCoin RPC through the server. Each client credits the
 * coin only if its own player did the pickup, and the master removes the networked object. In the
 * offline or purple path, the coin is credited to CoinManager, events fire and the object is
 * destroyed locally unless onCollect handles it. A coin with DestroyCoin set removes itself after
 * delayDestroy seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(PhotonView))]
public class PickupCoin : Photon.MonoBehaviour
{
    public bool PickupOnTrigger = false;
    public bool PickupIsMine = false;
    public bool PickupCoinOffline = false;
    public bool CoinPurple = false;
    public bool DestroyCoin = false;
    public int value = 0;
    public float delayDestroy;

    public bool SentPickup = false;
    public AudioClip audioCoin;

    public int ViewID
    {
        get { return photonView.viewID; }
    }

    public Action<GameObject> onCollect = null;
    public Action onEvent = null;

    CoinManager coinManager;
    Transform pickerTransform;

    void Start()
    {
        if (PhotonNetwork.offlineMode)
        {
            PickupCoinOffline = true;
        }

        if (FindObjectOfType<CoinManager>() != null)
        {
            coinManager = FindObjectOfType<CoinManager>();
        }

        if (DestroyCoin == true)
        {
            StartCoroutine(IEDestroy());
        }
    }

    IEnumerator IEDestroy() {
        yield return new WaitForSeconds(delayDestroy);
        // The master removes the networked object for everyone, and each client also destroys its
        // local copy and shows the effect.
        if(PhotonNetwork.isMasterClient) {
            PhotonNetwork.Destroy (photonView);
        }
        Destroy(gameObject);
        Ez.Pooly.Pooly.Spawn("FX_GenericExplosionSmall",transform.position,Quaternion.identity);
    }
    

    public void OnTriggerEnter(Collider other)
    {
        PhotonView otherPV = other.GetComponent<PhotonView>();

        // This branch requires the local player's collider and a networked non-purple coin, which
        // keeps it apart from the branch below.
        if (PickupOnTrigger && !CoinPurple && otherPV != null && otherPV.isMine && other.gameObject.CompareTag("Player") && !PickupCoinOffline)
        {
            Ez.Pooly.Pooly.Spawn("TakeCoin",transform.position,Quaternion.identity);
            pickerTransform = other.gameObject.transform;
            this.Pickup();

            if (audioCoin != null)
            {
                AudioManager.PlaySFX(audioCoin);
            }
        }

        // && binds tighter than ||, so this means a Player collider with either an offline coin or
        // a purple coin.
        if (other.gameObject.CompareTag("Player") && PickupCoinOffline == true || other.gameObject.CompareTag("Player") && CoinPurple == true)
        {
            Ez.Pooly.Pooly.Spawn("TakeCoin",transform.position,Quaternion.identity);

            // Offline every player touch counts; online a purple coin is credited only to the
            // client that owns the colliding view.
            if (PickupCoinOffline || otherPV != null && otherPV.isMine)
            {
                coinManager.currentCoin += value;
                coinManager.UpdateTextCoin();
            }
            if (audioCoin != null)
            {
                AudioManager.PlaySFX(audioCoin);
            }

            if (onEvent != null)
            {
                onEvent();
            }
            if (onCollect != null)
            {
                onCollect(this.gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }


    public void Pickup()
    {
        // SentPickup blocks repeated triggers until this client's own RPC comes back through the
        // server.
        if (SentPickup)
        {
            return; // we don't want to pickup twice
        }

        this.SentPickup = true;
        PhotonView PV = Extensions.GetPhotonView(gameObject);
        PV.RPC("PunPickupCoin", PhotonTargets.AllViaServer);
    }

    public void Drop()
    {
        if (this.PickupIsMine)
        {
            PhotonView PV = Extensions.GetPhotonView(gameObject);
            PV.RPC("PunRespawn", PhotonTargets.AllViaServer);
        }
    }

    [PunRPC]
    public void PunPickupCoin(PhotonMessageInfo msgInfo)
    {
        // The echo of this client's own request clears the flag.
        if (msgInfo.sender.IsLocal)
        {
            SentPickup = false;
        }

        if (!gameObject.GetActive())
        {
            return;
        }

        PickupIsMine = msgInfo.sender.IsLocal;
        // pickerTransform is only set on the client whose player touched the coin, so only that
        // client adds the value to its player's Coins.
        if (pickerTransform == MatchFSM.players[PhotonNetwork.player].gameObject.transform)
        {
            MatchFSM.players[PhotonNetwork.player].Coins += value;
        }
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.Destroy(photonView);
        }
    }
}
