/*
 * Keeps the survival clocks, all driven from Update. A displayed timer and a total-game timer run
 * once HudManager.gameStart fires, and the event timer is handed to SurvivalEvent each frame while
 * eventTimer is set. After game over, a countdown drains a bar and then shows the final game-over
 * panel and grants the survival reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurvivalTimer : MonoBehaviour
{
    private SurvivalEvent survivalEvent;
    private SurvivalShop survivalShop;
    private HudManager hudManager;

    public Text timerText;
    [HideInInspector]
    public float currentTime;
    [HideInInspector]
    public float currentTimeTotalGame;

    [HideInInspector]
    public float currentTimeGameOver;
    /// <summary>
    /// startTimer is set by gameStart. gameOver stops the running clocks and starts the countdown,
    /// and endGame stops the countdown once it has finished.
    /// </summary>
    public bool startTimer, eventTimer, gameOver, endGame;
    public float delayPopUpGameOver;
    
    [HideInInspector]
    public int minutes, seconds;
    [HideInInspector]
    public int minutesGameOver, secondsGameOver;

    private void Start()
    {
        hudManager = GetComponent<HudManager>();
        survivalEvent = GetComponent<SurvivalEvent>();
        survivalShop = GetComponent<SurvivalShop>();

        survivalEvent.SetupTimer(this, survivalShop);
        hudManager.gameStart += StartTimer;

        // The game-over countdown starts at its full delay.
        currentTimeGameOver = delayPopUpGameOver;
    }

    private void Update()
    {
        if (startTimer && !gameOver)
        {
            UpdateTimer();
        }            

        if (eventTimer && !gameOver)
        {
            survivalEvent.TimerEvent();
        }
        
        if(!gameOver && startTimer)
        {
            UpdateTimerTotal();
        }
        else if(gameOver && !endGame)
        {
            UpdateTimerGameOver();
        }
    }

    private void StartTimer()
    {            
        startTimer = true;
    }

    /// <summary>
    /// Seconds are rounded, so they can reach 60 and are folded into the next minute. Example: 59.6
    /// s gives 0 minutes and round(59.6) = 60, shown as 01:00.
    /// </summary>
    private void UpdateTimer()
    {
        currentTime = currentTime + Time.deltaTime ;
        minutes = Mathf.FloorToInt(currentTime / 60F);
        seconds = Mathf.RoundToInt(currentTime % 60F);

        if (seconds == 60)
        {
            seconds = 0;
            minutes += 1;
        }
        timerText.text = minutes.ToString("00") + ":" + seconds.ToString("00");
    }

    /// <summary>
    /// Uses the same rounding and minute carry as UpdateTimer, but writes no text.
    /// </summary>
    private void UpdateTimerTotal()
    {
        currentTimeTotalGame = currentTimeTotalGame + Time.deltaTime;
        minutesGameOver = Mathf.FloorToInt(currentTimeTotalGame / 60F );
        secondsGameOver = Mathf.RoundToInt(currentTimeTotalGame % 60F );

        if (secondsGameOver == 60)
        {
            secondsGameOver = 0;
            minutesGameOver += 1;
        }
    }

    /// <summary>
    /// Counts down from delayPopUpGameOver and scales the bar to the remaining fraction. At zero it
    /// swaps the screens, grants the reward and sets endGame so this branch stops. A delay of 0
    /// finishes on the first frame without dividing.
    /// </summary>
    private void UpdateTimerGameOver()
    {
        if (currentTimeGameOver <= 0)
        {            

            survivalShop.hudManager.faliedScreen.SetActive(false);
            survivalShop.hudManager.panelFinalGameOver.SetActive(true);
            survivalShop.survivalMode.RewardSurvival();

            endGame = true;
        }
        else
        {
            currentTimeGameOver -= Time.deltaTime;
            float barScale = Mathf.Clamp01(currentTimeGameOver / delayPopUpGameOver);
            survivalEvent.waveUI.barGameOverPopUp.transform.localScale = new Vector3(barScale,1 , 1);
        }
    }
    
}
