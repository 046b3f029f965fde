/*
 * Runs a team kill race with one or two players per side, with bots taking part. Kills and stage
 * or self-inflicted deaths are stored in Photon player properties or on the bot. A buffered RPC
 * then makes every client recount both team scores from those counters, refresh the kill UI and
 * check whether a team reached killToEnd. A team's score is its own kills plus the opposing team's
 * stage deaths. The match also ends when a team has nobody left, or on timeout, where the higher
 * score wins and a draw gives team 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeathMatch : PunBehaviour
{
    public enum DMType
    {
        x1,
        x2
    }
    public DMType type;
    public MultiplayerUI ui;
    private PhotonView photonView;
    private MultiplayerMatch multiplayerMatch;
    /// <summary>
    /// Score per team id, rebuilt from scratch in every RPCAddKill; keys 0, 1 and 2 are added
    /// whenever the dictionary is created.
    /// </summary>
    public Dictionary<int, int> teamKills;
    /// <summary>
    /// Score a team needs to win; also the number of kill icons built per team.
    /// </summary>
    public int killToEnd;
    public bool isFreeForAll;
    private System.Action onKill;


    /// <summary>
    /// Rewards cached in Start from MetaData for the current type, used on timeout.
    /// </summary>
    private int rewardEXP;
    private int goldReward;
    private int defeatEXP;

    private int[] neutralKill = new int[2];


    private void Awake()
    {
        // The team-size check also runs when the match starts.
        MatchFSM.OnMatchStarted += OnPhotonPlayerDisconnected;
    }

    private void OnDestroy()
    {
        // Assigning null removes every subscriber, including other objects' handlers, so no
        // handler on this destroyed object can be invoked later.
        MatchFSM.OnMatchStarted = null;
        MatchFSM.OnMatchEnded = null;
        MatchFSM.onGameTimeCount = null;
    }


    private void OnPhotonPlayerDisconnected()
    {
        Debug.Log("PLAYER LEFT CHECK");
        // Only the master client decides a forfeit, and only while the match is running.
        if (PhotonNetwork.isMasterClient && MatchFSM.state == MatchState.STARTED)
        {
            int team1Size = 0;
            int team2Size = 0;
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                // Any human not on team 1 counts toward team 2.
                if (PhotonNetwork.playerList[i].GetTeam() == 1)
                {
                    team1Size++;
                }
                else
                {
                    team2Size++;
                }
            }

            var bots = multiplayerMatch.multiplayerBotHandler.bots;
            for (int i = 0; i < bots.Length; i++)
            {
                // Bots count only when their team is exactly 1 or 2.
                if (bots[i].charModel.team == 1)
                {
                    team1Size++;
                }
                else if (bots[i].charModel.team == 2)
                {
                    team2Size++;
                }
            }

            // An empty team loses, and the other team wins with the match EXP plus defeatEXP and
            // the gold for the current type. If both counts are zero, team 2 wins because team 1
            // is checked first.
            if (team1Size == 0)
            {
                if (type == DMType.x1)
                {
                    multiplayerMatch.SetupWinner(2, Singleton<MetaData>.Instance.EXPReward1v1 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward1v1, "1x1");
                }
                else
                {
                    multiplayerMatch.SetupWinner(2, Singleton<MetaData>.Instance.EXPReward2v2 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward2v2, "2x2");
                }
            }
            else if (team2Size == 0)
            {
                if (type == DMType.x1)
                {
                    multiplayerMatch.SetupWinner(1, Singleton<MetaData>.Instance.EXPReward1v1 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward1v1, "1x1");
                }
                else
                {
                    multiplayerMatch.SetupWinner(1, Singleton<MetaData>.Instance.EXPReward2v2 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward2v2, "2x2");}
            }

        }

    }

    IEnumerator Start()
    {
        multiplayerMatch = FindObjectOfType<MultiplayerMatch>();
        multiplayerMatch.onTimeout += OnTimeout;

        MatchFSM.OnMatchStarted += StartMatch;
        // Setup below waits a tenth of a second, so teamKills and the rewards are not set during
        // the first frames.
        yield return new WaitForSeconds(0.1f);
        photonView = gameObject.GetPhotonView();
        teamKills = new Dictionary<int, int>();
        teamKills.Add(0, 0);
        teamKills.Add(1, 0);
        teamKills.Add(2, 0);
        SetupKillCounter();

        switch (type)
        {
            case DMType.x1:
                rewardEXP = Singleton<MetaData>.Instance.EXPReward1v1;
                goldReward = Singleton<MetaData>.Instance.goldReward1v1;
                break;
            case DMType.x2:
                rewardEXP = Singleton<MetaData>.Instance.EXPReward2v2;
                goldReward = Singleton<MetaData>.Instance.goldReward2v2;
                break;
            default:
                break;
        }
        defeatEXP = Singleton<MetaData>.Instance.defeatEXP;
    }

    /// <summary>
    /// Builds killToEnd icons under each team's grid (killToEnd 5 gives five per team) and hands
    /// the arrays to the UI.
    /// </summary>
    private void SetupKillCounter()
    {
        List<Image> t1 = new List<Image>();
        List<Image> t2 = new List<Image>();
        for (int i = 0; i < killToEnd; i++)
        {
            GameObject instance = Instantiate(ui.killFeedbackPrefab, ui.killFeedbackT1Grid.transform);
            t1.Add(instance.GetComponent<Image>());
            GameObject instance2 = Instantiate(ui.killFeedbackPrefab, ui.killFeedbackT2Grid.transform);
            t2.Add(instance2.GetComponent<Image>());
        }
        ui.t1KillFeedbacks = t1.ToArray();
        ui.t2KillFeedbacks = t2.ToArray();
    }

    [PunRPC]
    void RPCAddKill(string killerName, string killedName, bool isBot)
    {
        Debug.Log("RPC ADD KILL " + killerName + " " + killedName + " " + isBot);
        // Totals are recomputed from the synced counters rather than incremented. A buffered RPC
        // replayed to a late joiner therefore yields the current totals instead of adding again.
        // Keys 0 to 2 are seeded, so the ContainsKey branches below add new keys only for other
        // team ids.
        teamKills = new Dictionary<int, int>();
        teamKills.Add(0, 0);
        teamKills.Add(1, 0);
        teamKills.Add(2, 0);
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            // These casts need Team, Kills and StageDeath to be present as ints on every player.
            int team = (int)PhotonNetwork.playerList[i].CustomProperties["Team"];
            if (!teamKills.ContainsKey(team))
            {
                teamKills.Add(team, (int)PhotonNetwork.playerList[i].CustomProperties["Kills"]);

                if (team == 1)
                {
                    // Stage deaths score for the other side: a team 1 death adds to team 2, and a
                    // death on any other team adds to team 1.
                    teamKills[2] += (int)PhotonNetwork.playerList[i].CustomProperties["StageDeath"];
                }
                else
                {
                    teamKills[1] += (int)PhotonNetwork.playerList[i].CustomProperties["StageDeath"];
                }
            }
            else
            {
                teamKills[team] += (int)PhotonNetwork.playerList[i].CustomProperties["Kills"];

                if (team == 1)
                {
                    teamKills[2] += (int)PhotonNetwork.playerList[i].CustomProperties["StageDeath"];
                }
                else
                {
                    teamKills[1] += (int)PhotonNetwork.playerList[i].CustomProperties["StageDeath"];
                }
            }
        }
        // Bots follow the same rule, using the killCount and stageDeath kept on each BotControl.
        for (int i = 0; i < multiplayerMatch.multiplayerBotHandler.bots.Length; i++)
        {
            var bot = multiplayerMatch.multiplayerBotHandler.bots[i];
            if (!teamKills.ContainsKey(bot.charModel.team))
            {
                teamKills.Add(bot.charModel.team, bot.killCount);

                if (bot.charModel.team == 1)
                {
                    teamKills[2] += bot.stageDeath;
                }
                else
                {
                    teamKills[1] += bot.stageDeath;
                }
            }
            else
            {
                teamKills[bot.charModel.team] += bot.killCount;
                if (bot.charModel.team == 1)
                {
                    teamKills[2] += bot.stageDeath;
                }
                else
                {
                    teamKills[1] += bot.stageDeath;
                }
            }
        }

        // Called directly, so it runs on each client that receives this RPC.
        RPCUpdateUI(killerName, killedName);

        // Example: with killToEnd 5, team 1 players with 3 kills in total and team 2 with 2 stage
        // deaths give team 1 a score of 5 and the win. Team 1 is checked first, so it wins if both
        // teams reach the target in the same recount.
        if (teamKills[1] >= killToEnd)
        {
            if (type == DMType.x1)
                multiplayerMatch.SetupWinner(1, Singleton<MetaData>.Instance.EXPReward1v1 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward1v1, "1x1");
            else
                multiplayerMatch.SetupWinner(1, Singleton<MetaData>.Instance.EXPReward2v2 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward2v2, "2x2");
        }
        else if (teamKills[2] >= killToEnd)
        {
            if (type == DMType.x1)
                multiplayerMatch.SetupWinner(2, Singleton<MetaData>.Instance.EXPReward1v1 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward1v1, "1x1");
            else
                multiplayerMatch.SetupWinner(2, Singleton<MetaData>.Instance.EXPReward2v2 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward2v2, "2x2");
        }
    }

    public void AddKill(Health killedChar, Health killer)
    {
        if (MatchFSM.state == MatchState.ENDED)
        {
            return;
        }
        Debug.Log("Add Kill " + killedChar.name + " " + killer.name);
        CharModel model = killer.GetComponent<CharModel>();
        {
            // Killing oneself is not a kill here; PlayerDead and BotDead record it as a stage
            // death.
            if (killedChar == killer)
            {
                return;
            }
            else
            {
                if (!model.isBot)
                {
                    // A human kill is added to the local player's Kills property, so it credits
                    // the killer only when this runs on the killer's own client.
                    int val = (int)PhotonNetwork.player.CustomProperties["Kills"];
                    val++;
                    ExitGames.Client.Photon.Hashtable hashTable = PhotonNetwork.player.CustomProperties;
                    hashTable["Kills"] = val;
                    // The modified table is sent back so the new count reaches other clients,
                    // where RPCAddKill reads it.
                    PhotonNetwork.player.SetCustomProperties(hashTable);
                }
                else
                {
                    BotControl bot = killer.GetComponent<BotControl>();
                    bot.killCount++;
                }

                // Buffered via the server, so every client, the sender included, runs the recount.
                photonView.RPC("RPCAddKill", PhotonTargets.AllBufferedViaServer, model.NickName, killedChar.GetComponent<CharModel>().NickName, killer.GetComponent<CharModel>().isBot);
            }
        }
    }

    private void AddStageDeath(Health killedChar)
    {
        if (MatchFSM.state == MatchState.ENDED)
        {
            return;
        }
        // Mirrors AddKill: humans store StageDeath in the local player's properties, and bots
        // store it in BotControl.stageDeath.
        CharModel model = killedChar.GetComponent<CharModel>();
        {
            if (!model.isBot)
            {
                int val = (int)PhotonNetwork.player.CustomProperties["StageDeath"];
                val++;
                ExitGames.Client.Photon.Hashtable hashTable = PhotonNetwork.player.CustomProperties;
                hashTable["StageDeath"] = val;
                PhotonNetwork.player.SetCustomProperties(hashTable);
            }
            else
            {
                BotControl bot = model.GetComponent<BotControl>();
                bot.stageDeath++;
            }
        }
    }

    [PunRPC]
    void RPCUpdateUI(string killer, string killed)
    {
        // The local player's own kills are flagged true for the feed.
        if (multiplayerMatch.charModel.NickName == killer)
        {
            ui.AddKill(killer, killed, true);
        }
        else
        {
            ui.AddKill(killer, killed, false);
        }
        if (!isFreeForAll)
        {
            if (teamKills.ContainsKey(1) && teamKills.ContainsKey(2))
            {
                if (MatchFSM.localPlayer.team == 1)
                {
                    // SetKillText gets the kills the local team still needs, then the opponent's.
                    // Example: killToEnd 5 with team 1 at 3 and team 2 at 1 gives (2, 4) for a
                    // team 1 player and (4, 2) for a team 2 player.
                    ui.SetKillText(killToEnd - teamKills[MatchFSM.localPlayer.team], killToEnd - teamKills[2]);
                }
                else
                {
                    ui.SetKillText(killToEnd - teamKills[MatchFSM.localPlayer.team], killToEnd - teamKills[1]);
                }
            }
        }
        ui.SetBottomText(killer + " matou " + killed);
    }
    private void StartMatch()
    {
        StartCoroutine(StartMatchRoutine());
    }
    /// <summary>
    /// Runs on every client when the match starts and wires the kill and death events of the local
    /// player and every bot to the scoring methods.
    /// </summary>
    IEnumerator StartMatchRoutine()
    {
        yield return new WaitForSeconds(0.1f);
        MatchFSM.SetupMultiplayerPlayer();
        MatchFSM.localPlayer.onCharKilled += AddKill;
        ui.SetKillText(5, 5);
        MatchFSM.localPlayer.health.onDeathHealth += PlayerDead;

        // From level 5, the negated defeatEXP is passed to ConsumeCurrency for FAME at match
        // start.
        if (Singleton<AccountData>.Instance.level >= 5)
            Singleton<CurrencyManager>.Instance.ConsumeCurrency(defeatEXP * -1, CurrencyType.FAME);


        for (int i = 0; i < multiplayerMatch.multiplayerBotHandler.bots.Length; i++)
        {
            multiplayerMatch.multiplayerBotHandler.bots[i].charModel.onCharKilled += AddKill;
            multiplayerMatch.multiplayerBotHandler.bots[i].charModel.health.onDeathHealth += BotDead;
        }

        // After three seconds, the forfeit check runs once in case a team started empty.
        yield return new WaitForSeconds(3f);
        OnPhotonPlayerDisconnected();
    }
    /// <summary>
    /// Only stage deaths and self-kills are recorded here; deaths caused by another character reach
    /// AddKill through onCharKilled. Both cases are announced with Stage as the killer name.
    /// </summary>
    private void PlayerDead(Health killedChar, CharModel killerModel, bool isStaged)
    {
        if (isStaged)
        {
            AddStageDeath(killedChar);
            photonView.RPC("RPCAddKill", PhotonTargets.AllBufferedViaServer, "Stage", killedChar.GetComponent<CharModel>().NickName, false);
        }
        else if (killerModel != null && killerModel.health == killedChar)
        {
            AddStageDeath(killedChar);
            photonView.RPC("RPCAddKill", PhotonTargets.AllBufferedViaServer, "Stage", killedChar.GetComponent<CharModel>().NickName, false);
        }
    }

    /// <summary>
    /// Same rule as PlayerDead, for bots.
    /// </summary>
    private void BotDead(Health killedChar, CharModel killerModel, bool isStaged)
    {
        if (isStaged)
        {
            AddStageDeath(killedChar);
            photonView.RPC("RPCAddKill", PhotonTargets.AllBufferedViaServer, "Stage", killedChar.GetComponent<CharModel>().NickName, false);
        }
        else if (killerModel != null && killerModel.health == killedChar)
        {
            AddStageDeath(killedChar);
            photonView.RPC("RPCAddKill", PhotonTargets.AllBufferedViaServer, "Stage", killedChar.GetComponent<CharModel>().NickName, false);
        }
    }

    private void OnTimeout()
    {
        Debug.Log("TIMEOUT CHECKING KILL");
        // A draw passes winner 0; otherwise the higher score wins. Every outcome uses the same
        // cached rewards and label.
        if (teamKills[1] == teamKills[2])
        {
            multiplayerMatch.SetupWinner(0, rewardEXP + defeatEXP, goldReward, "1X1");
        }
        else if (teamKills[2] > teamKills[1])
        {
            multiplayerMatch.SetupWinner(2, rewardEXP + defeatEXP, goldReward, "1X1");
        }
        else if (teamKills[1] > teamKills[2])
        {
            multiplayerMatch.SetupWinner(1, rewardEXP + defeatEXP, goldReward, "1X1");
        }
    }
}
