/*
 * Holds the player's daily quests as read from GameSparks script data. CollectQuestRequest shows a
 * loading modal and sends COLLECT_QUEST for one quest index. On success it rebuilds the quest list
 * from the reply's playerData and refreshes the currency balances. GeneralData's player data
 * refresh also feeds FromGSData.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using System.Linq;

public class DailyQuestsData {
    /// <summary>
    /// Null until the first FromGSData call finds a quests list; the array is replaced as a whole,
    /// never edited in place.
    /// </summary>
    public Quest[] Quests { get; private set; }
    
    /// <summary>
    /// On error the quests stay as they were; the loading modal closes and onRefresh is called
    /// either way.
    /// </summary>
    public void CollectQuestRequest(int index, Action<int> onRefresh = null) {
        Modals.ShowLoading("collectingRewards");
        new LogEventRequest().SetEventKey("COLLECT_QUEST").SetEventAttribute("index", index).Send((x) => {
            if (x.HasErrors) {
                Debug.Log("<color=red>ERROR:</color> " + x.JSONString);
                if (Modals.Instance.onLoadEnded != null)
                    Modals.Instance.onLoadEnded();
                if (onRefresh != null)
                    onRefresh(index);
                return;
            }
            Debug.Log("<color=cyan>COLLECT_QUEST - SUCCESS:</color> " + x.JSONString);
            
            FromGSData("playerData", x.ScriptData);
            CurrencyManager.Instance.UpdateCurrency();
            if (Modals.Instance.onLoadEnded != null)
                Modals.Instance.onLoadEnded();

            if (onRefresh != null)
                onRefresh(index);
        });
    }

    public void FromGSData(string key, GSData gsData) {
        // Without a quests entry the method returns early and keeps the current Quests array.
        if (!gsData.GetGSData(key).ContainsKey("quests")) {
            return;
        }

        // Each entry maps to one Quest. A missing int or bool field makes .Value throw before the
        // assignment, leaving Quests unchanged.
        Quests = gsData.GetGSData(key)
            .GetGSDataList("quests")
            .Select(x => new Quest(
                x.GetString("type"),
                x.GetInt("progress").Value,
                x.GetInt("maxProgress").Value,
                x.GetInt("coin").Value,
                x.GetInt("cartridge").Value,
                x.GetBoolean("hasEarned").Value
            )).ToArray();
    }
}

/// <summary>
/// Quest snapshot whose setters are private, so only the constructor sets values.
/// </summary>
public struct Quest
{
    public string Type { get; private set; }
    public int Progress { get; private set; }
    public int MaxProgress { get; private set; }
    public int Coin { get; private set; }
    public int Cartridge { get; private set; }
    public bool HasEarned { get; private set; }

    public Quest(string type, int progress, int maxProgress, int coin, int cartridge, bool hasEarned)
    {
        Type = type;
        Progress = progress;
        MaxProgress = maxProgress;
        Coin = coin;
        Cartridge = cartridge;
        HasEarned = hasEarned;
    }
}
