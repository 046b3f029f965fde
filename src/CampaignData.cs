/*
 * Turns the player's cached campaign records into level descriptions. SetupCampaign copies a
 * campaign's id, name, map resource and level count from the shared PlayerData list, then raises
 * onDataLoaded. GetLevelData combines that record with the player's saved scores and builds a new
 * LevelData on every call. LevelData in turn calls back into GetLevelData to decide whether a
 * level is locked behind other levels.
 */
using System;
using Ez.Pooly;
using UnityEngine;
using UnityEngine.UI;
using GameSparks;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class CampaignData : MonoBehaviour
{
    public string ID;
    public int campaignNumber;
    public string campaignName;
    public string mapResource;

    GSData data;

    public int levelCount;

    public Action onDataLoaded;

    /// <summary>
    /// _id indexes PlayerData's campaignData array, so it must be in range. Listeners run only
    /// after every field has been set, so they can read ID and levelCount.
    /// </summary>
    public void SetupCampaign(int _id)
    {
        campaignNumber = _id;
        this.data = Singleton<PlayerData>.Instance.campaignData[_id];
        ID = data.GetGSData("_id").GetString("$oid");
        campaignName = this.data.GetString("name");
        mapResource = this.data.GetString("map_resource");
        this.levelCount = this.data.GetGSDataList("level").Count;

        if (onDataLoaded != null)
            this.onDataLoaded();

	}


    /// <summary>
    /// Saved scores are keyed by campaign id and level index. The "Score" text must hold at least
    /// three comma-separated booleans, so "True,False,True" gives stars one and three. Without a
    /// save, all three stars are false.
    /// </summary>
    public LevelData GetLevelData(int levelID)
    {
        LevelData levelData = new LevelData();
        PlayerData.LevelQuery levelQuery = new PlayerData.LevelQuery();
        levelQuery.campaignID = ID;
        levelQuery.levelID = levelID;
        GSData scoreData = new GSData();
        if (Singleton<PlayerData>.Instance.savedLevelData.ContainsKey(levelQuery))
        {
            scoreData = Singleton<PlayerData>.Instance.savedLevelData[levelQuery];
            string[] scoreString = scoreData.GetString("Score").Split(',');
            bool[] resultRequirement = {
                Convert.ToBoolean(scoreString[0]),
                Convert.ToBoolean(scoreString[1]),
                Convert.ToBoolean(scoreString[2]),
            };
            levelData.star = resultRequirement;
        }
        else
        {
            levelData.star = new bool[3] { false, false, false };
        }

        GSData level = data.GetGSDataList("level")[levelID];
        levelData.levelName = level.GetString("name");
        levelData.id = levelID;
        // The day, night and nightmare entries must each carry an integer power, because .Value is
        // read directly from the nullable result.
        levelData.dayPower = level.GetGSData("day").GetInt("power").Value;
        levelData.nightPower = level.GetGSData("night").GetInt("power").Value;
        levelData.nightmarePower = level.GetGSData("nightmare").GetInt("power").Value;
        levelData.campaignPrefix = data.GetString("prefix");

        // requirement stays null when the level lists none, and isLocked treats a null requirement
        // as unlocked.
        if (level.ContainsKey("requirement"))
        {
            levelData.requirement = level.GetIntList("requirement").ToArray();
        }


        levelData.campaignID = this.data.GetGSData("_id").GetString("$oid");

        return levelData;
    }
}


[Serializable]
public class LevelData
{
    public int id;
    public int difficultyBeaten;
    public string campaignID;
    public string campaignPrefix;
    public string levelName;
    public bool[] star;
    public int dayPower;
    public int[] dayRewards;
    public int nightPower;
    public int[] nightRewards;
    public int nightmarePower;
    public int[] nightmareReward;
    public int[] requirement;


    /// <summary>
    /// Each requirement is a level index that is rebuilt through GetLevelData. A single unbeaten
    /// prerequisite is enough to lock the level. For example, requirements {0, 2} lock it while
    /// level 2's first star is false.
    /// </summary>
    public bool isLocked(CampaignData campaignData)
    {
        bool isLocked = false;
        if (requirement != null)
        {
            for (int i = 0; i < requirement.Length; i++)
            {
                LevelData leveldata = campaignData.GetLevelData(requirement[i]);
                if (!leveldata.isBeaten())
                {
                    isLocked = true;
                }
            }
        }
        return isLocked;
    }

    /// <summary>
    /// A level counts as beaten once its first star is earned. The other stars are ignored here.
    /// </summary>
    public bool isBeaten()
    {
        return star[0];
    }
}
