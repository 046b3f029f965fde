// Stand-in for Photon PUN: the Photon.MonoBehaviour and Photon.PunBehaviour bases, and the ConnectAndJoinRandom
// utility component that joins a room, with the members the game calls.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    /// <summary>Callbacks arrive as messages; these are the ones the game overrides.</summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
    }
}

/// <summary>The game names PunBehaviour without its namespace in one file; this is the same base.</summary>
public class PunBehaviour : Photon.PunBehaviour { }

/// <summary>
/// PUN's utility, as the game extends it: with AutoConnect it connects if need be and joins a random room, creating
/// one of MaxPlayers places when none is open; the menus call it to create a room or join a friend's.
/// </summary>
public class ConnectAndJoinRandom : Photon.MonoBehaviour
{
    public bool AutoConnect = true;
    public bool isSearching;
    public float timeToFailSearch;
    public byte MaxPlayers;

    void Start()
    {
        if (!AutoConnect) return;
        isSearching = true;
        if (!PhotonNetwork.connected) PhotonNetwork.ConnectUsingSettings("1");
        else if (!PhotonNetwork.inRoom) PhotonNetwork.JoinRandomRoom();
    }

    void OnJoinedLobby() { if (isSearching && !PhotonNetwork.inRoom) PhotonNetwork.JoinRandomRoom(); }

    void OnPhotonRandomJoinFailed() { CreateRandomRoom(); }

    public void CreateRandomRoom() { PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = MaxPlayers }); }

    public void JoinFriendRoom(string roomName) { PhotonNetwork.JoinRoom(roomName); }

    public void JoinFriendRoom(FriendInfo friend)
    {
        if (friend != null && friend.IsInRoom) PhotonNetwork.JoinRoom(friend.Room);
        else UnityEngine.Debug.LogWarning("JoinFriendRoom: the friend is not in a room.");
    }

    void OnJoinedRoom() { isSearching = false; }
}
