/*
 * Runs a two-team boss assault match on top of MultiplayerMatch: when a boss dies the other team
 * wins, and on timeout the boss with more hp decides the winner. Start hooks into
 * MultiplayerMatch's timeout, MatchFSM's match start event and both bosses' death events, then
 * after 0.1s builds the kill counters and icons and reads rewards from MetaData by DMType. Awake's
 * handler runs on match start and declares one side the winner when the other has no players or
 * bots. Winners are paid the reward plus defeatEXP, and OnDestroy clears the static MatchFSM
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BossAssault : MonoBehaviour
{
    /// <summary>
    /// Picks whether the 1v1 or the 2v2 reward values from MetaData are used.
    /// </summary>
    public enum DMType { x1, x2 }
    public DMType type;

    public MultiplayerUI ui;
    PhotonView photonView;

    MultiplayerMatch multiplayerMatch;

    /// <summary>
    /// Keyed by team 0, 1 and 2, all starting at 0 in Start; UpdateUI shows remaining kills as
    /// killToEnd minus these counts.
    /// </summary>
    public Dictionary<int, int> teamKills;

    /// <summary>
    /// Number of kill icons built per team, and the total that UpdateUI subtracts kills from.
    /// </summary>
    public int killToEnd;

    public bool isFreeForAll = false;
    Action onKill;

    int rewardEXP = 0;
    int goldReward = 0;
    int defeatEXP;

    /// <summary>
    /// Two entries are expected: both death events go to BossKilled, and OnTimeout compares index 0
    /// against index 1.
    /// </summary>
    public Health[] bossHealth;

    int[] neutralKill = new int[2];

    /// <summary>
    /// Start adds StartMatch after this handler.
    /// </summary>
    void Awake()
    {
        MatchFSM.OnMatchStarted += OnPhotonPlayerDisconnected;
    }

    void OnDestroy()
    {
        // Assigning null drops every subscriber of these static events, not only this object's
        // handlers.
        MatchFSM.OnMatchStarted = null;
        MatchFSM.OnMatchEnded = null;
        MatchFSM.onGameTimeCount = null;
    }

    void OnPhotonPlayerDisconnected()
    {
        Debug.Log("PLAYER LEFT CHECK");

        // Only the master client decides a winner, and only while the match state is STARTED.
        if (!PhotonNetwork.isMasterClient || MatchFSM.state != MatchState.STARTED)
            return;

        int team1Count = 0;
        int team2Count = 0;

        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            // Any player whose team is not 1 counts toward team 2.
            if (PhotonNetwork.playerList[i].GetTeam() == 1)
                team1Count++;
            else
                team2Count++;
        }

        BotControl[] bots = multiplayerMatch.multiplayerBotHandler.bots;
        for (int i = 0; i < bots.Length; i++)
        {
            // Bots on neither team 1 nor team 2 are not counted.
            if (bots[i].charModel.team == 1)
                team1Count++;
            else if (bots[i].charModel.team == 2)
                team2Count++;
        }

        // When both counts are zero this branch runs first, so team 2 wins.
        if (team1Count == 0)
        {
            if (type == DMType.x1)
                multiplayerMatch.SetupWinner(2, MetaData.Instance.EXPReward1v1 + MetaData.Instance.defeatEXP, MetaData.Instance.goldReward1v1, "1x1");
            else
                multiplayerMatch.SetupWinner(2, MetaData.Instance.EXPReward2v2 + MetaData.Instance.defeatEXP, MetaData.Instance.goldReward2v2, "2x2");
        }
        else if (team2Count == 0)
        {
            if (type == DMType.x1)
                multiplayerMatch.SetupWinner(1, MetaData.Instance.EXPReward1v1 + MetaData.Instance.defeatEXP, MetaData.Instance.goldReward1v1, "1x1");
            else
                multiplayerMatch.SetupWinner(1, MetaData.Instance.EXPReward2v2 + MetaData.Instance.defeatEXP, MetaData.Instance.goldReward2v2, "2x2");
        }
    }

    IEnumerator Start()
    {
        multiplayerMatch = FindObjectOfType<MultiplayerMatch>();
        multiplayerMatch.onTimeout += OnTimeout;
        MatchFSM.OnMatchStarted += StartMatch;
        bossHealth[0].onDeathHealth += BossKilled;
        bossHealth[1].onDeathHealth += BossKilled;

        // The subscriptions above take effect at once, but everything below waits 0.1s; until then
        // rewardEXP and goldReward are 0 and teamKills is null.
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
                rewardEXP = MetaData.Instance.EXPReward1v1;
                goldReward = MetaData.Instance.goldReward1v1;
                break;
            case DMType.x2:
                rewardEXP = MetaData.Instance.EXPReward2v2;
                goldReward = MetaData.Instance.goldReward2v2;
                break;
        }

        defeatEXP = MetaData.Instance.defeatEXP;
    }

    void SetupKillCounter()
    {
        List<Image> team1Feedbacks = new List<Image>();
        List<Image> team2Feedbacks = new List<Image>();

        // One icon per needed kill for each team; a killToEnd of 0 or less leaves both arrays
        // empty.
        for (int i = 0; i < killToEnd; i++)
        {
            GameObject team1Feedback = Instantiate(ui.killFeedbackPrefab, ui.killFeedbackT1Grid.transform);
            team1Feedbacks.Add(team1Feedback.GetComponent<Image>());

            GameObject team2Feedback = Instantiate(ui.killFeedbackPrefab, ui.killFeedbackT2Grid.transform);
            team2Feedbacks.Add(team2Feedback.GetComponent<Image>());
        }

        ui.t1KillFeedbacks = team1Feedbacks.ToArray();
        ui.t2KillFeedbacks = team2Feedbacks.ToArray();
    }

    void UpdateUI(string killer, string killed)
    {
        // The last argument is true only when the local player made the kill.
        if (multiplayerMatch.charModel.NickName == killer)
            ui.AddKill(killer, killed, true);
        else
            ui.AddKill(killer, killed, false);

        if (!isFreeForAll && teamKills.ContainsKey(1) && teamKills.ContainsKey(2))
        {
            // The first number is always the local team's remaining kills and the second the
            // opponent's; e.g. with killToEnd 5, the local team 1 at 2 kills and team 2 at 4, this
            // calls SetKillText(3, 1).
            if (MatchFSM.localPlayer.team == 1)
                ui.SetKillText(killToEnd - teamKills[MatchFSM.localPlayer.team], killToEnd - teamKills[2]);
            else
                ui.SetKillText(killToEnd - teamKills[MatchFSM.localPlayer.team], killToEnd - teamKills[1]);
        }

        ui.SetBottomText(killer + " matou " + killed);
    }
      
    private void StartMatch()
    {
        StartCoroutine(StartMatchRoutine());
    }

    


    IEnumerator StartMatchRoutine() {
        yield return new WaitForSeconds(0.1f);

        MatchFSM.SetupMultiplayerPlayer();
        ui.SetKillText(5, 5);

        if (AccountData.Instance.level >= 5)
        {
            // defeatEXP is negative, so this charges the stake as fame; winners' rewards add
            // defeatEXP as well.
            CurrencyManager.Instance.ConsumeCurrency(defeatEXP * -1, CurrencyType.FAME);
        }
    }


    /// <summary>
    /// The dead boss's team, from its BulletDetect, loses; a boss of any team other than 1 gives team 1 the win.
    /// </summary>
    void BossKilled(Health boss, CharModel killer, bool staged) {
        Debug.Log("BOSS KILLED");

        if (boss.GetComponent<BulletDetect>().myTeam == 1)
            multiplayerMatch.SetupWinner(2, rewardEXP + defeatEXP, goldReward, "BOSS_ASSAULT");
        else
            multiplayerMatch.SetupWinner(1, rewardEXP + defeatEXP, goldReward, "BOSS_ASSAULT");
    }

    void OnTimeout()
    {
        Debug.Log("TIMEOUT CHECKING KILL");

        // A tie passes team 0 to SetupWinner; otherwise more hp left on index 0 gives team 1 the
        // win. With rewardEXP 100 and defeatEXP -20, each call passes 80 EXP.
        if (bossHealth[0].hp == bossHealth[1].hp)
            multiplayerMatch.SetupWinner(0, rewardEXP + defeatEXP, goldReward, "BOSS_ASSAULT");
        else if (bossHealth[0].hp > bossHealth[1].hp)
            multiplayerMatch.SetupWinner(1, rewardEXP + defeatEXP, goldReward, "BOSS_ASSAULT");
        else if (bossHealth[1].hp > bossHealth[0].hp)
            multiplayerMatch.SetupWinner(2, rewardEXP + defeatEXP, goldReward, "BOSS_ASSAULT");
    }
}
