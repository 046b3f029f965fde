/*
 * Runs the offline tutorial level as a chain of steps driven by HudManager events. loadStart hides
 * every control, onLoadHud caches the character controller and bot spawner, and gameStart shows
 * step 1 and applies the hero buff. Each step reveals one control, spawns a zombie group or shows
 * a balloon message. It also freezes the character until the player dismisses the balloon or a
 * 5-second timer does. Victory or failure returns to the Loading scene, and skipping or finishing
 * saves tutorialCompleted and logs an analytics event.
 */
#region Using Directives

using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = System.Random;

#endregion

public class TutorialUI : MonoBehaviour
{
    public float delayButtomSkip;
    public GameObject hudPause;
    private AudioClip soundPopup;
    private AudioClip soundClosePopup;

    [Header("Buff Hero")]
    public float resistence;

    [Header("Control UI")]
    public GameObject hudGame;

    public GameObject moveControl;
    public GameObject shootControl;
    public GameObject reloadButton;
    public GameObject dashButtom;
    public GameObject specialButtom;
    public GameObject ultimateButtom;
    
    
    [SerializeField] private SpawnTrigger spawnZombieFirst;
    [SerializeField] private SpawnTrigger spawnZombieBarrel;
    [SerializeField] private SpawnTrigger spawnZombieGate;

    private int tickTutorial;
    private HosterBalloon hosterBalloon;
    private HudManager hudManager;
    private CharControler charControl;
    private SpawnBot spawnBot;
    private Vector2 vectorReset;

    public IconChanger icon1;
    public IconChanger icon2;

    void Awake()
    {
        // Set in Awake, before any Start in the scene, so the tutorial runs without a server
        // connection.
        PhotonNetwork.offlineMode = true;
    }

    // Use this for initialization
    void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
        hosterBalloon = GetComponent<HosterBalloon>();
        // Victory and failure both go to ChangeScene, so either outcome ends in the Loading scene.
        hudManager.gameVictory += ChangeScene;
        hudManager.gameFalied += ChangeScene;
        // StepsTutorial uses charControl, which SetUp assigns on onLoadHud, so onLoadHud has to
        // fire before gameStart.
        hudManager.gameStart += StepsTutorial;
        hudManager.gameStart += SetupHero;
        hudManager.onLoadHud += SetUp;
        // All controls start hidden, and steps 2, 3, 5, 7 and 8 turn them back on one at a time.
        hudManager.loadStart += EnabledButtons;

        soundPopup = Instantiate(Resources.Load("Sounds/sound_popupLocutor", typeof(AudioClip))) as AudioClip;
        soundClosePopup = Instantiate(Resources.Load("Sounds/sound_popupCloseLocutor", typeof(AudioClip))) as AudioClip;
        
        icon1.SetIcon(Singleton<PlayerData>.Instance.equippedHero);
        icon2.SetIcon(Singleton<PlayerData>.Instance.equippedWeaponSkin);
    }

    void SetUp()
    {
        charControl = hudManager.charControler;
        spawnBot = FindObjectOfType<SpawnBot>();
    }
    
    void SetupHero()
    {
        hudManager.charControler.charView.UpdateTeamColors();
        // The inspector value under Buff Hero replaces the hero's health resistence at game start.
        hudManager.charControler.charModel.health.resistence = resistence;
    }

    void EnabledButtons()
    {
        moveControl.SetActive(false);
        ultimateButtom.SetActive(false);
        specialButtom.SetActive(false);
        dashButtom.SetActive(false);
        shootControl.SetActive(false);
        reloadButton.SetActive(false);
    }

    public void StepsTutorial()
    {
        // The counter rises before the switch, so the first call is step 1. Calls past 8 match no
        // case but still start both timers and play the popup sound.
        tickTutorial++;
        // The skip button appears after delayButtomSkip seconds if a balloon is still up.
        // IESkipPopUp freezes the character and auto-dismisses after 5 seconds.
        StartCoroutine(IESkipButtom());
        StartCoroutine(IESkipPopUp());
        hosterBalloon.BallonIcons(tickTutorial);
        switch (tickTutorial)
        {
            case 8:
                ultimateButtom.SetActive(true);
                hosterBalloon.fullBanner.SetActive(true);
                hosterBalloon.ballonIcon.SetActive(true);
                hosterBalloon.IconBallonText("tutorial_step_9");
                break;
            case 7:
                hosterBalloon.fullBanner.SetActive(true);
                specialButtom.SetActive(true);
                hosterBalloon.ballonIcon.SetActive(true);
                hosterBalloon.IconBallonText("tutorial_step_8");
                break;
            case 6:
                // Steps 4 and 6 clear the current zombies before spawning new ones. The null check
                // guards the case where no handler is subscribed.
                if (hudManager.onKillZombies != null)
                {
                    hudManager.onKillZombies();
                } 
                hosterBalloon.fullBanner.SetActive(true);
                hosterBalloon.ballonText.SetActive(true);
                spawnZombieGate.SpawnZombie();
                // Only step 6 pauses the HUD; CloseBallon clears the flag.
                hudManager.pause = true;
                hosterBalloon.NormalBallonText("tutorial_step_7");
                break;
            case 5:
                hosterBalloon.fullBanner.SetActive(true);
                dashButtom.SetActive(true);
                hosterBalloon.ballonIcon.SetActive(true);
                hosterBalloon.IconBallonText("tutorial_step_6");
                break;
            case 4:
                if (hudManager.onKillZombies != null)
                {
                    hudManager.onKillZombies();
                } 
                hosterBalloon.fullBanner.SetActive(true);
                hosterBalloon.ballonText.SetActive(true);
                spawnZombieBarrel.SpawnZombie();
                hosterBalloon.NormalBallonText("tutorial_step_4");
                break;
            case 3:
                hosterBalloon.ballonIcon.SetActive(true);
                hosterBalloon.fullBanner.SetActive(true);
                shootControl.SetActive(true);
                reloadButton.SetActive(true);
                hosterBalloon.IconBallonText("tutorial_step_3");
                break;
            case 2:
                hosterBalloon.ballonText.SetActive(false);
                moveControl.SetActive(true);
                hosterBalloon.ballonIcon.SetActive(true);
                hosterBalloon.IconBallonText("tutorial_step_2");
                break;
            case 1:
                spawnZombieFirst.SpawnZombie();
                hosterBalloon.fullBanner.SetActive(true);
                hosterBalloon.ballonText.SetActive(true);
                hosterBalloon.NormalBallonText("tutorial_step_1");
                break;
        }

        if (soundPopup != null)
        {
            AudioManager.PlaySFX(soundPopup);
        }
    }

    public void BacktoPlay()
    {
        // At step 1, dismissing moves straight on to step 2 instead of closing the balloon. From
        // step 2 on it closes the balloon and resumes play.
        if (tickTutorial == 1)
        {
            StepsTutorial();
        }
        else
        {
            CloseBallon();
            // Closing at step 8 also spawns the tutorial bot, if its spawner is active.
            if (tickTutorial == 8 && spawnBot.gameObject.activeSelf)
            {
                spawnBot.SpawnBotTutorial();
            }
        }

        if (soundClosePopup != null)
        {
            AudioManager.PlaySFX(soundClosePopup);
        }
    }

    private void CloseBallon()
    {
        hudManager.pause = false;
        // Hands control back after IESkipPopUp froze the character.
        charControl.activeChar = true;
        hudGame.SetActive(true);
        hosterBalloon.fullBanner.SetActive(false);
        hosterBalloon.ballonIcon.SetActive(false);
        hosterBalloon.ballonText.SetActive(false);
        hosterBalloon.skipButtom.SetActive(false);
    }

    private IEnumerator IESkipButtom()
    {
        // A realtime wait, so the delay is not affected by Time.timeScale.
        yield return new WaitForSecondsRealtime(delayButtomSkip);

        if (hosterBalloon.ballonIcon.activeSelf || hosterBalloon.ballonText.activeSelf)
        {
            hosterBalloon.skipButtom.SetActive(true);
        }
    }

    private IEnumerator IESkipPopUp()
    {
        // vectorReset is never assigned, so it stays (0,0), and the animation is reset to idle.
        charControl.charView.ControlAnimation(0, vectorReset, 0, 0);
        charControl.activeChar = false;

        yield return new WaitForSecondsRealtime(5);

        // If CloseBallon already gave control back, nothing happens. Otherwise the balloon is
        // dismissed automatically; at step 1 this advances to step 2 after 5 seconds.
        if (!charControl.activeChar)
        {
            charControl.activeChar = true;
            BacktoPlay();
        }
    }

    private void ChangeScene()
    {
        StartCoroutine(IEGameVictory());
        // Scores are sent at once; the scene change waits 3 seconds in IEGameVictory.
        GameServicesCheck.SendAllScores();
    }

    private IEnumerator IEGameVictory()
    {
        yield return new WaitForSecondsRealtime(3f);
        // Pooled clones are despawned before the scene load starts.
        Ez.Pooly.Pooly.DespawnAllClones();
        SceneManager.LoadScene("Loading");
    }

    public void SkipTutorial()
    {
        // The flag is saved before leaving. LoadScene finishes on the next frame, so the analytics
        // call after it still runs.
        Singleton<AccountData>.Instance.SaveData("tutorialCompleted", "true");
        Ez.Pooly.Pooly.DespawnAllClones();
        SceneManager.LoadScene("Loading");
        Singleton<AnalyticsHandler>.Instance.RegisterEvent("SKIP_TUTORIAL");
    }

    private void CheckFireBaseDeath()
    {
        Singleton<AnalyticsHandler>.Instance.RegisterEvent("TUTORIAL_DEATH");
    }

    public void CheckEndTutorial()
    {
        // Finishing saves the same flag as skipping but logs TUTORIAL_COMPLETED and unlocks the
        // achievement.
        hudManager.GameVictory();
        Singleton<AccountData>.Instance.SaveData("tutorialCompleted", "true");
        Singleton<AnalyticsHandler>.Instance.RegisterEvent("TUTORIAL_COMPLETED");
        GameServicesCheck.AchievementCompletTutorial();
    }

    public void ButtomPause(bool onPause)
    {
        // The HUD pause flag and the pause panel are always switched together.
        if (onPause) 
        {
            hudManager.pause = true;
            hudPause.SetActive(true);
        }
        else
        {
            hudManager.pause = false;
            hudPause.SetActive(false);
        }
    }
}
