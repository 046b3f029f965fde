/*
 * One row in the friend list. SetPlayer fills in the name, level and status, and uses the Photon
 * friend info, when present, to choose between the join and invite buttons. The button handlers
 * pass the stored friend's playerID to PlayerData to accept, refuse, invite or remove. Joining and
 * the waiting popup go through the FriendList found at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendItem : MonoBehaviour
{
    public Text statusText;
    public Text displayNameText;
    public Text levelText;

    Friend friendSet;
    FriendInfo photonFriendInfo;
    public GameObject inviteFriend;
    public GameObject joinFriend;

    FriendList friendList;

    void Start()
    {
        friendList = FindObjectOfType<FriendList>();
    }

    public void SetPlayer(Friend friend, FriendInfo photonFriend)
    {
        // The backend status is shown only briefly; every branch below overwrites it with a
        // localized Online or Offline text.
        statusText.text = friend.status;
        displayNameText.text = friend.displayName;
        levelText.text = "LV.: "+friend.fameLevel;
        friendSet = friend;
        Debug.Log("MY PHOTON ID: "+PhotonNetwork.player.UserId);
        if (photonFriend!=null)
        {
            photonFriendInfo = photonFriend;
            // Online in a room shows Join, and online outside a room shows Invite; when offline,
            // both buttons keep whatever state they had.
            if (photonFriend.IsOnline)
            {
                statusText.text = I2.Loc.ScriptLocalization.Get("Online");
                if (photonFriend.IsInRoom)
                {
                    joinFriend.SetActive(true);
                    inviteFriend.SetActive(false);
                    statusText.text += " "+I2.Loc.ScriptLocalization.Get("onlineplaying");
                }
                else
                {
                    joinFriend.SetActive(false);
                    inviteFriend.SetActive(true);
                    statusText.text += " "+I2.Loc.ScriptLocalization.Get("onlineonmenu");
                }
            }
            else
            {
                statusText.text = I2.Loc.ScriptLocalization.Get("Offline");
            }
        }
        else
        {
            statusText.text = I2.Loc.ScriptLocalization.Get("Offline");
        }        
    }

    public void JoinMatch()
    {
        friendList.connectAndJoin.JoinFriendRoom(photonFriendInfo);
    }

    public void AcceptFriendInvite()
    {
        Singleton<PlayerData>.Instance.AcceptFriendRequest(friendSet.playerID);
    }

    public void DeclineFriendInvite()
    {
        Singleton<PlayerData>.Instance.RefuseFriendRequest(friendSet.playerID);
    }

    public void InviteFriend()
    {
        Singleton<PlayerData>.Instance.SendPartyInvite(friendSet.playerID);
        friendList.PartyInvite();
    }

    public void DeleteFriend()
    {
        // Removal happens only after the player confirms; null is passed as the refuse callback.
        Modals.ShowQuestionPopup(ConfirmDelete,null, I2.Loc.ScriptLocalization.Get("confirmDelete"),string.Empty,string.Empty);
    }

    void ConfirmDelete()
    {
        Debug.Log("Deleting: "+friendSet.playerID);
        Singleton<PlayerData>.Instance.RemoveFriend(friendSet.playerID);
    }
}
