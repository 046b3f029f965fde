/*
 * Handles the time-trial result. StartSetup keeps the HudManager and loads the stored best time
 * for the level being started. CompleteTrial shows the trial screen, marks the trial as played,
 * and saves a new record when the run is faster or no record was stored. UpdateTrialTimeEnd
 * formats the run time as minutes and seconds into two texts. StartSetup must run before the other
 * methods.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using TalnevanRocket;
using UnityEngine;
using UnityEngine.UI;

public class TrialUI : MonoBehaviour
{
    private HudManager hudManager;
    public GameObject recordText;
    public Text timeCount;

    
    public float bestTime;
    public int levelID;

    private void Awake()
    {
        if (!PhotonNetwork.offlineMode)
        {
            this.enabled = false;
        }
    }

    public void StartSetup(HudManager hud)
    {
        hudManager = hud;
        levelID = PlayerData.Instance.levelToStart.id;
        bestTime = PlayerPrefs.GetFloat("bestTimeTrial"+ levelID, 0);
    }

    public void CompleteTrial()
    {
        hudManager.trialScreen.SetActive(true);
        PlayerPrefs.SetInt("TimeTrial" + levelID, 1);
        if (hudManager.missionManager.currentTimeTrial < bestTime)
        {
            recordText.SetActive(true);
            PlayerPrefs.SetFloat("bestTimeTrial" + levelID, hudManager.missionManager.currentTimeTrial);
        } else if(bestTime == 0)
        {
            recordText.SetActive(true);
            PlayerPrefs.SetFloat("bestTimeTrial" + levelID, hudManager.missionManager.currentTimeTrial);
        }
    }

    public void UpdateTrialTimeEnd()
    {
        float minutes = Mathf.FloorToInt(hudManager.missionUI.missionsManager.currentTimeTrial / 60);
        float seconds = Mathf.FloorToInt(hudManager.missionUI.missionsManager.currentTimeTrial - minutes * 60);

        string TimeTime = string.Format("{0:0}:{1:00}", minutes, seconds);

        hudManager.missionUI.trialTimeText.text = TimeTime;
        timeCount.text = TimeTime;
    }
}   
