// Stand-in for Photon PUN: PhotonNetwork, a single-client local network. Connecting succeeds at once, rooms are
// local with the local player as master client, and the callbacks reach the scene's MonoBehaviours in a later Update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum ConnectionState { Disconnected, Connected, Disconnecting }

public enum CustomAuthenticationType : byte { Custom = 0, None = byte.MaxValue }

public class AuthenticationValues
{
    public CustomAuthenticationType AuthType { get; set; } = CustomAuthenticationType.None;
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsOpen = true;
    public bool IsVisible = true;
}

public class Room
{
    public string Name { get; internal set; }
    public int MaxPlayers { get; set; }
    public bool IsOpen { get; set; }
    public bool IsVisible { get; set; }
    /// <summary>
    /// This is always 1 because playerList holds only the local player, while in PUN it counts
    /// every player in the room.
    /// </summary>
    public int PlayerCount { get { return PhotonNetwork.playerList.Length; } }
}

public class FriendInfo
{
    public string UserId { get; internal set; }
    public bool IsOnline { get; internal set; }
    public string Room { get; internal set; }
    public bool IsInRoom { get { return IsOnline && !string.IsNullOrEmpty(Room); } }
}

public static class PhotonNetwork
{
    static bool online, offline, inLobby;
    static readonly List<KeyValuePair<string, object>> pending = new List<KeyValuePair<string, object>>();
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static GameObject handler;
    static readonly Dictionary<string, string> usersOnline = new Dictionary<string, string>();

    public static readonly PhotonPlayer player = new PhotonPlayer(true, 1, "");
    public static AuthenticationValues AuthValues { get; set; }
    public static List<FriendInfo> Friends { get; internal set; }
    public static Room room { get; private set; }

    public static bool connected { get { return online || offline; } }
    public static ConnectionState connectionState { get { return connected ? ConnectionState.Connected : ConnectionState.Disconnected; } }
    public static bool inRoom { get { return room != null; } }
    /// <summary>
    /// This holds only the local player, while PUN lists every player in the room.
    /// </summary>
    public static PhotonPlayer[] playerList { get { return new[] { player }; } }
    public static PhotonPlayer masterClient { get { return offline || inRoom ? player : null; } }
    public static bool isMasterClient { get { return masterClient == player; } }

    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline) return;
            if (value && online) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
            offline = value;
            room = null;
            if (value) Send("OnConnectedToMaster");
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (offline) { offlineMode = false; Debug.LogWarning("ConnectUsingSettings() disabled the offline mode."); }
        if (online) { Debug.LogWarning("ConnectUsingSettings() failed: already connected."); return false; }
        online = inLobby = true;
        if (string.IsNullOrEmpty(player.UserId)) player.UserId = Guid.NewGuid().ToString();
        Send("OnConnectedToMaster");
        Send("OnJoinedLobby");
        return true;
    }

    public static void Disconnect()
    {
        if (!connected) return;
        Cleanup();
        online = offline = inLobby = false;
        Send("OnDisconnectedFromPhoton");
    }

    /// <summary>Offline PUN makes a room; online no other client's room is ever open here, so the join fails.</summary>
    public static bool JoinRandomRoom()
    {
        if (!online || inRoom) return Enter(null, null, false);
        Send("OnPhotonRandomJoinFailed");
        return true;
    }

    /// <summary>
    /// Any non-empty name is joined at once by making that room locally, while in PUN joining a
    /// room that does not exist fails with OnPhotonJoinRoomFailed.
    /// </summary>
    public static bool JoinRoom(string roomName) { return !string.IsNullOrEmpty(roomName) && Enter(roomName, null, false); }
    public static bool CreateRoom(string roomName, RoomOptions roomOptions = null) { return Enter(roomName, roomOptions, true); }
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions = null) { return Enter(roomName, roomOptions, true); }

    static bool Enter(string roomName, RoomOptions options, bool create)
    {
        if (!connected || inRoom) { Debug.LogError("Can't join or create a room: " + (inRoom ? "already in a room." : "not connected.")); return false; }
        options = options ?? new RoomOptions();
        room = new Room
        {
            Name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName,
            MaxPlayers = options.MaxPlayers, IsOpen = options.IsOpen, IsVisible = options.IsVisible
        };
        inLobby = false;
        if (create) Send("OnCreatedRoom");
        Send("OnJoinedRoom");
        return true;
    }

    public static bool LeaveRoom()
    {
        if (!inRoom) { Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one."); return false; }
        Cleanup();
        Send("OnLeftRoom");
        if (online) { inLobby = true; Send("OnJoinedLobby"); }
        return true;
    }

    public static bool LeaveLobby()
    {
        if (!inLobby) return false;
        inLobby = false;
        Send("OnLeftLobby");
        return true;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        // The only player in the room is the local one, who already is the master client.
        return isMasterClient && Array.IndexOf(playerList, masterClientPlayer) >= 0;
    }

    public static bool FindFriends(string[] friendsToFind)
    {
        if (!online || inRoom || friendsToFind == null) return false;
        Friends = new List<FriendInfo>();
        foreach (var id in friendsToFind)
        {
            string roomName = null;
            // Whether a friend is online, and their room, come only from SetUser here rather than
            // from the Photon server.
            bool isOnline = id != null && usersOnline.TryGetValue(id, out roomName);
            Friends.Add(new FriendInfo { UserId = id, IsOnline = isOnline, Room = roomName });
        }
        Send("OnUpdatedFriendList");
        return true;
    }

    /// <summary>A test's own word on another user, as FindFriends will answer it: online (in the named room, or none) or not.</summary>
    internal static void SetUser(string userId, bool isOnline, string roomName = null)
    {
        if (isOnline) usersOnline[userId] = roomName;
        else usersOnline.Remove(userId);
    }

    /// <summary>
    /// The group and data arguments are ignored here, while in PUN the data reaches the new views'
    /// instantiationData and the group sets their interest group.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
    {
        return Spawn(prefabName, position, rotation, player.ID);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        return Spawn(prefabName, position, rotation, 0);
    }

    /// <summary>Clones the Resources prefab; its views get ids before the clone wakes, so Awake sees them.</summary>
    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int ownerId)
    {
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName); return null; }
        // PUN refuses to network-instantiate a prefab without a PhotonView, while this stub adds
        // one to the loaded prefab instead.
        if (prefab.GetComponent<PhotonView>() == null) prefab.AddComponent<PhotonView>();
        var views = prefab.GetComponentsInChildren<PhotonView>(true);
        foreach (var v in views) v.Assign(PhotonView.AllocateId(ownerId), ownerId);
        var go = Object.Instantiate(prefab, position, rotation);
        foreach (var v in views) v.Assign(0, 0);
        instantiated.Add(go);
        return go;
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView != null) Destroy(targetView.gameObject);
    }

    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null) return;
        instantiated.Remove(targetGo);
        Object.Destroy(targetGo);
    }

    public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
    {
        if (targetPlayer == null) return;
        foreach (var v in Object.FindObjectsOfType<PhotonView>())
            if (v.ownerId == targetPlayer.ID) Destroy(v.gameObject);
    }

    /// <summary>Leaving a room destroys what was instantiated over the network in it.</summary>
    static void Cleanup()
    {
        if (room == null) return;
        room = null;
        foreach (var go in instantiated) if (go != null) Object.Destroy(go);
        instantiated.Clear();
    }

    /// <summary>Queues a callback; the handler object's next Update sends it to every active scene MonoBehaviour.</summary>
    static void Send(string message, object arg = null)
    {
        pending.Add(new KeyValuePair<string, object>(message, arg));
        if (handler != null && EngineLoop.SceneObjects().Contains(handler)) return;
        handler = new GameObject("PhotonMono");
        Object.DontDestroyOnLoad(handler);
        handler.AddComponent<PhotonHandler>();
    }

    /// <summary>Back to a new client: disconnected, no room, no queued callbacks (the engine's Reset calls it).</summary>
    internal static void Reset()
    {
        online = offline = inLobby = false;
        pending.Clear(); instantiated.Clear(); usersOnline.Clear();
        room = null; handler = null; Friends = null; AuthValues = null;
        player.NickName = ""; player.UserId = null;
        player.CustomProperties = new ExitGames.Client.Photon.Hashtable();
    }

    internal static void Deliver()
    {
        var batch = pending.ToArray();
        pending.Clear();
        foreach (var m in batch)
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
                if (b != null) EngineLoop.Call(b, m.Key, m.Value, true);
    }
}

/// <summary>Kept across scenes; delivers the queued callbacks once a frame, after the scene has loaded.</summary>
class PhotonHandler : MonoBehaviour
{
    void Update() { PhotonNetwork.Deliver(); }
}
