/*
 * Exercises the main menu's friends screen end to end, using server data and Photon state that
 * each test sets up. OpenFriends registers BuildMenu as the MainMenu scene, runs the start through
 * to that menu and switches the screen on. BuildMenu stores the screen in a static field that
 * RowOf and the tests read, so OpenFriends must run before either touches the screen. Other
 * players' messages are injected with GameServer.SendAs under their player id. The tests then poll
 * with EngineLoop.RunUntil until a popup, a row, a notice or the server data shows the outcome.
 */
using System.Collections.Generic;
using System.Linq;
using GameSparks.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FriendsTests : EngineTest, System.IDisposable
{
    /// <summary>
    /// Debug.rethrow is static, so Dispose puts it back to keep the setting from carrying into
    /// other test classes.
    /// </summary>
    public FriendsTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    /// <summary>
    /// Assigned by BuildMenu each time the MainMenu scene is built, so it holds the latest screen
    /// and is only valid after OpenFriends.
    /// </summary>
    static FriendList screen;

    // Nina starts the game to MainMenu and opens its friends screen, as the menu's friends button does.
    static FriendList OpenFriends()
    {
        // P0001 is the local player in every test here: requests and invites are addressed to it,
        // and its replies carry its id.
        GameServer.Set("players.P0001.displayName", "Nina");
        // Registered before the start so that loading MainMenu runs BuildMenu and fills the screen
        // field.
        EngineLoop.RegisterScene("MainMenu", BuildMenu);
        HeroControlTests.StartToMainMenu();
        // The list root is built switched off; activating it after the menu has loaded, then
        // running 0.2 s, gives it time to build its rows before a test reads them.
        Scene.Activate(screen.gameObject);
        EngineLoop.RunFor(0.2f);
        return screen;
    }

    // MainMenu's friends screen: the list with its row prefabs, the search, the waiting popup, PUN's room finder
    // (a menu one, so it joins nothing by itself) and the friend notices.
    static void BuildMenu()
    {
        // The false leaves the root off until Scene.Activate, the way the menu's button would open
        // it later.
        var root = Scene.Object("FriendList", null, false);
        screen = root.AddComponent<FriendList>();
        screen.friendPrefab = Row("FriendRow");
        screen.pendingFriendPrefab = Row("PendingRow");
        // An empty array rather than null, so RowOf can query it before any row exists.
        screen.friendsGO = new GameObject[0];
        var grid = LoadingScene.Object("Grid", root.transform);
        screen.friendGrid = grid.transform;
        screen.gridTransform = grid.GetComponent<RectTransform>();
        screen.emptyText = Scene.Object("EmptyText", root);
        screen.inviteFriend = Scene.Object("InviteFriend", root, false);
        screen.inputField = Scene.Ui<InputField>("Code", screen.inviteFriend);
        screen.waitingResponsePopup = Scene.Object("Waiting", root, false);
        screen.findFriendModal = Scene.Object("FindFriendModal", root, false);
        // Three player slots, each a child with a Name text; the first test expects its single
        // match in slot 0.
        screen.findFriendModal.AddComponent<PlayerListModal>().nameTexts =
            Enumerable.Range(0, 3).Select(i => Scene.Ui<Text>("Name", Scene.Object("Player" + i, screen.findFriendModal))).ToArray();
        // Activated at once, unlike the screen, so the room finder runs before the friends list
        // opens.
        screen.connectAndJoin = Scene.Object("ConnectAndJoinRandom", null, false).AddComponent<ConnectAndJoinRandom>();
        screen.connectAndJoin.AutoConnect = false;
        Scene.Activate(screen.connectAndJoin.gameObject);

        // The notices live on their own root; their two popup prefabs are registered by name in
        // Notice.
        var notices = Scene.Object("Notices", null, false).AddComponent<FriendOnlineNotification>();
        notices.grid = Scene.Object("Grid", notices.gameObject).transform;
        notices.onlinePopupGO = Notice("OnlinePopup");
        notices.friendMessageGO = Notice("MessagePopup");
        Scene.Activate(notices.gameObject);
    }

    /// <summary>
    /// Builds a switched-off FriendItem prefab with status, name and level texts and hidden Invite
    /// and Join buttons, registered as a resource under its name. The tests read these fields
    /// through RowOf to check the status text and which button shows.
    /// </summary>
    static GameObject Row(string name)
    {
        var item = Scene.Object(name, null, false).AddComponent<FriendItem>();
        item.statusText = Scene.Ui<Text>("Status", item.gameObject);
        item.displayNameText = Scene.Ui<Text>("Name", item.gameObject);
        item.levelText = Scene.Ui<Text>("Level", item.gameObject);
        item.inviteFriend = Scene.Object("Invite", item.gameObject, false);
        item.joinFriend = Scene.Object("Join", item.gameObject, false);
        EngineLoop.RegisterResource(name, item.gameObject);
        return item.gameObject;
    }

    /// <summary>
    /// A notice prefab whose text the tests read through Notices, given a lifetime of 3 seconds.
    /// </summary>
    static GameObject Notice(string name)
    {
        var popup = Scene.Object(name, null, false).AddComponent<FriendNotificationPopup>();
        popup.messageText = Scene.Ui<Text>("Text", popup.gameObject);
        popup.timeToDisapear = 3f;
        EngineLoop.RegisterResource(name, popup.gameObject);
        return popup.gameObject;
    }

    /// <summary>
    /// Returns the row whose name text matches, skipping null entries; it gives null while no row
    /// matches, which RunUntil can poll.
    /// </summary>
    static FriendItem RowOf(string name)
    {
        return screen.friendsGO.Where(r => r != null).Select(r => r.GetComponent<FriendItem>()).FirstOrDefault(r => r.displayNameText.text == name);
    }

    /// <summary>
    /// Clicks the popup's named child Button through its pointer handler, with no event data.
    /// </summary>
    static void Tap(Component popup, string button) { popup.transform.Find(button).GetComponent<Button>().OnPointerClick(null); }

    /// <summary>
    /// The popups' message is read from their child named BodyText.
    /// </summary>
    static string Text(Component popup) { return popup.transform.Find("BodyText").GetComponent<Text>().text; }

    static string[] Notices() { return Object.FindObjectsOfType<FriendNotificationPopup>().Select(p => p.messageText.text).ToArray(); }

    /// <summary>
    /// Casts the server value to a list, so it throws if the path is missing or holds another type.
    /// </summary>
    static bool Has(string path, string id) { return ((List<object>)GameServer.Get(path)).Contains(id); }

    /// <summary>
    /// Unlike Has, a missing inbox yields false rather than an exception, so RunUntil can poll it
    /// before the first message arrives.
    /// </summary>
    static bool Got(string player, string extCode)
    {
        return GameServer.Get("players." + player + ".messages") is List<object> inbox && inbox.Cast<Dictionary<string, object>>().Any(m => (string)m["extCode"] == extCode);
    }

    [Fact]
    public void AWrongCodeWarnsARequestReachesTheOtherPlayerOneReceivedMakesAFriendAndTheFriendsComingOnlineShows()
    {
        var list = OpenFriends();
        var modals = Modals.Instance;

        // A code no player has: the warning popup must show and be dismissed before the next
        // search.
        list.inputField.text = "NOBODY";
        list.SearchFriend();
        Assert.True(EngineLoop.RunUntil(() => modals.warningPopup.gameObject.activeSelf, 30));
        Assert.Equal("No player has this code.", Text(modals.warningPopup));
        Tap(modals.warningPopup, "OkButton");

        list.inputField.text = "MARTA7";
        list.SearchFriend();
        Assert.True(EngineLoop.RunUntil(() => list.findFriendModal.activeSelf, 30));
        var found = list.findFriendModal.GetComponent<PlayerListModal>();
        Assert.Equal("Marta", found.nameTexts[0].text);
        // Inviting the first result puts P0001 in P0002's pending list and leaves a friend request
        // message in P0002's inbox.
        found.InvitePlayer(0);
        EngineLoop.RunFor(0.2f);
        Assert.True(Has("players.P0002.pending", "P0001"));
        Assert.True(Got("P0002", "friendRequestMessage"));

        // A request sent as P0003 reaches P0001 as a popup naming P0003's display name; PosButton
        // accepts it.
        GameServer.SendAs("P0003", "FRIEND_REQUEST", "player_id", "P0001");
        Assert.True(EngineLoop.RunUntil(() => modals.friendRequestPopup.gameObject.activeSelf, 30));
        Assert.Equal("Friend request from Jonas", Text(modals.friendRequestPopup));
        Tap(modals.friendRequestPopup, "PosButton");
        // Accepting adds each player to the other's friends, sends P0003 an accepted message and
        // adds a row that reads Offline.
        Assert.True(EngineLoop.RunUntil(() => RowOf("Jonas") != null, 30));
        Assert.True(Has("players.P0001.friends", "P0003"));
        Assert.True(Has("players.P0003.friends", "P0001"));
        Assert.True(Got("P0003", "friendAcceptedMessage"));
        Assert.Equal("Offline", RowOf("Jonas").statusText.text);

        // The server learns P0003's Photon id, Photon reports that user online, and then the
        // connect message arrives. After that the notice and the "Online in the menu" status are
        // awaited, with Invite shown and Join hidden.
        GameServer.SendAs("P0003", "PARTY_SET_PHOTON", "PhotonID", "jonas-photon");
        PhotonNetwork.SetUser("jonas-photon", true);
        GameServer.SendAs("P0003", "PLAYER_CONNECTED");
        Assert.True(EngineLoop.RunUntil(() => Notices().Contains("Jonas"), 30));
        Assert.True(EngineLoop.RunUntil(() => RowOf("Jonas")?.statusText.text == "Online in the menu", 30));
        Assert.True(RowOf("Jonas").inviteFriend.activeSelf);
        Assert.False(RowOf("Jonas").joinFriend.activeSelf);
    }

    // Jonas is already Nina's friend and has told the server his Photon id.
    static void JonasIsAFriend()
    {
        // Friends on both sides, with P0003's Photon id recorded; called before OpenFriends so the
        // list starts with this friend.
        GameServer.Set("players.P0001.friends", new List<object> { "P0003" });
        GameServer.Set("players.P0003.friends", new List<object> { "P0001" });
        GameServer.SendAs("P0003", "PARTY_SET_PHOTON", "PhotonID", "jonas-photon");
    }

    /// <summary>
    /// Gives the data of the newest message in the inbox; it throws if the inbox is missing or
    /// empty, so call it only after Got has seen the message.
    /// </summary>
    static Dictionary<string, object> LastMessage(string player)
    {
        return (Dictionary<string, object>)((Dictionary<string, object>)((List<object>)GameServer.Get("players." + player + ".messages")).Last())["data"];
    }

    [Fact]
    public void AnAcceptedPartyInviteMakesTheRoomAndAnswersTheInviterWithItsName()
    {
        JonasIsAFriend();
        OpenFriends();
        var question = Modals.Instance.questionPopup;

        // P0003 invites P0001 to a party; the question popup names the inviter, and PosButton
        // accepts.
        GameServer.SendAs("P0003", "PARTY_INVITE_FRIEND", "playerID", "P0001");
        Assert.True(EngineLoop.RunUntil(() => question.gameObject.activeSelf, 30));
        Assert.Equal("The player Jonas invited you to a party.", Text(question));
        Tap(question, "PosButton");

        // After accepting, P0001 is in a room, and P0003's reply carries that room's name, a true
        // response and P0001's id. P0001 is also tagged with the inviter's Photon id and put on
        // the red team.
        Assert.True(EngineLoop.RunUntil(() => Got("P0003", "partyInviteResponse"), 30));
        Assert.True(PhotonNetwork.inRoom);
        var answer = LastMessage("P0003");
        Assert.Equal(PhotonNetwork.room.Name, answer["roomID"]);
        Assert.Equal(true, answer["response"]);
        Assert.Equal("P0001", answer["senderId"]);
        Assert.Equal("jonas-photon", PhotonNetwork.player.CustomProperties["FRIEND"]);
        Assert.Equal((int)PunTeams.Team.red, PhotonNetwork.player.GetTeam());
    }

    [Fact]
    public void TheAnswersToMyRequestAndInviteReachTheScreen()
    {
        JonasIsAFriend();
        GameServer.Set("players.P0002.pending", new List<object> { "P0001" });
        var list = OpenFriends();

        // The decline clears the pending entry, so the entry is set again before the accept is
        // tried.
        GameServer.SendAs("P0002", "declineFriendRequest", "userId", "P0001");
        Assert.True(EngineLoop.RunUntil(() => Notices().Contains("Marta declined your friend request."), 30));
        Assert.Empty((List<object>)GameServer.Get("players.P0002.pending"));
        GameServer.Set("players.P0002.pending", new List<object> { "P0001" });
        GameServer.SendAs("P0002", "acceptFriendRequest", "userID", "P0001");
        Assert.True(EngineLoop.RunUntil(() => Notices().Contains("Marta accepted your friend request."), 30));
        Assert.True(Has("players.P0001.friends", "P0002"));
        // A short run lets the list add the new friend's row before RowOf looks for it.
        EngineLoop.RunFor(0.2f);
        Assert.NotNull(RowOf("Marta"));

        // The waiting popup shows at once, before any frame runs; the invite then reaches P0003 as
        // a partyInvite message.
        RowOf("Jonas").InviteFriend();
        Assert.True(list.waitingResponsePopup.activeSelf);
        EngineLoop.RunFor(0.2f);
        Assert.True(Got("P0003", "partyInvite"));
        // A false response with an empty room closes the waiting popup and leaves P0001 outside
        // any room.
        GameServer.SendAs("P0003", "PARTY_INVITE_RESPONSE", "RESPONSE", "false", "OTHER_PLAYER", "P0001", "ROOM", "");
        Assert.True(EngineLoop.RunUntil(() => !list.waitingResponsePopup.activeSelf, 30));
        Assert.False(PhotonNetwork.inRoom);

        RowOf("Jonas").InviteFriend();
        // A true response that names a room makes P0001 join exactly that room, tagged with the
        // inviter's Photon id.
        GameServer.SendAs("P0003", "PARTY_INVITE_RESPONSE", "RESPONSE", "true", "OTHER_PLAYER", "P0001", "ROOM", "jonas-room");
        Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom, 30));
        Assert.Equal("jonas-room", PhotonNetwork.room.Name);
        Assert.Equal("jonas-photon", PhotonNetwork.player.CustomProperties["FRIEND"]);
    }

    [Fact]
    public void AFriendInARoomCanBeJoinedAndInARoomAFriendRequestIsNotShown()
    {
        JonasIsAFriend();
        // The third argument puts P0003's Photon user in a room, so the row reads "Online playing"
        // and offers Join instead of Invite.
        PhotonNetwork.SetUser("jonas-photon", true, "jonas-room");
        OpenFriends();

        var jonas = RowOf("Jonas");
        Assert.Equal("Online playing", jonas.statusText.text);
        Assert.True(jonas.joinFriend.activeSelf);
        Assert.False(jonas.inviteFriend.activeSelf);
        jonas.JoinMatch();
        Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom, 30));
        Assert.Equal("jonas-room", PhotonNetwork.room.Name);

        // While P0001 is in a room the request popup stays hidden, yet the server still records
        // the request as pending.
        GameServer.SendAs("P0002", "FRIEND_REQUEST", "player_id", "P0001");
        EngineLoop.RunFor(0.5f);
        Assert.False(Modals.Instance.friendRequestPopup.gameObject.activeSelf);
        Assert.True(Has("players.P0001.pending", "P0002"));
    }
}
