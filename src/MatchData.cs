/*
 * Tracks the current match mode, reports each finished match to GameSparks as a MATCH_RESULT
 * event, and reads daily-win counters from server data. SetCurrentMatchType must run before
 * SendMatchResult, because the event carries whatever mode is stored when it is sent.
 */
using static DataModels;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class MatchData
{
	public enum MatchType
	{
		Mode1x1,
		Mode2x2,
		BattleRoyale
	}

	public int DailyWins { get; private set; }

	public long HoursToRefresh { get; private set; }

	public bool HasEarned { get; private set; }

	/// <summary>
	/// Starts as Mode1x1, the enum's first value, until SetCurrentMatchType runs.
	/// </summary>
	private MatchData.MatchType currentMatchType;

	public void SetCurrentMatchType(int modeId)
	{
		switch (modeId)
		{
			case 1:
				this.currentMatchType = MatchData.MatchType.Mode1x1;
				break;
			case 2:
				this.currentMatchType = MatchData.MatchType.Mode2x2;
				break;
			case 3:
				this.currentMatchType = MatchData.MatchType.BattleRoyale;
				break;
			// Any other id, such as 0 or 4, falls back to Mode1x1 and is reported as a 1x1 match.
			default:
				this.currentMatchType = MatchData.MatchType.Mode1x1;
				break;
		}
		Debug.Log(this.currentMatchType.ToString());
	}

	public void SendMatchResult(int killCount)
	{
		// matchType is sent as the enum name, for example "BattleRoyale" after
		// SetCurrentMatchType(3), not as the numeric id.
		new LogEventRequest().SetEventKey("MATCH_RESULT").SetEventAttribute("killCount", killCount).SetEventAttribute("matchType", this.currentMatchType.ToString()).Send(delegate (LogEventResponse x)
		{
			if (x.HasErrors)
			{
				Debug.Log("<color=red>ERROR:</color> " + x.JSONString);
				return;
			}
			Debug.Log("<color=cyan>MATCH_RESULT - SUCCESS:</color> " + x.JSONString);
			DailyQuests.FromGSData("playerData", x.ScriptData);
		});
	}

	public void FromGSData(string key, GSData gsData)
	{
		Debug.Log(gsData.JSON);
		// Without dailyWins nothing changes. Below, each property is overwritten only when its
		// field is present, so a missing field keeps its last value.
		if (!gsData.GetGSData(key).ContainsKey("dailyWins"))
		{
			return;
		}
		if (gsData.GetGSData(key).GetGSData("dailyWins").GetInt("wins") != null)
		{
			this.DailyWins = gsData.GetGSData(key).GetGSData("dailyWins").GetInt("wins").Value;
		}
		if (gsData.GetGSData(key).GetGSData("dailyWins").GetBoolean("hasEarned") != null)
		{
			this.HasEarned = gsData.GetGSData(key).GetGSData("dailyWins").GetBoolean("hasEarned").Value;
		}
		if (gsData.GetGSData(key).GetGSData("dailyWins").GetLong("timeToRefresh") != null)
		{
			this.HoursToRefresh = gsData.GetGSData(key).GetGSData("dailyWins").GetLong("timeToRefresh").Value;
		}
	}
}
