/*
 * Drives the friend list screen and party invites. Opening the screen reloads the friend list from
 * PlayerData, and RefreshUI rebuilds one FriendItem row per friend and pending request each time
 * PlayerData reports a refresh. On accepting an invite, the invited player stores the inviter's
 * Photon id in the FRIEND custom property and creates a room. Once master client there, it sends
 * the room name back through PlayerData, and the inviter's PartyInviteResult joins that room with
 * its own FRIEND property. The phone back button handler switches between closing this screen and
 * closing sub-popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using GameSparks.Api.Requests;
using UnityEngine;
using UnityEngine.UI;

public class FriendList : MonoBehaviour
{
    public GameObject inviteFriend;
    public GameObject findFriendModal;

    /// <summary>
    /// Callback handed to FindPlayer; Start binds it to PlayerFound.
    /// </summary>
    Action<Friend[]> onPlayerFound;
    public GameObject friendPrefab;
    public GameObject pendingFriendPrefab;
    /// <summary>
    /// The other player in the current invite, set when an invite or a result arrives;
    /// CreatePartyRoom and CancelInvite use it.
    /// </summary>
    string invitationPlayerID;
    /// <summary>
    /// Rows currently in the grid, destroyed and replaced on every RefreshUI.
    /// </summary>
    public GameObject[] friendsGO;
    public Transform friendGrid;
    public Friend[] friendsFound;
    public FriendInfo[] photonFriends;
    public InputField inputField;
    public GameObject waitingResponsePopup;
    public RectTransform gridTransform;

    public ConnectAndJoinRandom connectAndJoin;

    public GameObject emptyText;
    string separator = "-";
    string emptySeparator = " ";

    string lastInputText = " ";

    void Start()
    {
        onPlayerFound += PlayerFound;
        Singleton<PlayerData>.Instance.onFriendListRefreshed += RefreshUI;
    }

    void OnDestroy()
    {
        Singleton<PlayerData>.Instance.onFriendListRefreshed -= RefreshUI;
        // The party handlers are added in OnEnable, which first removes them so that enabling
        // again keeps one subscription each.
        Singleton<MessagesHandler>.Instance.onPartyInviteResult -= PartyInviteResult;
        Singleton<MessagesHandler>.Instance.onPartyInvite -= PartyInviteMessage;
    }

    public void CloseFriendList()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Back now closes this screen; OnDisable clears the handler again.
        Singleton<PhoneBackButton>.Instance.onBackPressed = CloseFriendList;
        Singleton<PlayerData>.Instance.LoadFriendList();
        // Removing before adding keeps exactly one subscription each, however often the screen is
        // enabled.
        Singleton<MessagesHandler>.Instance.onPartyInviteResult -= PartyInviteResult;
        Singleton<MessagesHandler>.Instance.onPartyInvite -= PartyInviteMessage;
        Singleton<MessagesHandler>.Instance.onPartyInviteResult += PartyInviteResult;
        Singleton<MessagesHandler>.Instance.onPartyInvite += PartyInviteMessage;
        // The empty text is hidden here only when cached friends exist; RefreshUI also hides it
        // when it adds a friend row.
        if (Singleton<PlayerData>.Instance.friendList != null && Singleton<PlayerData>.Instance.friendList.Length >0)
        {
            emptyText.SetActive(false);   
        }        
    }

    void OnDisable()
    {
        Singleton<PhoneBackButton>.Instance.onBackPressed = null;        
    }

    public void Refresh()
    {
        Singleton<PlayerData>.Instance.LoadFriendList();
    }

    public void RefreshUI()
    {
        // Old rows are destroyed first so repeated refreshes do not stack duplicates.
        for (int i = 0; i < friendsGO.Length; i++)
        {
            Destroy(friendsGO[i]);
        }
        List<GameObject> friends = new List<GameObject>();

        for (int i = 0; i < Singleton<PlayerData>.Instance.friendList.Length; i++)
        {
            GameObject item = Instantiate(friendPrefab, friendGrid, false);
            emptyText.SetActive(false);
                       
            FriendInfo p = null;
            // Each friend is matched to a Photon FriendInfo by photonID. If several match, the
            // last one wins; if none matches, p stays null and the row shows Offline.
            List<FriendInfo> photonFriendList = PhotonNetwork.Friends;
            if (photonFriendList != null)
            {
                
                photonFriends = photonFriendList.ToArray();
                for (int k = 0; k < photonFriendList.Count; k++)
                {
                    if (photonFriendList[k].UserId == Singleton<PlayerData>.Instance.friendList[i].photonID)
                    {
                        p = photonFriendList[k];
                    }
                }
            }
            item.GetComponent<FriendItem>().SetPlayer(Singleton<PlayerData>.Instance.friendList[i], p);
            friends.Add(item);
        }
        for (int i = 0; i < Singleton<PlayerData>.Instance.pendingFriendList.Length; i++)
        {
            GameObject item = Instantiate(pendingFriendPrefab, friendGrid, false);
            // Pending requests get no Photon info, so they always display as Offline.
            item.GetComponent<FriendItem>().SetPlayer(Singleton<PlayerData>.Instance.pendingFriendList[i],null);
            friends.Add(item);
        }   

        friendsGO = friends.ToArray();
        // The grid is 200 units tall per row; for example, three friends and two pending requests
        // give 1000.
        gridTransform.sizeDelta = new Vector2(gridTransform.sizeDelta.x,200 * friendsGO.Length);
    }

    public void OpenInviteFriend()
    {
        inviteFriend.SetActive(true);
        Singleton<PhoneBackButton>.Instance.onBackPressed = CloseInviteFriend;
    }

    public void CloseInviteFriend()
    {
        inviteFriend.SetActive(false);      
        RefreshBackButton();
    }

    public void SearchFriend()
    {
        Modals.ShowLoading("searching");
        // FindPlayer reports back through onPlayerFound, which closes the loading modal.
        Singleton<PlayerData>.Instance.FindPlayer(onPlayerFound, inputField.text);
        inviteFriend.SetActive(false);
    }

    private void PlayerFound(Friend[] friends)
    {
        if (Singleton<Modals>.Instance.onLoadEnded != null)
        {
            Singleton<Modals>.Instance.onLoadEnded();
        }

        // A null result shows a warning and passes RefreshBackButton as the popup callback.
        if (friends == null)
        {
            Modals.ShowWarningPopup(I2.Loc.ScriptLocalization.Get("nofriendsid"), RefreshBackButton);
            return;
        }
        findFriendModal.SetActive(true);
        findFriendModal.GetComponent<PlayerListModal>().SetPlayers(friends);
    }

    public void CopyCode()
    {
        // Copies the local account's userID to the system clipboard.
        GUIUtility.systemCopyBuffer = Singleton<AccountData>.Instance.userID;
        Modals.ShowWarningPopup(I2.Loc.ScriptLocalization.Get("textcopu"), RefreshBackButton);
    }

    void RefreshBackButton()
    {
        StartCoroutine(RefreshBackRoutine());
    }

    IEnumerator RefreshBackRoutine()
    {
        // Waiting until the end of the frame lets this assignment land after anything else that
        // sets onBackPressed in the same frame.
        yield return new WaitForEndOfFrame();
        Singleton<PhoneBackButton>.Instance.onBackPressed = CloseFriendList;
    }

    public void ClearInput()
    {
        inputField.text = string.Empty;
    }

    public void PartyInvite()
    {
        waitingResponsePopup.SetActive(true);        
    }

    public void PartyInviteResult(bool accepted,string senderID, string roomID)
    {
        // A refusal only closes the waiting popup; no room is joined.
        if(!accepted)
        {
            waitingResponsePopup.SetActive(false);
            return;
        }

        invitationPlayerID = senderID;    

        // Takes the player's custom properties, sets FRIEND and assigns them back before joining;
        // if the sender is not in friendList, FRIEND keeps its previous value.
        ExitGames.Client.Photon.Hashtable _myCustomProperties = PhotonNetwork.player.CustomProperties;
        for (int i = 0; i < Singleton<PlayerData>.Instance.friendList.Length; i++)
        {
            Debug.Log("SETTING MY FRIEND: "+Singleton<PlayerData>.Instance.friendList[i].playerID+" "+invitationPlayerID);
            if (Singleton<PlayerData>.Instance.friendList[i].playerID == senderID)
            {
                _myCustomProperties["FRIEND"] = Singleton<PlayerData>.Instance.friendList[i].photonID;
            }

        }
        // searchFriends is set before the join starts.
        MatchFSM.searchFriends = true;
        PhotonNetwork.player.CustomProperties = _myCustomProperties;
        connectAndJoin.JoinFriendRoom(roomID);
    }

    public void CancelInvite()
    {
        RefreshBackButton();
        // Reports the refusal to the backend with an empty room; on error the waiting popup is
        // also closed.
        new LogEventRequest().SetEventKey("PARTY_INVITE_RESPONSE")
                .SetEventAttribute("RESPONSE", "false")
                .SetEventAttribute("OTHER_PLAYER", invitationPlayerID)
                .SetEventAttribute("ROOM",string.Empty)
                .Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        Debug.Log("Refused");
                    }
                    else
                    {
                        Debug.Log("Refuse Failed: "+response.Errors.GetString("ERROR"));
                        waitingResponsePopup.SetActive(false);
                    }
                });
    }

    void AutoStopSearch()
    {
        if (!PhotonNetwork.inRoom)
        {
            CancelInvite();
        }
    }

    public void PartyInviteMessage(string playerName,string playerID)
    {
        invitationPlayerID = playerID;
        // Accept leads to CreatePartyRoom, and refuse leads to CancelInvite.
        Modals.ShowQuestionPopup(CreatePartyRoom, CancelInvite, I2.Loc.ScriptLocalization.Get("Ojogador")+playerName+" "+I2.Loc.ScriptLocalization.Get("teconvidou"), I2.Loc.ScriptLocalization.Get("accept"), I2.Loc.ScriptLocalization.Get("refuse"));
    }

    void CreatePartyRoom()
    {
        Modals.ShowLoading(I2.Loc.ScriptLocalization.Get("loading"));
        RefreshBackButton();
        // Marks the connector as searching, with a fail time of 100, before creating the room.
        connectAndJoin.isSearching = true;
        connectAndJoin.timeToFailSearch = 100;
        ExitGames.Client.Photon.Hashtable _myCustomProperties = PhotonNetwork.player.CustomProperties;
        for (int i = 0; i < Singleton<PlayerData>.Instance.friendList.Length; i++)
        {
            Debug.Log("SETTING MY FRIEND: "+Singleton<PlayerData>.Instance.friendList[i].playerID+" "+invitationPlayerID);
            if (Singleton<PlayerData>.Instance.friendList[i].playerID == invitationPlayerID)
            {
                _myCustomProperties["FRIEND"] = Singleton<PlayerData>.Instance.friendList[i].photonID;
            }

        }
        MatchFSM.searchFriends = true;
        PhotonNetwork.player.CustomProperties = _myCustomProperties;
        connectAndJoin.CreateRandomRoom();
    }

    /// <summary>
    /// Only the master client joins the red team and sends the room name to invitationPlayerID
    /// through PlayerData.
    /// </summary>
    public virtual void OnJoinedRoom()
    {
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.player.SetTeam(PunTeams.Team.red);
            Singleton<PlayerData>.Instance.SendPartyInviteResponse(invitationPlayerID, PhotonNetwork.room.Name);
        }
    }
}
