/*
 * Drives the in-match HUD for a networked match: the matchmaking and waiting panels, the match
 * timer, gold and per-team kill markers, kill feed entries with combo banners, the death and
 * respawn countdown, and the victory or defeat screens. Start finds the MultiplayerMatch and hooks
 * up the timer and HUD events. SetupEvents must then be called with the local CharModel so that
 * deaths and coin changes reach this UI. On death the player is respawned through
 * MultiplayerMatch, either after a countdown or at once. StartVictory and StartDefeat fill the
 * reward labels and run EndCountdown, which shows the results screen and then grants currency.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class MultiplayerUI : MonoBehaviour
{
    //Text - Labels
    public Text waitingText;
    public Text timeCounter;
    public Text cornerText;

    //DEATH COUNTDOWN
    public GameObject deathScreen;
    public Text deathCountdownLabel;
    public bool isDeathcountdown = true;

    //MULTIPLAYER INSTANCE
    private MultiplayerMatch multiplayerMatch;
    private CharModel charModel;

    //END SCREENS
    public GameObject gamePanel;
    public GameObject smilePanel;
    public GameObject victoryPanel;
    public GameObject defeatPanel;

    public GameObject searchingPanel;
    public GameObject matchMakingPanel;

    public GameObject multiplayerUI;
    public GameObject gameUI;

    public Text goldLabel;
    public Text timerLabel;

    private PhotonView photonView;

    [Header("ANIMATIONS")]
    public GridLayoutGroup killGrid;

    public AudioClip doubleKillSound;
    public AudioClip tripleKillSound;
    public AudioClip ultraKillSound;

    public GameObject doubleKillGO, tripleKillGO, ultraKillGO;
    /// <summary>
    /// Number of own kills in the current combo window; KillComboTimer resets it when the window
    /// expires.
    /// </summary>
    int killComboCount = 0;
    const float comboCooldown = 15;
    /// <summary>
    /// Seconds left in the combo window, counted down in half-second real-time steps by
    /// KillComboTimer.
    /// </summary>
    float comboCooldownTime = 0;
    Coroutine killComboRoutine;

    public Image[] t1KillFeedbacks;
    public Image[] t2KillFeedbacks;
    public Sprite killFeedbackMarked;
    public Sprite killFeedbackUnmarked;
    public GridLayoutGroup killFeedbackT1Grid;
    public GridLayoutGroup killFeedbackT2Grid;

    public GameObject killFeedbackPrefab;

    [HideInInspector] public SoundScene soundScene;

    [Header("REWARDS")]
    public Text rewardGold;
    public Text rewardEXP;
    public Text rewardTape;

    public AudioClip killSfx;

    /// <summary>
    /// Set by StartVictory and read by EndCountdown to decide whether fame is granted.
    /// </summary>
    public bool victory = false;


    private void Awake()
    {
        //activates the match UI
        matchMakingPanel.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        if (!PhotonNetwork.offlineMode)
        {
            //find the multiplayerMatch
            multiplayerMatch = FindObjectOfType<MultiplayerMatch>();

            //setup the multiplayerUI
            photonView = multiplayerMatch.photonView;

            soundScene = FindObjectOfType<SoundScene>();

            // ShowHUD runs when HudManager raises loadStart, turning on both UI roots.
            FindObjectOfType<HudManager>().loadStart += ShowHUD;
        }

        //sets the timer when the the match has a max match duration time
        if (multiplayerMatch.isTimed)
        {
            SetTimer(multiplayerMatch.matchDuration);
        }

        // Each value MatchFSM raises is shown as mm:ss through SetTimer, replacing the initial
        // duration set above.
        MatchFSM.onGameTimeCount += SetTimer;
    }

    void ShowHUD()
    {
        multiplayerUI.SetActive(true);
        gameUI.SetActive(true);
    }

    /// <summary>
    /// Must run before SetGold is used, because SetGold reads charModel.
    /// </summary>
    public void SetupEvents(CharModel _charModel)
    {
        charModel = _charModel;
        charModel.health.onDeath += StartDeathCountdown;
        _charModel.onCoinChanged += SetGold;
    }

    public void SetWaitingText(int amount)
    {
        // Zero or negative hides the label; exactly one shows a single-player label; any other
        // count is shown out of playersCountToFind, for example 2 of 4.
        if (amount <= 0)
        {
            waitingText.gameObject.SetActive(false);
        }
        else
        {
            waitingText.gameObject.SetActive(true);

            if(amount != 1)
                waitingText.text = amount + " DE " + multiplayerMatch.playersCountToFind + " ENCONTRADOS...";
            else
                waitingText.text = amount + " Jogador";
        }

       
    }

    /// <summary>
    /// Subscribed to the character's onDeath in SetupEvents.
    /// </summary>
    public void StartDeathCountdown()
    {
        deathScreen.SetActive(true);

        //only shows the revive screen if is in countdown mode
        if (isDeathcountdown)
            StartCoroutine(DeathCountdown());
        else
        {
            // With the countdown off, the death screen is closed again at once and the player
            // respawns immediately.
            deathScreen.SetActive(false);
            multiplayerMatch.RespawnPlayer();
        }

    }

    IEnumerator DeathCountdown()
    {
        // Counts 3, 2, 1, 0, and each label update comes after a one-second real-time wait, so
        // respawn follows about four seconds after death regardless of Time.timeScale.
        int timeToRespawn = 3;
        while (timeToRespawn >= 0)
        {
            yield return new WaitForSecondsRealtime(1);
            deathCountdownLabel.text = I2.Loc.ScriptLocalization.Get("revivingIn") + ": " + timeToRespawn;
            timeToRespawn--;
        }

        deathScreen.SetActive(false);
        multiplayerMatch.RespawnPlayer();
    }

    public void StartDefeat(int _gold, int _exp)
    {
        rewardGold.text   = _gold.ToString();
        rewardEXP.text    = _exp.ToString();


        // The EXP shown is zeroed for accounts at level 5 or below; EndCountdown applies its own
        // level check when granting.
        if (Singleton<AccountData>.Instance.level > 5)
        {
            rewardEXP.text = _exp.ToString();
        }
        else
        {
            rewardEXP.text = "0";
        }

        AudioManager.PlaySFX(soundScene.defeatSound, 1f);

        gamePanel.SetActive(false);
        smilePanel.SetActive(false);

        defeatPanel.SetActive(true);
        StartCoroutine(EndCountdown(_gold, _exp));
    }

    public void StartVictory(int _gold, int _exp)
    {
        rewardGold.text     = _gold.ToString();
        rewardEXP.text      = _exp.ToString();

        AudioManager.PlaySFX(soundScene.victorySound, 1f);

        gamePanel.SetActive(false);
        smilePanel.SetActive(false);

        victoryPanel.SetActive(true);
        victory = true;
        StartCoroutine(EndCountdown(_gold, _exp));
    }

    void SetTimer(int value)
    {
        // Adds the seconds to DateTime's zero value and prints minutes and seconds: 125 gives
        // "02:05"; hours are not printed, so 3725 also gives "02:05".
        DateTime dateTime = new DateTime();
        dateTime = dateTime.AddSeconds(value);
        timeCounter.text = dateTime.ToString("mm:ss");
    }

    public void SetGold()
    {
        if (goldLabel != null)
        {
            goldLabel.text = charModel.Coins.ToString();
        }
    }

    public void SetKillText(int killCountT1, int killCountT2)
    {
        // The first killCount slots get the marked sprite and the rest get the unmarked one; a
        // count above the array length marks every slot, and zero or less marks none.
        for (int i = 0; i < t1KillFeedbacks.Length; i++)
        {
            if (i < killCountT1)
            {
                t1KillFeedbacks[i].sprite = killFeedbackMarked;
            }
            else
            {
                t1KillFeedbacks[i].sprite = killFeedbackUnmarked;
            }
        }

        for (int i = 0; i < t2KillFeedbacks.Length; i++)
        {
            if (i < killCountT2)
            {
                t2KillFeedbacks[i].sprite = killFeedbackMarked;
            }
            else
            {
                t2KillFeedbacks[i].sprite = killFeedbackUnmarked;
            }
        }
    }

    public void SetCornerText(string text)
    {
        cornerText.text = text;
    }

    /// <summary>
    /// Writes to the same waitingText label that SetWaitingText drives.
    /// </summary>
    public void SetBottomText(string text)
    {
        if (waitingText != null)
        {
            waitingText.text = text;
        }
    }

    public void DisableSearchPanel()
    {
        searchingPanel.SetActive(false);
    }


    IEnumerator EndCountdown(int _gold, int _exp)
    {
        // Scaled-time waits: three seconds before the results screen, then one more second before
        // granting currency.
        yield return new WaitForSeconds(3);

     

        multiplayerMatch.ShowResultsScreen();

        yield return new WaitForSeconds(1f);

        // Parsed as (level >= 5 && !victory) || victory: a win always grants fame, while a defeat
        // grants it only from level 5 up; coins are granted in both cases.
        if (Singleton<AccountData>.Instance.level >= 5 && !victory || victory)
            Singleton<CurrencyManager>.Instance.GrantCurrency(_exp, CurrencyType.FAME);

        Singleton<CurrencyManager>.Instance.GrantCurrency(_gold, CurrencyType.COIN);

        Debug.Log("GRANTING CURRENCY + " + _exp + " "  + _gold);
    }

    public void AddKill(string killer, string killed, bool isMine)
    {
        // Kill feed entries come from the pool under the "KillFeedback" key and are reparented
        // into killGrid; scale and rotation are reset because setting the parent keeps the world
        // transform.
        var feedback = Ez.Pooly.Pooly.Spawn("KillFeedback", killGrid.transform.position, Quaternion.identity);

        feedback.transform.parent = killGrid.transform;
        feedback.localScale = Vector3.one;
        feedback.localRotation = Quaternion.Euler(0, 0, 0);
        feedback.GetComponent<KillFeedback>().Setup(killer, killed);

        // Only kills made by the local player count toward combos.
        if (isMine && multiplayerMatch.charModel.NickName == killer)
        {
            killComboCount++;
            AudioManager.PlaySFX(killSfx);

            GameServicesCheck.CheckKillPlayerAchievement();

            // Restarting the timer stops the previous run before it resets the count, so each kill
            // inside the window keeps the count growing and opens a fresh 15-second window.
            if (comboCooldownTime >= 0)
            {
                if (killComboRoutine != null)
                    StopCoroutine(killComboRoutine);
                killComboRoutine = StartCoroutine(KillComboTimer());
            }
        }

    }

    IEnumerator KillComboTimer()
    {
        // A count of 1 shows no banner; counts of 2 and 3 have their own banners, and 4 or more
        // reuses the ultra banner.
        if (killComboCount == 2)
        {
            doubleKillGO.SetActive(true);
            AudioManager.PlaySFX(doubleKillSound);
        }

        if (killComboCount == 3)
        {
            tripleKillGO.SetActive(true);
            AudioManager.PlaySFX(tripleKillSound);
        }

        if (killComboCount >= 4)
        {
            ultraKillGO.SetActive(true);
            AudioManager.PlaySFX(ultraKillSound);
        }

        comboCooldownTime = comboCooldown;

        // Runs from 15 down past zero in 0.5-second real-time steps, about 15.5 seconds in all,
        // before the combo count goes back to zero.
        while (comboCooldownTime >= 0)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            comboCooldownTime -= 0.5f;
        }

        comboCooldownTime = 0;
        killComboCount = 0;
    }

    void DisableComboGO()
    {
        doubleKillGO.transform.localScale = Vector3.zero;
        doubleKillGO.SetActive(false);
        tripleKillGO.transform.localScale = Vector3.zero;
        tripleKillGO.SetActive(false);
        ultraKillGO.transform.localScale = Vector3.zero;
        ultraKillGO.SetActive(false);

    }
}
