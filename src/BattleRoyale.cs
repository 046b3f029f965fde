/*
 * Runs a battle royale round. When the match starts it starts the gas, sets up the local player
 * and hooks kill and death events on the local player and on every bot. The master client recounts
 * living players after each death, on disconnects and every 3 seconds, and broadcasts the count
 * with a buffered RPC. Each client updates its remaining-players text and ends as winner when the
 * count reaches 1. A local death sets IsDead in the player's custom properties, which the master's
 * count reads, and runs the defeat flow. The gameOver flag lets only the first of the win or loss
 * flows run.
 */
using System;
using System.Collections;
using UnityEngine;
using static DataModels;
using I2.Loc;

public class BattleRoyale : Photon.PunBehaviour {

    public MultiplayerUI ui;

    private PhotonView photonView;
    private MultiplayerMatch multiplayerMatch;
    private SoundScene soundScene;

    System.Action onKill;
    /// <summary>
    /// Players still in the round as last reported: it starts at the room's maximum and is replaced
    /// by each count the master broadcasts.
    /// </summary>
    int playerCount;
    /// <summary>
    /// Final place: 1 on a win, otherwise the value of playerCount when the defeat routine starts.
    /// </summary>
    int placement;
    RoyaleResults resultsScreen;
    GasCloud gasCloud;

    /// <summary>
    /// Set by whichever of WinnerGameOver or LoseMatch runs first, so the other returns early.
    /// </summary>
    bool gameOver;
    /// <summary>
    /// Assigning null clears the shared static match events outright, dropping every handler
    /// subscribed to them and not only this object's.
    /// </summary>
    void OnDestroy()
    {
        MatchFSM.OnMatchStarted = null;
        MatchFSM.OnMatchEnded = null;
        MatchFSM.onGameTimeCount = null;
    }

    IEnumerator Start ()
    {
        soundScene = FindObjectOfType<SoundScene>();
        ui = FindObjectOfType<MultiplayerUI>();
        multiplayerMatch = FindObjectOfType<MultiplayerMatch>();
        resultsScreen = FindObjectOfType<RoyaleResults>();
        gasCloud = FindObjectOfType<GasCloud>();

        // Subscribed before the wait, so a match start raised during the 0.1 s delay is still
        // caught.
        MatchFSM.OnMatchStarted += StartMatch;

        yield return new WaitForSeconds(0.1f);
        // photonView stays null until this point, so no RPC can be sent from this component during
        // the first 0.1 s.
        photonView = gameObject.GetPhotonView();

        playerCount = PhotonNetwork.room.MaxPlayers;
        UpdateUI();
    }

    /// <summary>
    /// StartMatch hooks this on the local player's kill event and on each bot's. A bot killer
    /// counts on its own BotControl. Any other killer counts on this client's own Kills property,
    /// which is read as an int, so the property must already exist; Connect in LoadingScreen sets
    /// it to 0.
    /// </summary>
    public void AddKill(Health killedChar, Health killer)
    {
        var killerModel = killer.GetComponent<CharModel>();

        if (killer.GetComponent<CharModel>().isBot)
        {
            var killerBot = killer.GetComponent<BotControl>();
            killerBot.killCount++;
        }
        else
        {
            int killCount = (int)PhotonNetwork.player.CustomProperties["Kills"];
            killCount++;

            // The updated table goes through SetCustomProperties, which syncs the new count to the
            // room.
            ExitGames.Client.Photon.Hashtable newCustomProperties = PhotonNetwork.player.CustomProperties;
            newCustomProperties["Kills"] = killCount;
            PhotonNetwork.player.SetCustomProperties(newCustomProperties);
        }
       
        Debug.Log("ADDING KILL: " + killerModel.NickName + " " + killedChar.name);
        
    }

    /// <summary>
    /// Runs on every client and adds one entry to the kill feed; isMine marks a kill by this
    /// client's human character.
    /// </summary>
    [PunRPC]
    void RPCReportKill(string text1, string text2, bool isMine)
    {
        ui.AddKill(text1, text2, isMine);
    }

    /// <summary>
    /// One handler for local-player deaths, bot deaths and disconnects. Only the master recounts
    /// and broadcasts the remaining count. Any caller then posts a kill-feed entry when there is a
    /// killer, or when the death is staged.
    /// </summary>
    void PlayerDead(Health killedChar, CharModel killerModel, bool isStaged)
    {
		string attackName = string.Empty;
		string killedName = string.Empty;
		bool isMine = false;
		bool iWasKilled = false;

		if (PhotonNetwork.isMasterClient)
        {
			
            // A player counts as dead once its IsDead property is true, so every listed player
            // needs that property for the cast to work.
            int deadPlayers = 0;
            int livingBots = 0;
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                if ((bool)PhotonNetwork.playerList[i].CustomProperties["IsDead"])
                {
                    deadPlayers++;
                }
            }

			for(int i = 0; i < multiplayerMatch.multiplayerBotHandler.bots.Length; i++)
			{
                if (multiplayerMatch.multiplayerBotHandler.bots[i].charControler != null)
                {
                    if (multiplayerMatch.multiplayerBotHandler.bots[i].charControler.activeChar)
                    {
                        livingBots++;
                    }
                }
			}

            // Adds livingBots, which counts bots whose controller has activeChar set, to the living
            // players.
            int playersRemaining = (PhotonNetwork.room.PlayerCount - deadPlayers) + livingBots;
            Debug.Log("KILLS COUNT TO BATTLE ROYALE: " + PhotonNetwork.room.PlayerCount + " " + deadPlayers + " " + livingBots);

			// Example: 4 players in the room, 2 of them dead and 3 active bots give (4 - 2) + 3 =
			// 5. The RPC is buffered via the server, so clients that join later also receive the
			// counts.
			photonView.RPC ("RPCAddKill", PhotonTargets.AllBufferedViaServer, playersRemaining);
        }

        // Disconnect calls pass no victim and no killer, so they stop after the recount.
        if (killedChar == null && killerModel == null)
            return;

        if (killedChar != null) 
        {
            killedName = killedChar.GetComponent<CharModel>().NickName;
            iWasKilled = killedChar.photonView.isMine;
        }

		if (killerModel != null)
        {            
            // The entry is highlighted only for a kill by this client's human character, not by a
            // bot, even one whose view this client owns.
            isMine = killerModel.photonView.isMine && !killerModel.isBot;
            attackName = killerModel.NickName;
            photonView.RPC("RPCReportKill", PhotonTargets.All, attackName, killedName, isMine);
        }
        else if (isStaged)
        {
            // A staged death with no killer is reported with "Stage" as the attacker and is never
            // highlighted.
            photonView.RPC("RPCReportKill", PhotonTargets.All, "Stage", killedName, false);
        }

    }

    /// <summary>
    /// StartMatch starts this once, and it then loops while the object lives. Every 3 seconds,
    /// whichever client is master at that moment repeats the count from PlayerDead, so the count is
    /// refreshed even when nobody dies.
    /// </summary>
    IEnumerator CheckPlayerCount()
    {        
        while(true)
        {
            yield return new WaitForSeconds(3);

            if (PhotonNetwork.isMasterClient)
            {

                int deadPlayers = 0;
                int livingBots = 0;
                for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
                {
                    if ((bool)PhotonNetwork.playerList[i].CustomProperties["IsDead"])
                    {
                        deadPlayers++;
                    }
                }

                for (int i = 0; i < multiplayerMatch.multiplayerBotHandler.bots.Length; i++)
                {
                    if (multiplayerMatch.multiplayerBotHandler.bots[i].charControler != null)
                    {
                        if (multiplayerMatch.multiplayerBotHandler.bots[i].charControler.activeChar)
                        {
                            livingBots++;
                        }
                    }
                }

                int playersRemaining = (PhotonNetwork.room.PlayerCount - deadPlayers) + livingBots;

                photonView.RPC("RPCAddKill", PhotonTargets.AllBufferedViaServer, playersRemaining);
            }
        }
    }

    /// <summary>
    /// Bot deaths take the same path as the local player's, but without LoseMatch, so they only
    /// change the count and the feed.
    /// </summary>
    void BotDead(Health killedChar, CharModel killerModel, bool isStaged)
    {
        PlayerDead(killedChar, killerModel, isStaged);
    }

    /// <summary>
    /// Receives the master's count on every client. A count of exactly 1 ends the match as a win
    /// for any client that has not already run its defeat flow.
    /// </summary>
    [PunRPC]
    void RPCAddKill(int playersRemaining)
    {
        playerCount = playersRemaining;
        UpdateUI();

        if (playerCount == 1)
        {
            WinnerGameOver();
        }

    }

    void UpdateUI()
    {
        ui.SetCornerText(" " + ScriptLocalization.Get("remainingplayers") + ": " + playerCount);
    }

    /// <summary>
    /// Runs from MatchFSM.OnMatchStarted, and the local player must be set up before its events are
    /// hooked. Delegates run in subscription order, so the local player's death runs LoseMatch
    /// before PlayerDead.
    /// </summary>
    void StartMatch()
    {
        if(gasCloud != null)
        {
            gasCloud.StartGas();
        }

        MatchFSM.SetupMultiplayerPlayer();       

        MatchFSM.localPlayer.health.onDeathHealth += LoseMatch;
        MatchFSM.localPlayer.health.onDeathHealth += PlayerDead;

        MatchFSM.localPlayer.onCharKilled += AddKill;

        // From level 5 up, the negated defeatEXP is passed to ConsumeCurrency at match start;
        // LoseMatchRoutine makes the same call for finishes outside the reward list.
        if (Singleton<AccountData>.Instance.level >= 5)
            Singleton<CurrencyManager>.Instance.ConsumeCurrency(Singleton<MetaData>.Instance.defeatEXP * -1, CurrencyType.FAME);

        StartCoroutine(CheckPlayerCount());

        // Every bot entry needs a charModel with health here, because each one gets the kill hook
        // and a death hook.
        for (int i = 0; i < multiplayerMatch.multiplayerBotHandler.bots.Length; i++)
        {
            multiplayerMatch.multiplayerBotHandler.bots[i].charModel.onCharKilled += AddKill;
            multiplayerMatch.multiplayerBotHandler.bots[i].charModel.health.onDeathHealth += BotDead;
        }
    }

    /// <summary>
    /// Only the local player's kill hook is removed here; the bot hooks and the death hooks stay
    /// attached.
    /// </summary>
    void OnDisable()
    {        
        MatchFSM.localPlayer.onCharKilled -= AddKill;
    }

    /// <summary>
    /// The gameOver flag makes this run at most once per client. It flags the match character as
    /// winner and sets the match to state 2 while the victory routine plays.
    /// </summary>
    void WinnerGameOver()
    {
        if (gameOver)
            return;

        gameOver = true;

        StartCoroutine(WinMatchRoutine());

        multiplayerMatch.charModel.winner = true;
        multiplayerMatch.SetState(2);

        GameServicesCheck.SendAllScores();
    }

    /// <summary>
    /// IsDead is set before the gameOver check, so the master's counts include this player even if
    /// the match has already ended for it.
    /// </summary>
    void LoseMatch(Health killedChar, CharModel killerModel, bool isStaged)
    {
        ExitGames.Client.Photon.Hashtable deadProperties = PhotonNetwork.player.CustomProperties;
        deadProperties["IsDead"] = true;
        PhotonNetwork.player.SetCustomProperties(deadProperties);

        if (gameOver)
            return;

        gameOver = true;

        StartCoroutine(LoseMatchRoutine());       
    }

    /// <summary>
    /// The victory sequence is: sound, 1 s, result sent, victory panel, 3 s, master handed off,
    /// results screen, character moved to (0, -1000, 1000), 1 s, then rewards granted.
    /// </summary>
    IEnumerator WinMatchRoutine()
    {
        AudioManager.PlaySFX(soundScene.victorySound);
        yield return new WaitForSeconds(1);

        placement = 1;
        int killScore = (int)PhotonNetwork.player.CustomProperties["Kills"];
        int killValor = 0;

        GameServicesCheck.CheckWinBattleRoyaleAchievement();

        // Each kill adds 10, so 3 kills give killValor 30 and a fame reward of EXPRewardBR[0] +
        // 30, alongside goldRewardBR[0].
        for (int i = 0; i < killScore; i++)
        {
            killValor += 10;
        }

        DataModels.MatchData.SendMatchResult(killScore);

        ui.victoryPanel.SetActive(true);
        yield return new WaitForSeconds(3);

        MatchFSM.ChangeMasterClientifAvailble();       

        resultsScreen.SetResults(multiplayerMatch.modeName + " VITÓRIA");

        resultsScreen.SetupReward(Singleton<MetaData>.Instance.EXPRewardBR[0] + killValor, Singleton<MetaData>.Instance.goldRewardBR[0]);
        resultsScreen.SetPanelVictory(true);

        MatchFSM.localPlayer.CharControler.ChangePosition(new Vector3(0, -1000, 1000));
        yield return new WaitForSeconds(1);

        Singleton<CurrencyManager>.Instance.GrantCurrency(Singleton<MetaData>.Instance.EXPRewardBR[0] + killValor, CurrencyType.FAME);
        Singleton<CurrencyManager>.Instance.GrantCurrency(Singleton<MetaData>.Instance.goldRewardBR[0], CurrencyType.COIN);

        GameServicesCheck.SendAllScores();
    }

    /// <summary>
    /// Placement is the remaining count when this player died; with 5 left, the player finishes
    /// 5th. Kills add 5 each here instead of 10.
    /// </summary>
    IEnumerator LoseMatchRoutine()
    {
        AudioManager.PlaySFX(soundScene.defeatSound);

        placement = playerCount;
        yield return new WaitForSeconds(1);

        Debug.Log("Placement: " + placement + " " + Singleton<MetaData>.Instance.EXPRewardBR.Count);

        int rewardEXP = 0;
        int rewardGold = 0;
        int killScore = (int)PhotonNetwork.player.CustomProperties["Kills"];
        int killValor = 0;

        for (int i = 0; i < killScore; i++)
        {
            killValor += 5;
        }

        ui.defeatPanel.SetActive(true);
        yield return new WaitForSeconds(3);

        MatchFSM.ChangeMasterClientifAvailble();

        resultsScreen.SetResults(multiplayerMatch.modeName + ScriptLocalization.Get("position") + ": " + placement.ToString());

        Debug.Log(rewardEXP);
        yield return new WaitForSeconds(1);

        // EXPRewardBR is indexed by placement. With 4 entries, placement 3 reads index 3 plus the
        // kill bonus and the matching gold. Placement 4 or more falls to the branches below, where
        // gold stays 0.
        if (placement < Singleton<MetaData>.Instance.EXPRewardBR.Count)
        {
            Singleton<CurrencyManager>.Instance.GrantCurrency(Singleton<MetaData>.Instance.EXPRewardBR[placement] + killValor, CurrencyType.FAME);
            rewardEXP = Singleton<MetaData>.Instance.EXPRewardBR[placement] + killValor;

            Singleton<CurrencyManager>.Instance.GrantCurrency(Singleton<MetaData>.Instance.goldRewardBR[placement], CurrencyType.COIN);
            rewardGold = Singleton<MetaData>.Instance.goldRewardBR[placement];
        }
        else if (Singleton<AccountData>.Instance.level >= 5)
        {
            // From level 5 up, the results show defeatEXP plus the kill bonus; below level 5 they
            // show 0.
            Singleton<CurrencyManager>.Instance.ConsumeCurrency(Singleton<MetaData>.Instance.defeatEXP * -1, CurrencyType.FAME);

            rewardEXP = Singleton<MetaData>.Instance.defeatEXP + killValor;
        }
        else
        {
            rewardEXP = 0;
        }

        resultsScreen.SetPanelVictory(false);
        resultsScreen.SetupReward(rewardEXP, rewardGold);

        GameServicesCheck.SendAllScores();
    }

    /// <summary>
    /// Only the master reacts, and only while the match is running. The leaver no longer counts in
    /// room.PlayerCount, so the recount through PlayerDead updates every client.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        if (PhotonNetwork.isMasterClient && MatchFSM.state == MatchState.STARTED)
        {
            PlayerDead(null, null, true);
        }
    }
}
