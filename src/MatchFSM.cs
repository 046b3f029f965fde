/*
 * Holds match-wide static state shared by the scene scripts: the current phase, game time, local
 * player, player-to-character map and pause flag. Each change is broadcast through static
 * delegates. ChangeState fires the start or end handlers only when the phase actually changes, and
 * it stores the new state after they run.
 */
using GameSparks.Core;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum MatchState
{
    WAITING,
    /// <summary>
    /// INITIAL and RUNNING are aliases that share the values of WAITING and STARTED.
    /// </summary>
    INITIAL = WAITING,
    STARTED,
    RUNNING = STARTED,
    ENDED
}
public static class MatchFSM
{
    public static System.Action
        OnMatchStarted = null,
        OnMatchEnded;

    public static MatchState state;
    public static int gameTime;
    public static System.Action<int> onGameTimeCount;
    public static CharModel localPlayer;
    public static Dictionary<PhotonPlayer, CharModel> players;
    public static bool searchFriends;

    private static bool _isPaused = false;
    public static bool IsPaused
    {
        get { return _isPaused; }
        // Each assignment notifies OnMatchPause, even when the value is unchanged.
        set
        {
            _isPaused = value;
            OnMatchPause?.Invoke(_isPaused);
        }
    }
    public static System.Action<bool> OnMatchPause;


    public static void ChangeState(MatchState m_state)
    {
        switch (m_state)
        {
            case MatchState.ENDED:
                // Handlers run before state is assigned below, so during the callbacks state still
                // holds the previous phase.
                if (OnMatchEnded != null && state != MatchState.ENDED)
                {
                    OnMatchEnded();
                }
                break;
            case MatchState.STARTED:
                if (OnMatchStarted != null && state != MatchState.STARTED)
                {
                    OnMatchStarted();
                }
                break;
            default:
                break;
        }
        state = m_state;
    }

    public static void Reset()
    {
        onGameTimeCount = null;
        state = MatchState.WAITING;
        OnMatchStarted = null;
        OnMatchEnded = null;
    }

    public static void SetGameTime(int value)
    {
        gameTime = value;
        onGameTimeCount?.Invoke(gameTime);
    }

    public static void SetupMultiplayerPlayer()
    {
        // Matches each room player to the scene character whose photonPlayer has the same ID. The
        // first match found is kept, and players without a character are left out.
        players = new Dictionary<PhotonPlayer, CharModel>();
        var chars = GameObject.FindObjectsOfType<CharModel>();
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (chars.Any())
            {
                for (int j = 0; j < chars.Length; j++)
                {
                    if (chars[j].photonPlayer != null)
                    {
                        if (chars[j].photonPlayer.ID == PhotonNetwork.playerList[i].ID)
                        {
                            if (!players.ContainsKey(PhotonNetwork.playerList[i]))
                            {
                                players.Add(PhotonNetwork.playerList[i], chars[j]);
                            }
                        }
                    }
                }
            }
        }
    }


    public static void ChangeMasterClientifAvailble()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        if (PhotonNetwork.room.PlayerCount <= 1)
        {
            return;
        }
        // Hands the master role to the next player in the room, only when this client is master
        // and someone else is present.
        PhotonNetwork.SetMasterClient(PhotonNetwork.masterClient.GetNext());
    }
}
