/*
 * Picks one of six random survival events, plays a roulette animation for it, and later runs the
 * chosen handler, rewards the player and resets the event state. SetupTimer must run first, since
 * every event reads survivalTimer, survivalShop and waveUI. SetEvent stores the handler in
 * eventAction and starts IEAnimation, which after four seconds calls waveUI.StartEvent. The bomb,
 * letter and coin events run against a countdown that TimerEvent advances per call and ends
 * through EndEvent. The fast-zombie and boss events end through death handlers that reach
 * WinBadEvent. IEEndEvent reads and then clears completeEvent, endEvent and coinEvent, so each
 * event starts from empty state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Ez.Pooly;

public class SurvivalEvent : MonoBehaviour
{
    [HideInInspector] public SurvivalTimer survivalTimer;
    [HideInInspector] public SurvivalShop survivalShop;

    [HideInInspector] public WaveUI waveUI;
    [Header("EVENT HANDLER")]
    public Action eventAction;
    [Header("EVENT HANDLER")]
    public Action endEvent;
    [Header("EVENT HANDLER")]
    public Action completeEvent;

    public GameObject panelEvent;
    public Text textBallon;
    /// <summary>
    /// Index 0 to 5 chosen by SetEvent; it also indexes rouletteAnimations, so that array needs at
    /// least six entries.
    /// </summary>
    int whichEvent;
    [Header("EVENTS")]
    public int rewardEvent;

    public GameObject objEventCoin;

    public GameObject objLetters;

    public GameObject botPrefab;
    public GameObject bombPrefab;

    public GameObject panelZombieLetters;
    public Text[] textZombie;
    public Color[] colorText;

    public Button buttomSetEvent;

    BotControl botControl;
    /// <summary>
    /// Zombies spawned by SpawnHardFast, kept so their death handlers can be removed once the event
    /// is won.
    /// </summary>
    [HideInInspector] public List<Transform> zombieHardEvent;
    [Header("BOT ENEMY STATS")]
    public int hpEnemy;
    public float resistanceEnemy;

    [Header("UI EVENT")]
    public GameObject panelTimerEvent;
    public Image timerImage;
    public float coolDowntime;
    public float currentTime;
    /// <summary>
    /// Coins gathered during the coin event; a positive value replaces the reward text in
    /// IEEndEvent and is reset to 0 afterwards.
    /// </summary>
    public float coinEvent;

    [Header("ANIMATION")]
    public Animator rouletteAnimator;
    public string[] rouletteAnimations;
   
    public void OpenPanel(bool _open)
    {
        if (_open)
        {
            buttomSetEvent.interactable = true;
            panelEvent.SetActive(true);
        }
        else
        {
            panelEvent.SetActive(false);
        }
    }
    public void SetupTimer(SurvivalTimer _survivalTimer, SurvivalShop _survivalShop)
    {
        survivalTimer = _survivalTimer;
        survivalShop = _survivalShop;
        waveUI = GetComponent<WaveUI>();
    }
    public void SetEvent()
    {
        buttomSetEvent.interactable = false;

        // The integer overload excludes the upper bound, so the result is 0 to 5, one value per
        // switch case.
        whichEvent = UnityEngine.Random.Range(0, 6);
        // Cleared so a handler left from the previous event is not run together with the new one.
        eventAction = null; 
        switch (whichEvent)
        {
            case 0:
                eventAction += SpawnHardFast;
                break;
            case 1:
                eventAction += SpawnFatBoss;
                break;
            case 2:
                eventAction += CallBombs;
                break;
            case 3:
                eventAction += CallEnemyBot;
                break;
            case 4:
                eventAction += CollectLetters;
                break;
            case 5:
                eventAction += SpawnCoinsEvent;
                break;
        }
        Debug.Log(whichEvent);

        currentTime = coolDowntime;
        StartCoroutine(IEAnimation());
    }
    IEnumerator IEAnimation()
    {
        yield return new WaitForSeconds(1);
        // Plays after a one-second pause, then three seconds are left for the animation before the
        // event starts.
        rouletteAnimator.Play(rouletteAnimations[whichEvent]);
        yield return new WaitForSeconds(3);
        waveUI.StartEvent();
    }
    public void StartEvent()
    {
        if (eventAction != null)
        {
            eventAction();
        }
    }
    public void EndEvent()
    {
        StartCoroutine(IEEndEvent());
    }


    IEnumerator IEEndEvent()
    {
        waveUI.buttonDash.SetActive(false);

        // WinEventCoins is added here by WinBadEvent; without a completion handler the reward
        // shows 0.
        if (completeEvent != null)
            completeEvent();
        else
        {
            waveUI.rewardText.text = "0";
        }
        if (coinEvent > 0)
        {
            waveUI.rewardText.text = "+ " + coinEvent.ToString();
        }
        yield return new WaitForSeconds(0.1f);
        if (endEvent != null)
        {
            endEvent();
        }

        // WaitForSeconds uses scaled time, so at 0.2 the 0.5-second wait below lasts about 2.5
        // real seconds of slow motion.
        Time.timeScale = 0.2f;
        if (waveUI.audioWinner != null)
            AudioManager.PlaySFX(waveUI.audioWinner, 1f);
        yield return new WaitForSeconds(0.5f);
        Time.timeScale = 1;
        survivalTimer.eventTimer = false;
        waveUI.onEvent = false;
        waveUI.EndEvent();


        panelTimerEvent.SetActive(false);

        // Clearing these keeps a finished event's callbacks and coin count from reaching the next
        // one.
        endEvent = null;
        completeEvent = null;
        coinEvent = 0;
    }

    public void WinBadEvent()
    {
        // Each call adds one more WinEventCoins; the list is cleared at the end of IEEndEvent.
        completeEvent += WinEventCoins;
        StartCoroutine(IEEndEvent());
    }

    public void WinEventCoins()
    {
        Debug.Log(rewardEvent);
        waveUI.rewardText.text = "+ " + rewardEvent.ToString();
        survivalShop.GrandValor(rewardEvent);
    }
    void SetTimerEvent()
    {
        currentTime = coolDowntime;
        panelTimerEvent.SetActive(true);
        survivalTimer.eventTimer = true;
        timerImage.fillAmount = 1;
    }

    public void TimerEvent()
    {
       
        currentTime -= Time.deltaTime;
        // Fraction of the countdown left: with coolDowntime 20 and currentTime 5 the bar fills to
        // 0.25.
        float percentage = currentTime / coolDowntime;
        timerImage.fillAmount = percentage;

        if (currentTime <= 0)
        {
            survivalTimer.eventTimer = false;
            EndEvent();
        }
    }
 
    /// <summary>
    /// Counts deaths of the five zombies from SpawnHardFast; the fifth death wins the event.
    /// </summary>
    int currentTickHard;
    void SpawnHardFast()
    {
        currentTickHard = 0;
      for (int i = 0; i < 5; i++)
        {    
            // Random.Range excludes the upper bound, and spawnZombiesEvent must not be empty.
            int whichSpawn = UnityEngine.Random.Range(0, spawnZombiesEvent.Length);
            Transform zombie = Pooly.Spawn("ZombieFastHardSurvival", spawnZombiesEvent[whichSpawn].position, Quaternion.identity);

            zombie.GetComponent<Health>().onDeath += CheckEndEventHard;

            waveUI.panelTime.SetActive(false);
            waveUI.panelCountZombies.SetActive(false);

            zombieHardEvent.Add(zombie);

        }
    
    }
    void RemoveEventZombieHard()
    {
        for (int i = 0; i < zombieHardEvent.Count; i++)
        {
            // Unsubscribes so pooled zombies reused later do not count toward a finished event.
            zombieHardEvent[i].GetComponent<Health>().onDeath -= CheckEndEventHard;
        }
        zombieHardEvent.Clear();
    }
    void CheckEndEventHard()
    {
        currentTickHard++;
        waveUI.currentTick = 0;
        // Five matches the number spawned in SpawnHardFast; changing one count needs the other
        // changed too.
        if (currentTickHard >= 5)
        {
            RemoveEventZombieHard();
            WinBadEvent();
        }

       
    }
    void SpawnFatBoss()
    {
        Transform bot = Pooly.Spawn("FatZombieBoss", survivalShop.botStartPoint.position, Quaternion.identity);
        // Killing the boss is the win condition for this event. A pooled boss spawned again keeps
        // one handler.
        bot.GetComponent<Health>().onDeath -= WinBadEvent;
        bot.GetComponent<Health>().onDeath += WinBadEvent;
        waveUI.panelTime.SetActive(false);
        waveUI.panelCountZombies.SetActive(false);
    }
    void CallBombs()
    {
        waveUI.panelTime.SetActive(false);
        waveUI.panelCountZombies.SetActive(false);
        // SetTimerEvent also sets this flag and restarts the countdown from coolDowntime.
        survivalTimer.eventTimer = true;
        SetTimerEvent();
        bombPrefab.SetActive(true);
    }
    void CallEnemyBot()
    {
        waveUI.panelTime.SetActive(false);
        waveUI.panelCountZombies.SetActive(false);
        survivalShop.AddBotEvent();
    }
    void CollectLetters()
    {
        waveUI.panelTime.SetActive(false);
        waveUI.panelCountZombies.SetActive(false);
        survivalTimer.eventTimer = true;
        panelZombieLetters.SetActive(true);

        SetupTextLetters();

        SetTimerEvent();
        objLetters.SetActive(true);
    }
    void SetupTextLetters()
    {

        for (int i = 0; i < textZombie.Length; i++)
        {

            // Resets every letter to the first colour; UpdateLetterEvent marks one with the
            // second, so colorText needs two entries.
            textZombie[i].color= colorText[0];
        }
    }
    public void UpdateLetterEvent(int _letter)
    {
        // _letter must be a valid index into textZombie.
        textZombie[_letter].color = colorText[1];
    }

    public Transform[] spawnZombiesEvent;
    void SpawnCoinsEvent()
    {
        waveUI.panelTime.SetActive(false);
        waveUI.panelCountZombies.SetActive(false);
        survivalTimer.eventTimer = true;
        SetTimerEvent();
        // Reset before the coin object is shown, so only coins from this event are counted.
        coinEvent = 0;
        objEventCoin.SetActive(true);
    }

}
