/*
 * Drives the offline mission HUD. SetUp subscribes to the MissionsManager tick and completion
 * events and to the player's death, so the mission texts refresh on each tick. When the missions
 * finish, FinishMap plays the victory sound and starts IEEndMission, which hides the HUD, despawns
 * pooled clones and waits. It then either records stars and rewards or, if the player has no
 * health left, takes the failure path. MissionFalied shows the death screen after a delay, and a
 * night value other than 0 switches texts and the end screen to time-trial mode.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;

public class MissionUI : MonoBehaviour
{
    [HideInInspector]
    public MissionsManager missionsManager;
    private HudManager hudManager;
    private SpawnOffline spawnOffline;
    private GameOverUI gameOverUI;

    public GameObject missionPanel;

    [Header("Icones")]
    public Image iconMission;
    public Image iconMission2;
    [Header("Missions")]
    public Image[] stars;
    public Image[] iconTapes;

    public GameObject mission2Obj;
    public GameObject missionTapeObj;
    public GameObject timeTrialTextObj;

    public Sprite starComplete;
    public Sprite starFailed;

    public GameObject buttonMenu;
    public GameObject buttonRestart;
    [Header("Missions Texts")]
    public Text missionCompleteText;
    [Header("Missions Texts")]
    public Text missionCompleteText2;
    public Text missionText;
    public Text missionText2;
    public Text missionText3;

    public Text mission1Text;
    public Text mission2Text;
    public Text mission3Text;

    public Text trialTimeText;

    bool secondary1MissionComplete = false;
    bool secondary2MissionComplete = false;

    private void Awake()
    {
        // Outside Photon's offline mode, the mission panel is hidden and this component is
        // disabled, so its Start does not run.
        if(!PhotonNetwork.offlineMode)
        {
            missionPanel.SetActive(false);

            this.enabled = false;
        }
    }

    void Start()
    {
        hudManager = GetComponent<HudManager>();
        gameOverUI = GetComponent<GameOverUI>();
    }

    public void SetUp()
    {
        missionsManager = FindObjectOfType<MissionsManager>();
        spawnOffline = FindObjectOfType<SpawnOffline>();
        hudManager = GetComponent<HudManager>();
        if (missionsManager != null)
        {
            missionText.text = missionsManager.GetMainMissionText();
            missionsManager.OnTick += UpdateMissionText;
            missionsManager.OnTickSecondary1 += UpdateMissionText;
            missionsManager.OnTickSecondary2 += UpdateMissionText;
            missionsManager.OnTickTrial += UpdateMissionText;
            missionsManager.OnMissionComplete += FinishMap;
        }
        // Because this hooks onDeath, any player death leads to the failure screen, separately
        // from the mission events.
        hudManager.charModel.health.onDeath += MissionFalied;

        UpdateMissionText();
    }

    public void HideMission()
    {
        mission2Obj.SetActive(false);
        missionTapeObj.SetActive(false);
        timeTrialTextObj.SetActive(true);
    }

    public void UpdateMissionText()
    {
        // Night 0 is the normal mission and shows the main and first secondary texts; any other
        // value shows only the trial text.
        if(missionsManager.night == 0)
        {
            missionText.text = missionsManager.GetMainMissionText();
            missionText2.text = missionsManager.GetSecondary1MissionText();
        }else
        {
            missionText.text = missionsManager.GetTrialMissionText();
        }
        

    }

    public void UpdateEndMission()
    {
        mission1Text.text = missionsManager.GetMainMissionText();
        mission2Text.text = missionsManager.GetSecondary1MissionText();
        mission3Text.text = missionsManager.GetSecondary2MissionText();

        Debug.Log("Qual Estrelas Completas" + missionsManager.star1Complete + missionsManager.star2Complete + missionsManager.star3Complete);
        // The handler is subscribed before BeatLevel, so the loading modal's end callback fires
        // once the save reports back; the three star flags passed are the completion results.
        PlayerData.Instance.onLevelProgressSaved += ProgressSaved;
        PlayerData.Instance.BeatLevel(PlayerData.Instance.levelToStart.campaignID, PlayerData.Instance.levelToStart.id, 1, missionsManager.star1Complete, missionsManager.star2Complete, missionsManager.star3Complete);

    }

    private void ProgressSaved()
    {
        if (Modals.Instance.onLoadEnded != null)
            Modals.Instance.onLoadEnded();
    }

    public void UpdateTimeText()
    {
        // Only time- and distance-based objectives change while playing, so only those texts are
        // refreshed here.
        if (missionsManager.mainMission == ObjectiveType.FINISH_TIME || missionsManager.mainMission == ObjectiveType.SURVIVE_TIME || missionsManager.mainMission == ObjectiveType.WALK_METERS)
        {
            missionText.text = missionsManager.GetMainMissionText();
        }

        if (missionsManager.secondaryMission1 == ObjectiveType.FINISH_TIME || missionsManager.secondaryMission1 == ObjectiveType.SURVIVE_TIME || missionsManager.secondaryMission1 == ObjectiveType.WALK_METERS)
        {
            missionText2.text = missionsManager.GetSecondary1MissionText();
        }
    }

    public void ActiveButtons()
    {
        buttonMenu.SetActive(true);
        buttonRestart.SetActive(true);
    }

    void FinishMap()
    {
        AudioManager.PlaySFX(hudManager.soundScene.victorySound, 1f);
        EndMission();
    }

    public void MissionFalied()
    {
        StartCoroutine(FailedMission());
        missionCompleteText2.text = "Falhou";
        hudManager.pause = false;

        AudioManager.PlaySFX(hudManager.soundScene.defeatSound, 1f);
    }

    public void CompleteMission()
    {
        gameOverUI.textEndGold.text = hudManager.coinManager.currentCoin.ToString();

        // The first star is set unconditionally; stars two and three follow the manager's flags.
        stars[0].sprite = starComplete;
        Debug.Log("Stars");

        if (missionsManager.star2Complete)
        {
            stars[1].sprite = starComplete;
        }

        if (missionsManager.star3Complete)
        {
            stars[2].sprite = starComplete;
        }

        UpdateEndMission();
    }

    IEnumerator FailedMission()
    {
        // The two waits add up to 2.5 seconds before the death screen appears; with under 100
        // gold, the money revive button is disabled.
        yield return new WaitForSeconds(.5f);

        yield return new WaitForSeconds(2);
        if (hudManager.gameOverUI.totalGold < 100)
        {
            hudManager.videoTimeUI.moneyReviveButton.interactable = false;
        }
        // Resets the death HUD countdown to its configured delay before turning the HUD on.
        hudManager.videoTimeUI.timeDeathHud = hudManager.videoTimeUI.delayDeathHud;
        hudManager.videoTimeUI.deathHud = true;
        hudManager.deathTimeScreen.SetActive(true);
    }

    void EndMission()
    {
        StartCoroutine(IEEndMission());
    }


    IEnumerator IEEndMission()
    {
        hudManager.gameHud.SetActive(false);
        Ez.Pooly.Pooly.DespawnAllClones();
        yield return new WaitForSeconds(.5f);

        yield return new WaitForSeconds(5f);

        // After the 5.5 second wait, remaining health decides between the victory path and the
        // failure path.
        if (hudManager.charModel.health.hp > 0)
        {
            CompleteMission();
            if(hudManager.missionManager.night == 0)
            {
                hudManager.endingScreen.SetActive(true);
            }else
            {
                hudManager.trialUI.CompleteTrial();
            }
            

            // Shows a loading modal while the coins earned in the level are granted; CoinDelivery
            // runs on a currency update.
            Modals.ShowLoading("Carregando");
            CurrencyManager.Instance.GrantCurrency(hudManager.coinManager.currentCoin, CurrencyType.COIN);
            CurrencyManager.Instance.onCurrencyUpdated += hudManager.coinManager.CoinDelivery;
        }
        else
        {
            MissionFalied();
        }
    }
}
