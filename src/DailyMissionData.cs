/*
 * Tracks whether the three daily missions are done and whether their rewards are claimed. Start
 * reads the drawn mission IDs and tick counts from PlayerPrefs and marks a reward earned once its
 * ticks reach the mission's total. TakeReward claims one earned reward per call. When all three
 * are claimed it clears progress, and then refreshes the cards through DailyMissions. The reward
 * states are written back to PlayerPrefs on every change, so they survive restarts.
 */
using Ez.Pooly;
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionData : MonoBehaviour
{
    public DailyMissions dailyMissions;
    public string[] missionNames;
    public GameObject warningMission;

    public bool mission1Complete;
    public bool mission2Complete;
    public bool mission3Complete;

    [HideInInspector]
    public int tick1;

    [HideInInspector]
    public int tick2;

    [HideInInspector]
    public int tick3;

    /// <summary>
    /// Each reward field is 0 while unearned, 1 once earned but not claimed, and 2 once claimed;
    /// ResetReward returns all three to 0.
    /// </summary>
    [HideInInspector]
    public int reward1;

    [HideInInspector]
    public int reward2;

    [HideInInspector]
    public int reward3;

    /// <summary>
    /// Mission IDs are 1-based. An ID indexes missionNames directly, but it indexes
    /// dailyMissions.missions at ID - 1.
    /// </summary>
    [HideInInspector]
    public int mission1;

    [HideInInspector]
    public int mission2;

    [HideInInspector]
    public int mission3;


    private void Start()
    {
        mission1 = PlayerPrefs.GetInt("Mission1", 0);
        mission2 = PlayerPrefs.GetInt("Mission2", 0);
        mission3 = PlayerPrefs.GetInt("Mission3", 0);

        // The card reads ticks under the mission's missionName, so missionNames[id] must hold that
        // same string for both places to count the same progress.
        tick1 = PlayerPrefs.GetInt(missionNames[mission1], 0);
        tick2 = PlayerPrefs.GetInt(missionNames[mission2], 0);
        tick3 = PlayerPrefs.GetInt(missionNames[mission3], 0);

        reward1 = PlayerPrefs.GetInt("Reward1", 0);
        reward2 = PlayerPrefs.GetInt("Reward2", 0);
        reward3 = PlayerPrefs.GetInt("Reward3", 0);

        // A mission is complete at tick >= totalTick. For example, with totalTick 5 and tick 5,
        // reward1 goes from 0 to 1, is saved, and the warning badge is shown. On later launches
        // reward1 is already 1, so the badge is not shown again.
        if (tick1 >= dailyMissions.missions[mission1 - 1].totalTick)
        {
            mission1Complete = true;
            if (reward1 == 0)
            {
                reward1 = 1;
                PlayerPrefs.SetInt("Reward1", reward1);
                warningMission.SetActive(true);
            }
        }

        if (tick2 >= dailyMissions.missions[mission2 - 1].totalTick)
        {
            mission2Complete = true;
            if (reward2 == 0)
            {
                reward2 = 1;
                PlayerPrefs.SetInt("Reward2", reward2);
                warningMission.SetActive(true);
            }
        }

        if (tick3 >= dailyMissions.missions[mission3 - 1].totalTick)
        {
            mission3Complete = true;
            if (reward3 == 0)
            {
                reward3 = 1;
                PlayerPrefs.SetInt("Reward3", reward3);
                warningMission.SetActive(true);
            }
        }
    }

    public void TakeReward()
    {
        // Claims the first earned reward in the order 1, 2, 3, one per call. With reward1 and
        // reward3 both at 1, the first call claims mission 1, and the second claims mission 3.
        if (reward1 == 1)
        {
            reward1 = 2;
            PlayerPrefs.SetInt("Reward1", reward1);
            GrantReward(mission1);

            // The popup is hidden and then reopened if another earned reward is still waiting. In
            // the example above it stays open after the first call and closes after the second.
            dailyMissions.popUpReward.SetActive(false);
            if (reward2 == 1) dailyMissions.popUpReward.SetActive(true); 
            if (reward3 == 1) dailyMissions.popUpReward.SetActive(true);
            return;
        }
        else if (reward2 == 1)
        {
            reward2 = 2;
            PlayerPrefs.SetInt("Reward2", reward2);
            GrantReward(mission2);

            dailyMissions.popUpReward.SetActive(false);
            if (reward1 == 1) dailyMissions.popUpReward.SetActive(true);
            if (reward3 == 1) dailyMissions.popUpReward.SetActive(true);
            return;
        }
        else if (reward3 == 1)
        {
            reward3 = 2;
            PlayerPrefs.SetInt("Reward3", reward3);
            GrantReward(mission3);

            dailyMissions.popUpReward.SetActive(false);
            if (reward2 == 1) dailyMissions.popUpReward.SetActive(true);
            if (reward1 == 1) dailyMissions.popUpReward.SetActive(true);
            return;
        }
        else if (reward1 == 2 && reward2 == 2 && reward3 == 2)
        {
            ResetReward();
            dailyMissions.popUpReward.SetActive(false);
        }

        // The early returns above skip this refresh, so the cards are redrawn only on calls that
        // claim nothing.
        dailyMissions.NoShuffleUpdate((mission1-1), (mission2-1), (mission3-1));
    }

    /// <summary>
    /// Pays the coins and cartridges that the claimed mission's card shows.
    /// </summary>
    void GrantReward(int mission)
    {
        CurrencyManager.Instance.GrantCurrency(dailyMissions.missions[mission - 1].reward1, CurrencyType.COIN);
        CurrencyManager.Instance.GrantCurrency(dailyMissions.missions[mission - 1].reward2, CurrencyType.CARTRIDGE);
    }

    public void CheckReward()
    {
        // Opening the reward check clears the badge and shows the popup if any reward is earned
        // but unclaimed.
        warningMission.SetActive(false);

        if (reward1 == 1) dailyMissions.popUpReward.SetActive(true);
        if (reward2 == 1) dailyMissions.popUpReward.SetActive(true);
        if (reward3 == 1) dailyMissions.popUpReward.SetActive(true);
    }

    /// <summary>
    /// Zeroes ticks under the keys of the missions loaded in Start. When ShuffleMissions calls it
    /// before saving new IDs, it clears the old missions' progress.
    /// </summary>
    public void ResetReward()
    {
        tick1 = 0;
        tick2 = 0;
        tick3 = 0;
        PlayerPrefs.SetInt(missionNames[mission1], tick1);
        PlayerPrefs.SetInt(missionNames[mission2], tick2);
        PlayerPrefs.SetInt(missionNames[mission3], tick3);

        reward1 = 0;
        PlayerPrefs.SetInt("Reward1", reward1);
        reward2 = 0;
        PlayerPrefs.SetInt("Reward2", reward2);
        reward3 = 0;
        PlayerPrefs.SetInt("Reward3", reward3);

    }
}
