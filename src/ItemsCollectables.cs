/*
 * When OnPickedUp is called on an item flagged coin, adds value to the Coins of the local Photon
 * player's MatchFSM entry.
 */
using UnityEngine;


public class ItemsCollectables : MonoBehaviour
{
    GameObject obj;

    public float thrust;
    public int value;

    [Header("Item Name")]
    public bool coin;

    void Start()
    {
        obj = gameObject;
    }

    void OnPickedUp(PickupCoin item)
    {
        if (coin)
        {
            MatchFSM.players[PhotonNetwork.player].Coins += value;
        }
    }
}
