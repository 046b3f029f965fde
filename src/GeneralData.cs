/*
 * Fetches the player's data through REQUEST_PLAYER_DATA and passes its playerData section to the
 * daily quests and match models.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

public class GeneralData {
    public void Refresh(Action onRefresh = null) {
        new LogEventRequest().SetEventKey("REQUEST_PLAYER_DATA").Send((x) => {
            // On error neither model changes and onRefresh is not called.
            if (x.HasErrors) {
                Debug.Log("<color=red>ERROR:</color> " + x.JSONString);
                return;
            }
            DataModels.DailyQuests.FromGSData("playerData", x.ScriptData);
            DataModels.MatchData.FromGSData("playerData", x.ScriptData);

            if (onRefresh != null)
                onRefresh();
        });
    }
}
