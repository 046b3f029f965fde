/*
 * Loads game metadata from GameSparks and keeps it in public fields: weapons, heroes and their
 * skins, daily and match reward settings, campaigns and fame levels. Every request is
 * asynchronous. UpdateMetadataStep counts successful top-level responses and fires onDataLoaded
 * once the count reaches totalUpdateSteps, which UpdateAllMetadata sets to 4 and UpdateRewards
 * sets to 1. The per-item skin requests are sent from inside the weapon and hero callbacks and are
 * not counted, so skins can still be arriving after onDataLoaded fires. UpdateFameLevelMetadata
 * writes requirement levels into the loaded items and expects all four dictionaries to be filled
 * first.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class MetaData : Singleton<MetaData>
{
	/// <summary>
	/// Keyed by each item's _id.$oid string and rebuilt on every successful weapon response.
	/// </summary>
	public Dictionary<string, GSData> weapons;

	/// <summary>
	/// Emptied as soon as UpdateWeaponMetadata is called, then filled by the per-weapon skin
	/// responses.
	/// </summary>
	public Dictionary<string, GSData> weaponSkin;

	public Dictionary<string, GSData> heroes;

	public Dictionary<string, GSData> heroesSkin;

	public List<GSData> levelMetaData;

	/// <summary>
	/// Set by the weapon response or the hero response alone, so it does not mean that all data has
	/// arrived.
	/// </summary>
	public bool dataLoaded;

	public Action onDataLoaded;

	public Action onFameDataLoaded;

	public List<GSData> dailyRewardData;

	public bool requestDailyReward;

	public Action onLevelDataLoaded;

	public int EXPReward1v1;

	public int goldReward1v1;

	public int EXPReward2v2;

	public int goldReward2v2;

	public List<int> goldRewardBR;

	public List<int> EXPRewardBR;

	public int defeatEXP;

	private int updateStep;

	/// <summary>
	/// The initial 3 applies only if a step is counted before UpdateAllMetadata or UpdateRewards
	/// sets the target, for example when UpdateCampaignMetadata is called on its own.
	/// </summary>
	public int totalUpdateSteps = 3;

	private int UpdateMetadataStep
	{
		get
		{
			return this.updateStep;
		}
		set
		{
			// The assigned value is ignored. For UpdateMetadataStep++ the setter just adds one, so
			// each ++ counts as one step. onDataLoaded fires on every step at or past the target,
			// so with a target of 4 a fifth success fires it again.
			this.updateStep++;
			if (this.updateStep >= this.totalUpdateSteps && this.onDataLoaded != null)
			{
				this.onDataLoaded();
			}
		}
	}

	/// <summary>
	/// Four steps: weapons, heroes, rewards and campaigns, each counting once when its top-level
	/// response succeeds. A failing request never counts, so onDataLoaded never fires.
	/// </summary>
	public void UpdateAllMetadata()
	{
		// The counter and target are reset before the four requests go out, and their responses
		// may arrive in any order.
		this.updateStep = 0;
		this.totalUpdateSteps = 4;
		this.UpdateWeaponMetadata();
		this.UpdateHeroesMetadata();
		this.UpdateRewardData();
		this.UpdateCampaignMetadata();
	}

	public void UpdateCampaignMetadata()
	{
		new LogEventRequest().SetEventKey("REQUEST_META_DATA").SetEventAttribute("NAME", "Campaign").Send(delegate (LogEventResponse response)
		{
			if (!response.HasErrors)
			{
				// Campaign data is stored in PlayerData as an array and is not kept here.
				Singleton<PlayerData>.Instance.campaignData = response.ScriptData.GetGSDataList("metaData").ToArray();
				this.UpdateMetadataStep++;
			}
			else
			{
				Debug.Log("Error Loading Campaign Data...");
			}
		});
	}

	public void UpdateRewards()
	{
		// With a target of 1, the reward response alone fires onDataLoaded. Any other success
		// arriving afterwards fires it again, because the counter stays at or above 1.
		this.totalUpdateSteps = 1;
		this.updateStep = 0;
		this.UpdateRewardData();
	}

	public void UpdateWeaponMetadata()
	{
		// Cleared when the method is called rather than in the callback, so the skins stay empty
		// if the weapon request fails.
		weaponSkin = new Dictionary<string, GSData>();
		new LogEventRequest().SetEventKey("REQUEST_WEAPON_DATA").Send(delegate (LogEventResponse response)
		{
			if (!response.HasErrors)
			{
				List<GSData> gsdataList = response.ScriptData.GetGSDataList("weaponData");
				weapons = new Dictionary<string, GSData>();
				for (int i = 0; i < gsdataList.Count; i++)
				{
					string id = gsdataList[i].GetGSData("_id").GetString("$oid");
					weapons.Add(id, gsdataList[i]);

					// One REQUEST_SKINS request is sent per weapon as soon as it is added. A
					// failed skin request only logs a warning.
					new LogEventRequest().SetEventKey("REQUEST_SKINS").SetEventAttribute("TYPE", "WEAPON").SetEventAttribute("ITEM_ID", id).Send(delegate (LogEventResponse metaResponse)
					{
						if (metaResponse.HasErrors)
						{
							Debug.LogWarning("WEAPON SKIN METADATA: " + metaResponse.Errors.GetString("code"));
							return;
						}
						List<GSData> skinList = metaResponse.ScriptData.GetGSDataList("metaData");
						for (int j = 0; j < skinList.Count; j++)
						{
							// Dictionary.Add throws on a repeated skin id, which ends the loop for
							// the rest of that list.
							this.weaponSkin.Add(skinList[j].GetGSData("_id").GetString("$oid"), skinList[j]);
						}
					});
				}
				// The step counts once the skin requests are sent, not when their responses
				// arrive.
				this.UpdateMetadataStep++;
				this.dataLoaded = true;
			}
			else
			{
				Debug.Log("Error Loading Weapon Data...");
			}
		});
	}

	public void UpdateHeroesMetadata()
	{
		heroesSkin = new Dictionary<string, GSData>();
		new LogEventRequest().SetEventKey("REQUEST_META_DATA").SetEventAttribute("NAME", "Hero").Send(delegate (LogEventResponse response)
		{
			if (!response.HasErrors)
			{
				List<GSData> gsdataList = response.ScriptData.GetGSDataList("metaData");
				heroes = new Dictionary<string, GSData>();
				for (int i = 0; i < gsdataList.Count; i++)
				{
					string id = gsdataList[i].GetGSData("_id").GetString("$oid");
					heroes.Add(id, gsdataList[i]);

					new LogEventRequest().SetEventKey("REQUEST_SKINS").SetEventAttribute("TYPE", "HERO").SetEventAttribute("ITEM_ID", id).Send(delegate (LogEventResponse metaResponse)
					{
						if (metaResponse.HasErrors)
						{
							Debug.LogWarning("HERO SKIN METADATA: " + metaResponse.Errors.GetString("code"));
							return;
						}
						List<GSData> skinList = metaResponse.ScriptData.GetGSDataList("metaData");
						for (int j = 0; j < skinList.Count; j++)
						{
							this.heroesSkin.Add(skinList[j].GetGSData("_id").GetString("$oid"), skinList[j]);
						}

						Debug.Log("REQUEST_SKINS");
					});
				}
				this.UpdateMetadataStep++;
				this.dataLoaded = true;
			}
			else
			{
				Debug.Log("Error Loading Weapon Data...");
			}
		});
	}

	public void UpdateRewardData()
	{
		new LogEventRequest().SetEventKey("REQUEST_DAILY_REWARD").Send(delegate (LogEventResponse response)
		{
			if (!response.HasErrors)
			{
				GSData gsdata = response.ScriptData.GetGSData("data");
				this.dailyRewardData = gsdata.GetGSData("properties").GetGSDataList("rewards");
				// requestReward and the five integer properties must be present, because the casts
				// from nullable values throw otherwise.
				this.requestDailyReward = (bool)gsdata.GetBoolean("requestReward");
				int? lastReward = gsdata.GetInt("lastReward");
				this.EXPReward1v1 = (int)gsdata.GetGSData("properties").GetInt("1v1MatchEXPReward");
				this.EXPReward2v2 = (int)gsdata.GetGSData("properties").GetInt("2v2MatchEXPReward");
				this.EXPRewardBR = new List<int>();
				this.EXPRewardBR = gsdata.GetGSData("properties").GetIntList("BattleRoyaleReward");
				this.defeatEXP = (int)gsdata.GetGSData("properties").GetInt("DefeatEXP");
				this.goldReward1v1 = (int)gsdata.GetGSData("properties").GetInt("1v1MatchGoldReward");
				this.goldReward2v2 = (int)gsdata.GetGSData("properties").GetInt("2v2MatchGoldReward");
				this.goldRewardBR = new List<int>();
				this.goldRewardBR = gsdata.GetGSData("properties").GetIntList("BattleRoyaleGoldReward");
				// lastDailyReward in PlayerData is updated only when the server sends lastReward.
				// Otherwise it keeps its previous value.
				if (lastReward != null)
				{
					Singleton<PlayerData>.Instance.lastDailyReward = (int)response.ScriptData.GetGSData("data").GetInt("lastReward");
				}
				this.UpdateMetadataStep++;
			}
			else
			{
				Debug.Log("Error Loading Daily reward Data...");
			}
		});
	}

	public void UpdateFameLevelMetadata()
	{
		// Emptied before the request and left empty if the request fails.
		this.levelMetaData = new List<GSData>();
		new LogEventRequest().SetEventKey("REQUEST_META_DATA").SetEventAttribute("NAME", "FameLevel").Send(delegate (LogEventResponse response)
		{
			if (!response.HasErrors)
			{
				this.levelMetaData = response.ScriptData.GetGSDataList("metaData");
				for (int i = 0; i < this.levelMetaData.Count; i++)
				{
					if (this.levelMetaData[i].ContainsKey("weapon"))
					{
						List<string> weaponIDs = this.levelMetaData[i].GetStringList("weapon");
						for (int j = 0; j < weaponIDs.Count; j++)
						{
							if (this.weapons.ContainsKey(weaponIDs[j]))
							{
								// The fame level is written into the shared GSData entry, so
								// anything holding that weapon's data sees requirement afterwards.
								// Ids that are not loaded are skipped.
								this.weapons[weaponIDs[j]].BaseData.Add("requirement", this.levelMetaData[i].GetInt("level"));
							}
						}
					}
					if (this.levelMetaData[i].ContainsKey("hero"))
					{
						List<string> heroIDs = this.levelMetaData[i].GetStringList("hero");
						for (int k = 0; k < heroIDs.Count; k++)
						{
							if (this.heroes.ContainsKey(heroIDs[k]))
							{
								this.heroes[heroIDs[k]].BaseData.Add("requirement", this.levelMetaData[i].GetInt("level"));
							}
						}
					}
					if (this.levelMetaData[i].ContainsKey("weapon_skin"))
					{
						List<string> weaponSkinIDs = this.levelMetaData[i].GetStringList("weapon_skin");
						for (int l = 0; l < weaponSkinIDs.Count; l++)
						{
							if (this.weaponSkin.ContainsKey(weaponSkinIDs[l]))
							{
								this.weaponSkin[weaponSkinIDs[l]].BaseData.Add("requirement", this.levelMetaData[i].GetInt("level"));
							}
						}
					}
					if (this.levelMetaData[i].ContainsKey("hero_skin"))
					{
						List<string> heroSkinIDs = this.levelMetaData[i].GetStringList("hero_skin");
						for (int m = 0; m < heroSkinIDs.Count; m++)
						{
							if (this.heroesSkin.ContainsKey(heroSkinIDs[m]))
							{
								this.heroesSkin[heroSkinIDs[m]].BaseData.Add("requirement", this.levelMetaData[i].GetInt("level"));
							}
						}
					}
				}
			}
			// This fires on success and on failure alike, so listeners cannot tell from the
			// callback alone whether the levels loaded.
			if (this.onFameDataLoaded != null)
			{
				this.onFameDataLoaded();
			}
		});
	}
}
