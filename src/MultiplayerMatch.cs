/*
 * Runs one networked match from matchmaking to results on every client. Awake and Start create the
 * local hero, reset its Photon custom properties and start four coroutines. The master fills the
 * team slot arrays t1Players/t2Players through RequestTeam and mirrors each write to all clients
 * with buffered RPCs. CheckPlayerCount, run by the master, waits for the room to close, tops it up
 * with bots and then broadcasts the countdown and spawn placement. MatchFSM's OnMatchStarted then
 * starts the master-driven timer. SetupWinner and RPCSetupWinner end the match and stop the bots,
 * and ShowResultsScreen reads back kills per team.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = System.Random;

public class MultiplayerMatch : Photon.PunBehaviour
{
    public string modeName;
    public SmoothFollow cameraSmoothFollow;
    public CharModel charModel;
    public List<CharModel> charModelsList;
    private MultiplayerUI multiplayerUI;
    public int playersCountToFind;
    public int matchDuration = 20;
    public bool isTeamGame = true;
    public bool isTimed = true;
    public bool respawnOnDeath = true;
    public GameObject playerGO;
    /// <summary>
    /// Set by the first call of RPCSetSetupPlayerPosition, so only that call moves the hero to its
    /// team spawn; later calls only respawn it.
    /// </summary>
    private bool spawned;
    private SpawnHandler spawnHandler;

    public Action onTimeout = null;
    public Action onMatchStarted = null;

    /// <summary>
    /// Counts filled slots. A slot is free when it is null (never used) or empty (cleared by
    /// RPCRemovePlayerTeam), the same rule RequestTeam uses to pick a slot.
    /// </summary>
    public int playersCountInT1 {
        get {
            int count = 0;
            for (int i = 0; i < t1Players.Length; i++)
                if (t1Players[i] != null && t1Players[i].Length >= 1)
                    count++;
            return count;
        }
    }

    public int playersCountInT2 {
        get
        {
            int count = 0;
            for (int i = 0; i < t2Players.Length; i++)
                if (t2Players[i] != null && t2Players[i].Length >= 1)
                    count++;
            return count;
        }
    }

    private TeamFormationScreen teamFormationScreen;
    private ResultsScreen resultsScreen;
    /// <summary>
    /// The team passed to RPCSetupWinner, later handed to the results screen.
    /// </summary>
    private int winnerID;

    public Action<bool> onDeathOver;

    public bool isSplitSpawn = false;

   
    public MultiplayerBotHandler multiplayerBotHandler;

    private StartUI startUI;

    /// <summary>
    /// Guards RPCSetupWinner, which is sent buffered and could otherwise run more than once on one
    /// client.
    /// </summary>
    private bool hasEnded = false;

    /// <summary>
    /// Seconds after Start before BotTimerRoutine closes the room, which lets CheckPlayerCount go
    /// on to fill the rest with bots.
    /// </summary>
    public float timeToBot = 8f;
    public bool isSpawned = false;

    [SerializeField]
    private MatchmakingScreen matchmakingScreen;

    /// <summary>
    /// MatchFSM.OnMatchPause is static, so it outlives this scene; clearing it drops handlers bound
    /// to destroyed objects.
    /// </summary>
    void OnDestroy()
    {
        MatchFSM.OnMatchPause = null;
    }

    private void Awake()
    {
        MatchFSM.OnMatchPause = null;

        Application.runInBackground = true;
        startUI = FindObjectOfType<StartUI>();
        teamFormationScreen = FindObjectOfType<TeamFormationScreen>();
        resultsScreen = FindObjectOfType<ResultsScreen>();
        multiplayerUI = FindObjectOfType<MultiplayerUI>();
        multiplayerBotHandler = FindObjectOfType<MultiplayerBotHandler>();

        // MatchFSM holds static match state, so it is reset before anything in this scene reads
        // it.
        MatchFSM.Reset();
        MatchFSM.players = new Dictionary<PhotonPlayer, CharModel>();
        // Without an authenticated GameSparks session the Loading scene is loaded; the rest of
        // Awake still runs for this frame.
        if (!GameSparks.Core.GS.Authenticated)
        {
            SceneManager.LoadScene("Loading");
        }

        spawnHandler = FindObjectOfType<SpawnHandler>();

        multiplayerUI.searchingPanel.SetActive(true);
        // FailSearch returns to Loading if a popup is still open after ten real seconds.
        StartCoroutine(FailSearch());

        Modals.ShowLoading("encontrandoJogador");

        MatchFSM.OnMatchStarted += RefreshPlayer;
        // Team games split the target into two equal halves. For example, playersCountToFind 4
        // gives two slots per team, and 5 gives two per team because of integer division.
        // Free-for-all uses one slot per player.
        if (isTeamGame)
        {
            t1Players = new string[playersCountToFind / 2];
            t2Players = new string[playersCountToFind / 2];
        }
        else
        {
            t1Players = new string[playersCountToFind];
        }
    }

    /// <summary>
    /// Each slot holds a player's UserId, or a bot's view ID as a string, in the same order on all
    /// clients because the master mirrors every write with AddItemToStructure.
    /// </summary>
    public string[] t1Players;
    public string[] t2Players;

    /// <summary>
    /// The short wait lets the other scene objects finish their own setup before the hero is
    /// created and its properties are written.
    /// </summary>
    private IEnumerator Start()
    {
        matchmakingScreen = FindObjectOfType<MatchmakingScreen>();
        yield return new WaitForSeconds(0.1f);

        MatchFSM.gameTime = matchDuration;

        CreatePlayerObject();

        // Kills, StageDeath and IsDead are zeroed on the local player's custom properties. Kills
        // is read back by RPCSetupWinner and ShowResultsScreen, and keys carried over from an
        // earlier match are overwritten instead of added twice.
        ExitGames.Client.Photon.Hashtable hash = PhotonNetwork.player.CustomProperties;
        if (hash.ContainsKey("Kills"))
        {
            hash["Kills"] = 0;
        }
        else
        {
            hash.Add("Kills", 0);
        }
        if (hash.ContainsKey("StageDeath"))
        {
            hash["StageDeath"] = 0;
        }
        else
        {
            hash.Add("StageDeath", 0);
        }
        if (hash.ContainsKey("IsDead"))
        {
            hash["IsDead"] = false;
        }
        else
        {
            hash.Add("IsDead", false);
        }
        PhotonNetwork.player.SetCustomProperties(hash);

        // CreatePlayerObject sets charModel synchronously unless the scene already holds
        // playersCountToFind characters; the loop waits until it is set before any UI or coroutine
        // that needs it starts.
        while (charModel == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        StartCoroutine(CheckPlayerCount());

        SetupUI(charModel);

        StartCoroutine(BotTimerRoutine());
        StartCoroutine(TimedDestroyRoom());
    }

    /// <summary>
    /// After 40 seconds, a client that is or becomes master and still sees the match INITIAL closes
    /// and hides the room. If nothing starts within ten more seconds, it returns to Loading.
    /// Non-masters give up as soon as the state reaches STARTED or ENDED.
    /// </summary>
    private IEnumerator TimedDestroyRoom()
    {
        yield return new WaitForSeconds(40f);

        while (!PhotonNetwork.isMasterClient)
        {
            yield return new WaitForSeconds(1f);
            if (MatchFSM.state == MatchState.STARTED || MatchFSM.state == MatchState.ENDED)
                yield break;
        }

        if (MatchFSM.state == MatchState.INITIAL)
        {
            PhotonNetwork.room.IsOpen = false;
            PhotonNetwork.room.IsVisible = false;
            yield return new WaitForSeconds(10f);
            if (MatchFSM.state == MatchState.INITIAL)
                SceneManager.LoadScene("Loading");
        }
    }

    /// <summary>
    /// Closing the room is the signal for CheckPlayerCount to stop waiting for humans and start
    /// adding bots.
    /// </summary>
    private IEnumerator BotTimerRoutine()
    {
        yield return new WaitForSeconds(timeToBot);
        if (MatchFSM.state != MatchState.STARTED)
        {
            // A non-master stays here until it becomes master, so only the master changes room
            // visibility.
            while (!PhotonNetwork.isMasterClient)
                yield return new WaitForSeconds(2f);

            Debug.Log("BOT TIMER OVER");
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.room.IsOpen = false;
                PhotonNetwork.room.IsVisible = false;
            }
        }
    }

    private IEnumerator FailSearch()
    {
        yield return new WaitForSecondsRealtime(10f);
        if (Singleton<Modals>.Instance.isPopupOpen)
        {
            SceneManager.LoadScene("Loading");
        }
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Debug.Log("PLAYER JOINED " + newPlayer.NickName + " " + PhotonNetwork.playerList.Length + "/" + playersCountToFind);
    }

    public void LeaveRoom()
    {
        Debug.Log("LEAVING ROOM!");

        if (MatchFSM.localPlayer != null)
            PhotonNetwork.Destroy(MatchFSM.localPlayer.gameObject);

        PhotonNetwork.LeaveRoom();
        PhotonNetwork.LeaveLobby();
        SceneManager.LoadScene("Loading");

    }

    /// <summary>
    /// The leaver's slot is cleared on all clients, buffered so later joiners see it too, and the
    /// slot becomes free for RequestTeam again. The formation refresh is delayed so the destroyed
    /// objects are gone before it counts them.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        photonView.RPC("RPCRemovePlayerTeam", PhotonTargets.AllBuffered, otherPlayer.UserId);
        PhotonNetwork.DestroyPlayerObjects(otherPlayer);
        StartCoroutine(RefreshFormationWithDelay());
    }

    /// <summary>
    /// Bots come from the bot handler. Humans get a networked "Hero" at the first team spawn and
    /// are moved to their real spawn later by RPCSetSetupPlayerPosition. In both cases the master
    /// is asked for a team, identified by the view ID.
    /// </summary>
    public void CreatePlayerObject(bool isBot = false)
    {
        CharModel[] allPlayers = FindObjectsOfType<CharModel>();

        int totalPlayers = allPlayers.Length;

        Debug.Log("CREATING PLAYER: isBot " + isBot);

        // Nothing is created once the scene holds as many characters as the match needs, so
        // repeated bot requests cannot overfill it.
        if (totalPlayers >= playersCountToFind)
        {
            return;
        }

        CharModel charModel = null;

        if (isBot)
        {
            GameObject botGO = multiplayerBotHandler.CreateBot();
            charModel = botGO.GetComponent<CharModel>();
        }
        else
        {
            // Only the human path writes this.charModel and playerGO; the bot path keeps its model
            // in the local variable.
            playerGO = PhotonNetwork.Instantiate("Hero", spawnHandler.teamSpawns[0].position, Quaternion.identity, 0);
            this.charModel = playerGO.GetComponent<CharModel>();
            if (!PhotonNetwork.offlineMode)
            {
                if (this.charModel.photonView.isMine)
                {
                    this.charModel.photonPlayer = PhotonNetwork.player;
                }
            }
            charModel = this.charModel;
        }

        if (charModel != null)
            photonView.RPC("RPCRequestTeam", PhotonTargets.MasterClient, charModel.photonView.viewID);
    }

    /// <summary>
    /// Runs on the master. The slot ID is the owner's UserId for humans and the view ID as text for
    /// bots, the same rule GetFormation uses to find who sits in each slot.
    /// </summary>
    [PunRPC]
    private void RPCRequestTeam(int playerViewID)
    {
        CharModel[] allPlayers = FindObjectsOfType<CharModel>();
        CharModel targetPlayer = null;

        for (int i = 0; i < allPlayers.Length; i++)
        {
            if (allPlayers[i].photonView.viewID == playerViewID)
            {
                targetPlayer = allPlayers[i];
                if (!allPlayers[i].isBot)
                {
                    // RequestTeam both picks and reserves the slot, and SetPlayerTeam is buffered
                    // so clients that join later also apply it.
                    photonView.RPC("SetPlayerTeam", PhotonTargets.AllBuffered, RequestTeam(allPlayers, allPlayers[i].photonView.owner.UserId), playerViewID);
                }
                else
                {
                    photonView.RPC("SetPlayerTeam", PhotonTargets.AllBuffered, RequestTeam(allPlayers, playerViewID.ToString()), playerViewID);
                }
            }
        }
        // Every client recounts players and bots and refreshes its matchmaking text after each
        // assignment.
        photonView.RPC("RPCSetupMultiplayerPlayers", PhotonTargets.AllViaServer);
        if (targetPlayer != null)
        {
            // A bot's view is a scene object without an owner: the master, who made it, refreshes once it is named.
            photonView.RPC("RPCRefreshFormation", targetPlayer.isBot ? PhotonNetwork.masterClient : targetPlayer.photonView.owner);
        }
    }

    /// <summary>
    /// In team games both arrays have the same length, so one index walks both. The empty string
    /// marks the slot as free without making it null.
    /// </summary>
    [PunRPC]
    private void RPCRemovePlayerTeam(string playerUserID)
    {
        for (int i = 0; i < t1Players.Length; i++)
        {
            if (t1Players[i] == playerUserID)
            {
                t1Players[i] = String.Empty;
            }
            if (this.isTeamGame && t2Players[i] == playerUserID)
            {
                t2Players[i] = String.Empty;
            }
        }
    }

    /// <summary>
    /// Team RPCs may arrive, buffered, before this client has created its own hero, so the work is
    /// deferred to a coroutine.
    /// </summary>
    [PunRPC]
    private void SetPlayerTeam(int teamToSet, int playerViewID)
    {
        StartCoroutine(SetPlayerTeamRoutine(teamToSet, playerViewID));
    }

    private IEnumerator SetPlayerTeamRoutine(int teamToSet, int playerViewID)
    {
        // Waiting for the local charModel also gives the FindObjectsOfType search below a chance
        // to see views that are still being created.
        while (charModel == null)
        {
            yield return new WaitForSeconds(0.1f);
        }
        CharModel[] allPlayers = FindObjectsOfType<CharModel>();
        for (int i = 0; i < allPlayers.Length; i++)
        {
            if (allPlayers[i].photonView.viewID == playerViewID)
            {
                // Only the view's owner or the master writes the team, so each character has
                // exactly one local writer plus the master.
                if (allPlayers[i].photonView.isMine || PhotonNetwork.isMasterClient)
                {
                    allPlayers[i].team = teamToSet;

                    // For the local human, the team is also stored on the Photon player, where
                    // ShowResultsScreen reads it with GetTeam.
                    if (allPlayers[i].photonView.isMine && !allPlayers[i].isBot)
                    {
                        PhotonNetwork.player.SetTeam(teamToSet);
                    }
                }
            }
        }
    }

    /// <summary>
    ///  return team
    /// </summary>
    private int RequestTeam(CharModel[] allPlayers, string playerID)
    {
        // 99 means no free slot was found and is returned as-is.
        int teamToSet = 99;

        // A player who already holds a slot keeps it. In free-for-all the team is slot index plus
        // one, so slot 0 is team 1.
        for (int i = 0; i < t1Players.Length; i++)
        {
            if (t1Players[i] == playerID)
            {
                Debug.Log("Player team already set");
                return isTeamGame ? 1 : i + 1;
            }
            if (isTeamGame && t2Players[i] == playerID)
            {
                Debug.Log("Player team already set");
                return 2;
            }
        }

        // Team 1 fills first, then team 2. For example, with two slots per team, the first two
        // requests get team 1 and the next two get team 2.
        if (isTeamGame)
        {
            for (int i = 0; i < t1Players.Length; i++)
            {
                if (t1Players[i] != null)
                {
                    if (t1Players[i].Length < 1)
                    {
                        t1Players[i] = playerID;
                        teamToSet = 1;
                        photonView.RPC("AddItemToStructure", PhotonTargets.AllBuffered, 1, i, playerID);
                        break;
                    }
                }
                else
                {
                    t1Players[i] = playerID;
                    teamToSet = 1;
                    photonView.RPC("AddItemToStructure", PhotonTargets.AllBuffered, 1, i, playerID);
                    break;
                }
            }

            // Team 2 is searched only when every team 1 slot is taken.
            if (teamToSet == 99)
            {
                for (int i = 0; i < t2Players.Length; i++)
                {
                    if (t2Players[i] != null)
                    {
                        if (t2Players[i].Length < 1)
                        {
                            teamToSet = 2;
                            t2Players[i] = playerID;
                            photonView.RPC("AddItemToStructure", PhotonTargets.AllBuffered, 2, i, playerID);
                            break;
                        }
                    }
                    else
                    {
                        t2Players[i] = playerID;
                        teamToSet = 2;
                        photonView.RPC("AddItemToStructure", PhotonTargets.AllBuffered, 2, i, playerID);
                        break;
                    }
                }
            }
        }
        else
        {
            // Free-for-all picks a free slot in random order. For example, with four slots, if
            // shuffled index 2 is the first free one, the player gets team 3.
            System.Random r = new System.Random();
            var array = Enumerable.Range(0, t1Players.Length).OrderBy(x => r.Next());

            foreach (int i in array)
            {
                if (t1Players[i] != null)
                {
                    if (t1Players[i].Length < 1)
                    {
                        t1Players[i] = playerID;
                        teamToSet = i + 1;
                        photonView.RPC("AddItemToStructure", PhotonTargets.AllBuffered, 1, i, playerID);
                        break;
                    }
                }
                else
                {
                    t1Players[i] = playerID;
                    teamToSet = i + 1;
                    photonView.RPC("AddItemToStructure", PhotonTargets.AllBuffered, 1, i, playerID);
                    break;
                }
            }
        }

        // Every reservation above has already been mirrored to all clients with a buffered
        // AddItemToStructure.
        return teamToSet;
    }

    /// <summary>
    /// Client-side mirror of a slot write made by the master. Writes to a missing array or an
    /// out-of-range index are ignored.
    /// </summary>
    [PunRPC]
    private void AddItemToStructure(int teamID, int index, string userID)
    {
        string[] teamPlayers = teamID == 1 ? t1Players : t2Players;
        if (teamPlayers == null || index < 0 || index >= teamPlayers.Length)
        {
            return;
        }

        if (teamID == 1)
        {
            t1Players[index] = userID;
        }
        else
        {
            t2Players[index] = userID;
        }

    }

    [PunRPC]
    private void RPCRefreshFormation()
    {
        StartCoroutine(RefreshFormationWithDelay());
    }

    private IEnumerator RefreshFormationWithDelay()
    {
        // The half-second delay gives pending destroys and team RPCs time to land before the
        // formation is rebuilt.
        yield return new WaitForSeconds(0.5f);

        RefreshSingleTeamFormation();
    }

    /// <summary>
    /// The "n / target" text counts every CharModel in the scene, bots included.
    /// </summary>
    private void RefreshMatchmakingScreenValue()
    {
        CharModel[] allPlayers = FindObjectsOfType<CharModel>();
        matchmakingScreen.ChangeMatchmaking(allPlayers.Length + " / " + playersCountToFind.ToString());
        RefreshTeamFormationUI(allPlayers.Length + " / " + playersCountToFind.ToString());
    }

    [PunRPC]
    private void RPCSetupMultiplayerPlayers()
    {
        MatchFSM.SetupMultiplayerPlayer();
        multiplayerBotHandler.RefreshBots();
        RefreshMatchmakingScreenValue();
    }

    /// <summary>
    /// Hooks the HUD, camera and UI to the local hero. StartMatchTimer is subscribed here, so the
    /// timer only runs once the match start event fires after this setup.
    /// </summary>
    private void SetupUI(CharModel model)
    {
        FindObjectOfType<HudManager>().SetupHud(this.charModel);

        cameraSmoothFollow.SetTarget(this.charModel.gameObject.transform);
        cameraSmoothFollow.GetComponent<ClearSight>().enabled = true;
        // The subscription is added on every call, so calling SetupUI twice would start the timer
        // twice.
        MatchFSM.OnMatchStarted += StartMatchTimer;

        multiplayerUI.SetupEvents(this.charModel);

        if (Singleton<Modals>.Instance.onLoadEnded != null)
        {
            Singleton<Modals>.Instance.onLoadEnded();
        }
    }

    // Check Player Count

    IEnumerator CheckPlayerCount()
    {
        // Only the master does the work below; other clients wait here until they become master or
        // return once the match has started.
        bool checkPlayerOver = false;

        while (!PhotonNetwork.isMasterClient)
        {
            yield return new WaitForSeconds(1f);
        }
        if (MatchFSM.state == MatchState.STARTED)
        {
            yield break;
        }

        // First phase: wait while the room is open. BotTimerRoutine, TimedDestroyRoom or the
        // full-room check below closes it.
        while (PhotonNetwork.room.IsOpen)
        {
            yield return new WaitForSeconds(1f);

            Debug.Log("ROOM STATUS" + PhotonNetwork.room.IsOpen);

            // This branch is reached when the room was closed during the one-second wait with
            // exactly the target number of players, so no bots are needed.
            if (PhotonNetwork.room.IsOpen == false && PhotonNetwork.room.PlayerCount == playersCountToFind)
            {
                checkPlayerOver = true;
                Debug.Log("Room full of players!");
                PhotonNetwork.room.IsOpen = false;
            }
        }

        if (MatchFSM.state == MatchState.STARTED)
        {
            yield break;
        }
        // Second phase: add at most one bot per pass while humans plus bots are below the target,
        // until the slots or the character count are full.
        while (!checkPlayerOver)
        {
            // For example, with a target of 4, two humans and one bot give 3, so one more bot is
            // created.
            if (PhotonNetwork.isMasterClient && (PhotonNetwork.room.PlayerCount + multiplayerBotHandler.bots.Length < playersCountToFind))
            {
                CreatePlayerObject(true);
                yield return new WaitForEndOfFrame();
            }

            // Team games are full when each team's filled slots reach half the target;
            // free-for-all counts characters in the scene.
            if (isTeamGame)
            {
                if (playersCountInT1 >= playersCountToFind / 2
                    && playersCountInT2 >= playersCountToFind / 2)
                {
                    checkPlayerOver = true;
                }
            }
            else
            {
                CharModel[] allPlayers = FindObjectsOfType<CharModel>();
                if (allPlayers.Length >= playersCountToFind)
                {
                    checkPlayerOver = true;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        // Checked again in case this client lost the master role or the match started during the
        // loops above.
        while (!PhotonNetwork.isMasterClient && MatchFSM.state != MatchState.STARTED)
        {
            yield return new WaitForSeconds(1f);
        }
        if (MatchFSM.state == MatchState.STARTED)
        {
            yield break;
        }

        CharModel[] players = FindObjectsOfType<CharModel>();

        if (PhotonNetwork.isMasterClient)
        {
            int totalPlayers = players.Length;

            // In split-spawn free-for-all, players[i] is sent team i, so teams become 0-based
            // spawn indexes. For example, players[2] gets team 2 and uses teamSpawns[2]. The
            // shuffle only changes the order in which the RPCs go out.
            System.Random r = new System.Random();
            var array = Enumerable.Range(0, totalPlayers).OrderBy(x => r.Next());

            foreach (int i in array)
            {
                Console.WriteLine(i);

                if (isSplitSpawn && !isTeamGame)
                {
                    photonView.RPC("SetPlayerTeam", PhotonTargets.AllBufferedViaServer, i, players[i].photonView.viewID);
                }
            }
            // Bots are positioned here by the master, because RPCSetSetupPlayerPosition only moves
            // each client's own playerGO.
            for (int x = 0; x < totalPlayers; x++)
            {
                if (players[x].isBot == true)
                {
                    BotControl control = players[x].GetComponent<BotControl>();
                    control.spawnHandler = this.spawnHandler;
                    control.SetToSpawnPosition();
                }
            }

            // The countdown and spawn placement go through the server, so every client, the master
            // included, receives them in the same order.
            photonView.RPC("RPCStartCountdown", PhotonTargets.AllViaServer);

            photonView.RPC("RPCSetSetupPlayerPosition", PhotonTargets.AllViaServer, false);
        }
        yield break;
    }

    /// <summary>
    /// RPC para setar estados globalmente
    /// </summary>
    /// <param name="state"></param>
    [PunRPC]
    public void SetState(int state)
    {
        Debug.Log("RPC STATE " + (MatchState)state);
        MatchFSM.ChangeState((MatchState)state);
    }

    [PunRPC]
    private void RPCStartCountdown()
    {
        StartCoroutine(StartCountdownRoutine());
    }

    /// <summary>
    /// WaitForSecondsRealtime ignores Time.timeScale, so the countdown timing holds even if time is
    /// scaled.
    /// </summary>
    private IEnumerator StartCountdownRoutine()
    {
        matchmakingScreen.gameObject.SetActive(false);
        yield return new WaitForSecondsRealtime(1f);
        multiplayerUI.DisableSearchPanel();
        startUI.StartCountdown();
        yield return new WaitForSecondsRealtime(6f);

        // The master goes on at once; other clients wait until the state becomes STARTED. Each
        // client that gets past this loop sends RUNNING.
        while (MatchFSM.state != MatchState.STARTED && !PhotonNetwork.isMasterClient)
        {
            yield return new WaitForSeconds(1f);
        }

        photonView.RPC("SetState", PhotonTargets.AllBufferedViaServer, (int)MatchState.RUNNING);
    }

    [PunRPC]
    private void RPCSetSetupPlayerPosition(bool isRespawn = false)
    {
        // Left at the zero vector when the team has no spawn, so that hero is moved to the origin.
        Vector3 spawnPosition = new Vector3();

        // The team is read here, so the spawn depends on SetPlayerTeam having run on this client
        // first.
        if (!spawned)
        {
            int teamID = charModel.team;
            // Split spawn uses team as a direct spawn index, so valid teams run from 0 to
            // teamSpawns.Length minus 1.
            if (isSplitSpawn)
            {
                if (teamID < spawnHandler.teamSpawns.Length)
                {
                    spawnPosition = new Vector3(spawnHandler.teamSpawns[teamID].position.x,
                                                     0.8f,
                                                     spawnHandler.teamSpawns[teamID].position.z);
                }
                else
                {
                    Debug.LogError("ALGUM JOGADOR ENTROU COM O ID MAIOR DO QUE A QUANTIDADE DE SPAWN " + teamID);
                }
            }
            else
            {
                // The integer overload of UnityEngine.Random.Range excludes its maximum, so each
                // offset is -1 or 0.
                spawnPosition = new Vector3(spawnHandler.teamSpawns[teamID].position.x + UnityEngine.Random.Range(-1, 1),
                                                     0.8f,
                                                     spawnHandler.teamSpawns[teamID].position.z + UnityEngine.Random.Range(-1, 1));
            }
            playerGO.GetComponent<CharControler>().ChangePosition(spawnPosition);
            spawned = true;
        }
        // A respawn moves the hero to a random spawn from SpawnHandler, not its team spawn.
        if (respawnOnDeath)
        {
            if (isRespawn)
            {
                Transform randomPlayerSpawn = spawnHandler.GetRandomSpawn();
                playerGO.GetComponent<CharControler>().ChangePosition(randomPlayerSpawn.position);
            }
        }
        else
        {
            // Without respawn on death, onDeathOver fires on every call, including the first
            // placement, where isRespawn is false.
            if (onDeathOver != null)
                onDeathOver.Invoke(true);
        }
    }

    /// <summary>
    /// ativar para respawn
    /// </summary>
    public void RespawnPlayer()
    {
        // Runs locally only and moves this client's own hero.
        RPCSetSetupPlayerPosition(true);
        // The onRespawn callback is raised only for the owner's human hero, not for bots.
        if (charModel.photonView.isMine && respawnOnDeath && !charModel.isBot)
            charModel.onRespawn(charModel);
    }

    /// <summary>
    /// Returns once the match has ENDED. The achievement checks run only on the client that calls
    /// this, selected by modeName.
    /// </summary>
    public void SetupWinner(int _team, int _winExp, int _winGold, string modeName)
    {
        Debug.Log("SETUP WINNER: " + _team + " " + MatchFSM.state);
        if (MatchFSM.state == MatchState.ENDED)
            return;

        photonView.RPC("RPCSetupWinner", PhotonTargets.AllBufferedViaServer, _team, _winExp, _winGold);

        if (modeName == "1x1")
        {
            Debug.Log(modeName);
            GameServicesCheck.CheckWin1x1Achievement();
        }
        if (modeName == "2x2")
        {
            Debug.Log(modeName);
            GameServicesCheck.CheckWin2x2Achievement();
        }
    }

    [PunRPC]
    private void RPCSetupWinner(int _team, int _winEXP, int _winGold)
    {
        // The result is applied once per client, even though the RPC is buffered.
        if (hasEnded)
            return;
        hasEnded = true;
        // Victory or defeat is decided by the local hero's team. Only a victory sends the kill
        // count from the custom properties set in Start.
        if (_team == charModel.team)
        {
            multiplayerUI.StartVictory(_winGold, _winEXP);
            SaveAnalytics("MATCH_VICTORY");
            int kills = (int)PhotonNetwork.player.CustomProperties["Kills"];
            DataModels.MatchData.SendMatchResult(kills);
        }
        else
        {
            multiplayerUI.StartDefeat(0, Singleton<MetaData>.Instance.defeatEXP);
            SaveAnalytics("MATCH_DEFEAT");
        }

        winnerID = _team;
        MatchFSM.OnMatchStarted -= RefreshPlayer;

        // charModelsList is filled by RefreshPlayer when the match starts. Here, winners are
        // flagged and bot AI and navigation agents are stopped.
        for (int i = 0; i < charModelsList.Count; i++)
        {
            if (charModelsList[i].team == winnerID)
            {
                charModelsList[i].winner = true;
            }

            if (charModelsList[i].isBot)
            {
                charModelsList[i].GetComponent<BotControl>().onAI = false;
                charModelsList[i].GetComponent<BotControl>().onMove = false;

                if (charModelsList[i].GetComponent<CharControler>().agent.isActiveAndEnabled)
                    charModelsList[i].GetComponent<CharControler>().agent.isStopped = true;
            }
        }
        MatchFSM.ChangeState(MatchState.ENDED);

        GameServicesCheck.SendAllScores();
    }

    void StartMatchTimer()
    {
        if (isTimed)
            StartCoroutine(MatchTimer());
    }

    /// <summary>
    /// The master sends gameTime minus 1 once per real second. For example, matchDuration 20 sends
    /// 19, 18 and so on down to 0. The loop ends when MatchFSM.gameTime, updated through
    /// RPCChangeTime, falls below zero.
    /// </summary>
    IEnumerator MatchTimer()
    {
        Debug.Log("STARTING TIMER");
        while (MatchFSM.gameTime >= 0)
        {
            if (PhotonNetwork.isMasterClient)
            {
                int gameTime = MatchFSM.gameTime - 1;
                photonView.RPC("RPCChangeTime", PhotonTargets.AllViaServer, gameTime);
            }

            yield return new WaitForSecondsRealtime(1);
        }
    }

    [PunRPC]
    void RPCChangeTime(int time)
    {
        if (MatchFSM.state == MatchState.ENDED)
            return;

        // onTimeout fires on each tick at or below zero that arrives before the state is ENDED.
        if (time <= 0 && onTimeout != null)
        {
            onTimeout();
        }
        MatchFSM.SetGameTime(time);
    }

    private void RefreshPlayer()
    {
        CharModel[] allCharModels = FindObjectsOfType<CharModel>();

        // The list is rebuilt from the scene, and the Contains check keeps each model once.
        charModelsList = new List<CharModel>();

        for (int i = 0; i < allCharModels.Length; i++)
        {
            if (!charModelsList.Contains(allCharModels[i]))
                charModelsList.Add(allCharModels[i]);
        }
    }

    private void RefreshSingleTeamFormation()
    {
        if (MatchFSM.state == MatchState.STARTED || MatchFSM.state == MatchState.ENDED)
            return;

        RefreshMatchmakingScreenValue();
    }

    private void RefreshTeamFormationUI(string feedbackText)
    {
        if (MatchFSM.state == MatchState.STARTED || MatchFSM.state == MatchState.ENDED)
        {
            return;
        }

        // Free-for-all only uses t1Players; team games show both arrays.
        string[] t1Names, t2Names, t1Heroes, t2Heroes;
        bool[] t1FreeSlots, t2FreeSlots;
        GetFormation(t1Players, out t1Names, out t1Heroes, out t1FreeSlots);
        if (isTeamGame)
        {
            GetFormation(t2Players, out t2Names, out t2Heroes, out t2FreeSlots);
            teamFormationScreen.SetFormationScreen(t1Names, t2Names, modeName, feedbackText, playersCountToFind, t1Heroes, t2Heroes, t1FreeSlots, t2FreeSlots);
        }
        else
        {
            teamFormationScreen.SetSoloFormationScreen(t1Names, modeName, feedbackText, t1Heroes, t1FreeSlots);
        }
    }

    /// <summary>
    /// Names and hero skins of a team's slots, from the players whose ids RequestTeam put there; an empty slot is free.
    /// </summary>
    private void GetFormation(string[] teamPlayers, out string[] names, out string[] heroes, out bool[] freeSlots)
    {
        CharModel[] allPlayers = FindObjectsOfType<CharModel>();
        names = new string[teamPlayers.Length];
        heroes = new string[teamPlayers.Length];
        freeSlots = new bool[teamPlayers.Length];
        for (int i = 0; i < teamPlayers.Length; i++)
        {
            string id = teamPlayers[i];
            // A slot matches the bot whose view ID text, or the human whose owner UserId, equals
            // the stored ID. Null or empty slots match nobody.
            CharModel player = allPlayers.FirstOrDefault(p => !string.IsNullOrEmpty(id) && id == (p.isBot ? p.photonView.viewID.ToString() : p.photonView.owner.UserId));
            freeSlots[i] = player == null;
            names[i] = player == null ? string.Empty : player.NickName;
            heroes[i] = player == null ? string.Empty : player.EquippedHeroSkin;
        }
    }

    public void ShowResultsScreen()
    {
        // Each array holds half the target. The local player's team goes in the first set and
        // every other team in the second.
        string[] team1Names = new string[playersCountToFind / 2];
        string[] team2Names = new string[playersCountToFind / 2];
        string[] team1SkinsNames = new string[playersCountToFind / 2];
        string[] team2SkinsNames = new string[playersCountToFind / 2];

        int[] team1Kills = new int[playersCountToFind / 2];
        int[] team2Kills = new int[playersCountToFind / 2];

        int nick1Index = 0, nick2Index = 0;

        int localTeam = PhotonNetwork.player.GetTeam();

        CharModel[] allPlayers = FindObjectsOfType<CharModel>();

        for (int i = 0; i < allPlayers.Length; i++)
        {
            if (allPlayers[i].team == localTeam) //allPlayer is in your team
            {
                // When either half is full the whole loop stops, so any character later in the
                // scan order is left out.
                if (nick1Index >= team1Names.Length)
                    break;

                team1Names[nick1Index] = allPlayers[i].NickName;
                team1SkinsNames[nick1Index] = allPlayers[i].EquippedHeroSkin;
                if (allPlayers[i].isBot)
                {
                    team1Kills[nick1Index] = allPlayers[i].GetComponent<BotControl>().killCount;
                }
                else
                {
                    team1Kills[nick1Index] = (int)allPlayers[i].photonPlayer.CustomProperties["Kills"];
                }
                nick1Index++;
            }
            else
            {
                if (nick2Index >= team2Names.Length)
                    break;

                team2Names[nick2Index] = allPlayers[i].NickName;
                team2SkinsNames[nick2Index] = allPlayers[i].EquippedHeroSkin;
                if (allPlayers[i].isBot)
                {
                    team2Kills[nick2Index] = allPlayers[i].GetComponent<BotControl>().killCount;
                }
                else
                {
                    team2Kills[nick2Index] = (int)allPlayers[i].photonPlayer.CustomProperties["Kills"];
                }
                nick2Index++;
            }
        }
        // RefreshPlayer is unsubscribed here too, so a later start event does not rebuild
        // charModelsList.
        MatchFSM.OnMatchStarted -= RefreshPlayer;
        resultsScreen.SetResultsFormationScreen(team1Names, team2Names, modeName, playersCountToFind, team1SkinsNames, team2SkinsNames, team1Kills, team2Kills, winnerID);
    }

    private void SaveAnalytics(string eventName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // Weapon, weapon skin and hero names are looked up in MetaData by the IDs equipped on the
        // hero and in PlayerData.
        parameters.Add("WEAPON", Singleton<MetaData>.Instance.weapons[charModel.weapon.weaponData.id].GetString("weapon_name"));
        parameters.Add("WEAPON_SKIN", Singleton<MetaData>.Instance.weaponSkin[Singleton<PlayerData>.Instance.equippedWeaponSkin].GetString("skin_name"));
        parameters.Add("CHARACTER", Singleton<MetaData>.Instance.heroes[Singleton<PlayerData>.Instance.equippedHero].GetString("hero_name"));
        Singleton<AnalyticsHandler>.Instance.RegisterEvent(eventName, parameters);
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        // Every bot's view goes to the new master, which then owns the bots that the match logic
        // drives.
        BotControl[] bots = multiplayerBotHandler.bots;

        for (int i = 0; i < bots.Length; i++)
        {
            bots[i].photonView.TransferOwnership(newMasterClient);
        }

    }
}
