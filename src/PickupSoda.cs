/*
 * A soda that any CharModel can collect. Offline it simply disappears. Online, the client that
 * owns the touching character claims it by RPC through the server. sodaPlayerID is reset to the 99
 * sentinel on each enable and records the first claim each client sees, so only that player gains
 * a coin. Other clients destroy their local copy, and the master removes the networked object.
 */
using UnityEngine;

public class PickupSoda : MonoBehaviour
{
    public AudioClip soundEffect;

    private int sodaPlayerID = 99;

    private void OnEnable()
    {
        sodaPlayerID = 99;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<CharModel>() != null)
        {
            var charModel = other.gameObject.GetComponent<CharModel>();

            // The effect spawns on every client that sees the trigger, before any ownership check.
            Ez.Pooly.Pooly.Spawn("TakeTape", transform.position, Quaternion.identity);

            if (PhotonNetwork.offlineMode)
            {
                Destroy(gameObject);
                return;
            }

            if (charModel.photonView.isMine)
            {
                if (!charModel.isBot)
                {
                    gameObject.GetPhotonView().RPC("RPCPickupSoda", PhotonTargets.AllViaServer, PhotonNetwork.player.ID);
                }
                else
                {
                    // A bot is credited directly, and RPCLockItem marks the soda as taken on the
                    // other clients so that a later human claim is refused.
                    gameObject.GetPhotonView().RPC("RPCLockItem", PhotonTargets.AllViaServer, PhotonNetwork.player.ID);
                    charModel.Coins++;
                    PhotonNetwork.Destroy(gameObject);
                }
            }
        }
    }

    [PunRPC]
    void RPCPickupSoda(int playerID)
    {
        // The first claim to arrive through the server wins; any later pickup only removes the
        // local copy, except on the master.
        if (sodaPlayerID == 99)
        {
            sodaPlayerID = playerID;
        }
        else
        {
            if (!PhotonNetwork.isMasterClient)
                Destroy(gameObject);
            return;
        }

        // The master keeps its copy until the winner's DestroyCan removes it for the room.
        if (playerID != PhotonNetwork.player.ID)
        {
            if (!PhotonNetwork.isMasterClient)
                Destroy(gameObject);
            return;
        }
        MatchFSM.localPlayer.Coins++;
        AudioManager.PlaySFX(soundEffect, 1.0f);

        gameObject.GetPhotonView().RPC("DestroyCan", PhotonTargets.MasterClient);
        Destroy(gameObject);
    }

    [PunRPC]
    private void DestroyCan()
    {
        // Only the master runs this, because the RPC targets PhotonTargets.MasterClient.
        PhotonNetwork.Destroy(gameObject);
    }

    [PunRPC]
    void RPCLockItem(int playerID)
    {
        if (sodaPlayerID == 99)
        {
            sodaPlayerID = playerID;
        }
    }
}
