using Ez.Pooly;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyMissions : MonoBehaviour
{
    public DailyMissionCard[] dailyMissionCards;
    public DailyMissionData dailyMissionsData;
    public GameObject popUpReward;

    [System.Serializable]
    public class Missions
    {
        public string missionName; // dirado por nome qual eh a missao
        public string missionInfo; // dirado por nome qual eh a missao
        public string missionInfo2; // dirado por nome qual eh a missao
        public int missionID; // diz qual eh o ID da Missão
        public int totalTick; // diz quantos ticks precisa para seu termino
        public int reward1; // recompensa da missao 1
        public int reward2; // recompensa da missao 2
    }

    public Missions[] missions; // diz qual as missoes
    public List<Missions> listMissions = new List<Missions>(); // diz quais sao as missoes sorteada

    [HideInInspector]
    public int mission1; // diz qual as missoes sorteada

    [HideInInspector]
    public int mission2; // diz qual as missoes sorteada

    [HideInInspector]
    public int mission3; // diz qual as missoes sorteada

    private float progressBarMission; // diz a quantidade da barra de progresso
    private int tick; // pega quantos ticks possui

    private void Start()
    {
        mission1 = PlayerPrefs.GetInt("Mission1", 0);
        mission2 = PlayerPrefs.GetInt("Mission2", 0);
        mission3 = PlayerPrefs.GetInt("Mission3", 0);

        // All three at 0 means nothing has been drawn yet. Otherwise the list is rebuilt from the
        // stored IDs, minus 1 to index missions.
        if (mission1 == 0 && mission2 == 0 && mission3 == 0)
        {
            ShuffleMissions();
        }
        else
        {
            NoShuffleUpdate((mission1 - 1), (mission2 - 1), (mission3 - 1));
        }
    }


    public void ShuffleMissions()
    {
        //limpoa lista para evitar 6 misssoes
        listMissions.Clear();

        //reseta as recompensas
        dailyMissionsData.ResetReward();

        // Draws with replacement, so one mission can fill more than one slot. The upper bound of
        // Range is exclusive, giving 0 to Length − 1.
        for (int i = 0; i < 3; i++)
        {
            listMissions.Add(missions[Random.Range(0, missions.Length)]);           
        }

        // The missionID is stored, not the array index. Because loading subtracts 1, every
        // missionID must equal its index plus 1.
        mission1 = listMissions[0].missionID;
        mission2 = listMissions[1].missionID;
        mission3 = listMissions[2].missionID;

        //Darei update em cada card diferente
        for (int i = 0; i < dailyMissionCards.Length; i++)
        {
            dailyMissionCards[i].SetUpCard();
        }

        PlayerPrefs.SetInt("Mission1", mission1);
        PlayerPrefs.SetInt("Mission2", mission2);
        PlayerPrefs.SetInt("Mission3", mission3);
    }

    /// <summary>
    /// Parameters are zero-based indexes and shadow the fields. Entries are appended without
    /// clearing, while cards read fixed positions 0 to 2.
    /// </summary>
    public void NoShuffleUpdate (int mission1, int mission2, int mission3)
    {
        listMissions.Add(missions[mission1]);
        listMissions.Add(missions[mission2]);
        listMissions.Add(missions[mission3]);


        for (int i = 0; i < dailyMissionCards.Length; i++)
        {
            dailyMissionCards[i].SetUpCard();
        }
    }

    public void UpdateCards(int cardNumber, Text titleText, Text missionText, Text infoText, Text reward1Text, Text reward2Text, Text tickText, Image progressBar, GameObject fade, GameObject reward)
    {
        titleText.text = listMissions[cardNumber].missionName;
        missionText.text = listMissions[cardNumber].missionInfo;
        infoText.text = listMissions[cardNumber].missionInfo2;
        reward1Text.text = listMissions[cardNumber].reward1.ToString();
        reward2Text.text = listMissions[cardNumber].reward2.ToString();

        tick = PlayerPrefs.GetInt(listMissions[cardNumber].missionName, 0);
        
        // Progress is clamped for display. For example, 7 of 5 shows 5/5 and a full bar.
        if(tick >= listMissions[cardNumber].totalTick)
        {
            fade.SetActive(true);
            tick = listMissions[cardNumber].totalTick;
        }
        else
        {
            fade.SetActive(false);
        }
        
        // Float division, so 3 of 5 gives an x scale of 0.6. totalTick must be above zero.
        progressBarMission = (float)tick / listMissions[cardNumber].totalTick;
        progressBar.transform.localScale = new Vector3(progressBarMission, 1, 1);

        tickText.text = tick.ToString() + "/" + listMissions[cardNumber].totalTick.ToString();

        // && binds tighter than ||, so each card checks only its own slot's claimed state (2).
        if(dailyMissionsData.reward1 == 2 && cardNumber == 0 || dailyMissionsData.reward2 == 2 && cardNumber == 1 || dailyMissionsData.reward3 == 2 && cardNumber == 2)
        {
            reward.SetActive(true);
        }
        else
        {
            reward.SetActive(false);
        }
    }
}
