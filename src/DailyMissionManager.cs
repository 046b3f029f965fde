/*
 * Counts progress for the three drawn daily missions during play. Start loads the drawn mission
 * IDs and their current tick counts from PlayerPrefs. SaveTick adds one to each slot whose mission
 * name matches entry 3, 4 or 5 of missionNames. SaveFinishLevel does the same for entry 1. Each
 * increment is written back under the mission's name key, where the cards and DailyMissionData
 * read it.
 */
using UnityEngine;

public class DailyMissionManager : MonoBehaviour
{
    public int mission1;
    public int mission2;
    public int mission3;

    [HideInInspector]
    public int tick1;

    [HideInInspector]
    public int tick2;

    [HideInInspector]
    public int tick3;

    public string[] missionNames;


    private void Start()
    {
        mission1 = PlayerPrefs.GetInt("Mission1", 0);
        mission2 = PlayerPrefs.GetInt("Mission2", 0);
        mission3 = PlayerPrefs.GetInt("Mission3", 0);

        // The tick fields are read only here; each later increment saves the field's value, which
        // overwrites whatever that key holds at the time.
        tick1 = PlayerPrefs.GetInt(missionNames[mission1], 0);
        tick2 = PlayerPrefs.GetInt(missionNames[mission2], 0);
        tick3 = PlayerPrefs.GetInt(missionNames[mission3], 0);
    }

    private void SaveTick1()
    {
        // The check compares strings, so a slot counts whenever its name equals any of entries 3
        // to 5. missionNames must have at least six entries.
        if (missionNames[mission1] == missionNames[3] || missionNames[mission1] == missionNames[4] || missionNames[mission1] == missionNames[5])
        {
            tick1 += 1;
            PlayerPrefs.SetInt(missionNames[mission1], tick1);
        }
    }

    private void SaveTick2()
    {
        if (missionNames[mission2] == missionNames[3] || missionNames[mission2] == missionNames[4] || missionNames[mission2] == missionNames[5])
        {
            tick2 += 1;
            PlayerPrefs.SetInt(missionNames[mission2], tick2);
        }
    }

    private void SaveTick3()
    {
        if (missionNames[mission3] == missionNames[3] || missionNames[mission3] == missionNames[4] || missionNames[mission3] == missionNames[5])
        {
            tick3 += 1;
            PlayerPrefs.SetInt(missionNames[mission3], tick3);
        }
    }

    public void SaveTick()
    {
        // If two slots drew the same mission, they share one key. With a stored tick of 3, both
        // fields become 4 and both write 4, so the key grows by one, not two.
        SaveTick1();
        SaveTick2();
        SaveTick3();
    }

    public void SaveFinishLevel()
    {
        // Unlike the tick checks, all three slots are tested inline here against entry 1 only.
        if(missionNames[mission1] == missionNames[1])
        {
            tick1 += 1;
            PlayerPrefs.SetInt(missionNames[mission1], tick1);
        }
        if (missionNames[mission2] == missionNames[1])
        {
            tick2 += 1;
            PlayerPrefs.SetInt(missionNames[mission2], tick2);
        }
        if (missionNames[mission3] == missionNames[1])
        {
            tick3 += 1;
            PlayerPrefs.SetInt(missionNames[mission3], tick3);
        }
    }
}
