using UnityEngine;

/// <summary>
/// In-match hub: holds the local hero and the HUD screens, and raises the match events
/// (loadStart, countStart and gameStart are raised by StartUI).
/// </summary>
public class HudManager : MonoBehaviour
{
    public System.Action loadStart;
    public System.Action countStart;
    public System.Action gameStart;
    public System.Action onLoadHud;
    public System.Action onKillZombies;
    public System.Action gameVictory;
    public System.Action gameFalied;
    public System.Action gameFailedSurvival;
    public System.Action OnRifle;
    public System.Action EndRifle;

    [HideInInspector] public CharModel charModel;
    [HideInInspector] public CharControler charControler;
    [HideInInspector] public CharView charView;
    [HideInInspector] public Transform playerTarget;

    [Header("Screens")]
    public GameObject gameHud;
    public GameObject endingScreen;
    public GameObject faliedScreen;
    public GameObject deathTimeScreen;
    public GameObject panelFinalGameOver;
    public GameObject trialScreen;

    [Header("Parts")]
    public IconChanger iconSpecial;
    public IconChanger iconTurret;
    public SoundScene soundScene;
    public VideoTimeUI videoTimeUI;
    public TrialUI trialUI;
    public BloodFadeUI bloodFadeUI;
    public OptionsUI optionsUI;
    [HideInInspector] public CoinManager coinManager;
    [HideInInspector] public GameOverUI gameOverUI;
    [HideInInspector] public MissionUI missionUI;
    [HideInInspector] public SpecialUI specialUI;
    [HideInInspector] public MissionsManager missionManager;

    [HideInInspector] public bool pause;
    /// <summary>
    /// Set once the survival revive has been used; the next death ends the run.
    /// </summary>
    [HideInInspector] public bool oneTimeSurvival;

    void Awake()
    {
        coinManager = GetComponent<CoinManager>();
        gameOverUI = GetComponent<GameOverUI>();
        missionUI = GetComponent<MissionUI>();
        specialUI = GetComponent<SpecialUI>();
    }

    /// <summary>
    /// Called once the local hero exists (SpawnOffline, MultiplayerMatch): binds the hero to every
    /// HUD part, then raises onLoadHud.
    /// </summary>
    public void SetupHud(CharModel _charModel)
    {
        charModel = _charModel;
        charControler = charModel.CharControler;
        charView = charModel.CharView;
        playerTarget = charModel.transform;
        missionManager = FindObjectOfType<MissionsManager>();

        specialUI.Setup(this);
        if (gameOverUI != null)
            gameOverUI.StartSetup(this);
        if (bloodFadeUI != null)
            bloodFadeUI.StartSetup(this);
        if (videoTimeUI != null)
            videoTimeUI.StartSetup(this);
        if (optionsUI != null)
            optionsUI.StartSetup(this);

        // Campaign levels only: the missions follow the hero and start with the match.
        if (missionManager != null)
        {
            trialUI.StartSetup(this);
            missionUI.SetUp();
            missionManager.SetupFindPoint();
            if (missionManager.night != 0)
                missionUI.HideMission();
            gameStart += StartMission;
        }

        charModel.health.onDeath += HeroDeath;

        if (onLoadHud != null)
            onLoadHud();
    }

    void Update()
    {
        if (bloodFadeUI != null)
            bloodFadeUI.BloodFade();
        if (videoTimeUI != null && videoTimeUI.deathHud)
            videoTimeUI.HudReviveTime();
    }

    void StartMission()
    {
        missionManager.startMission = true;
    }

    /// <summary>
    /// In survival the first death offers the revive screen; once the revive is used the run ends
    /// at once with the final panel.
    /// </summary>
    void HeroDeath()
    {
        GameServicesCheck.CheckAchievementDeath();

        if (GetComponent<SurvivalMode>() != null)
        {
            gameHud.SetActive(false);
            if (oneTimeSurvival)
            {
                panelFinalGameOver.SetActive(true);
                if (gameFailedSurvival != null)
                    gameFailedSurvival();
                return;
            }
            faliedScreen.SetActive(true);
        }

        if (gameFalied != null)
            gameFalied();
    }

    public void GameVictory()
    {
        if (gameVictory != null)
            gameVictory();
    }

    /// <summary>
    /// Aim released (also forced by WinnerArea): the rifle fires its charged shot and its lines reset.
    /// </summary>
    public void OnAimStop()
    {
        if (EndRifle != null)
            EndRifle();
    }
}
