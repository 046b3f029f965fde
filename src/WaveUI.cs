/*
 * Tracks survival-mode waves. Each kill reported through CheckEndWave advances a tick count, and
 * when the count reaches tickNextWave a coroutine ends the wave, scores stars from the wave time,
 * and opens either the shop panel or the plain next-wave panel. StartEvent resets and restarts the
 * timer for the next round, and EndEvent closes an event round with a reward panel.
 * UpdateTextGameOver fills the game-over screen and saves the best stars and waves. The counters
 * currentTick, currentShop and currentEvent keep their values across waves on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaveUI : MonoBehaviour
{

    public SurvivalShop survivalShop;
    public SurvivalTimer survivorTimer;
    public SurvivalEvent survivalEvent;
    public SurvivalMode survivalMode;
    public Text waveText;
    public Text nextWaveText;
    public Text nextWaveTextShop;
    public Text nextWaveTextEvent;
    public Text waveTimeText1;
    public Text waveTimeText2;
    public Text rewardText;
    public GameObject panelNextWave;
    public GameObject panelNextWaveShop;
    public GameObject panelTime;
    public GameObject panelCountZombies;
    public GameObject panelRewardEvent;
    public GameObject buttonDash;
    public bool onEvent;
    public AudioClip audioWinner;

    [HideInInspector]
    public float xxxStar, xxStar;

    [Header("TICKS")]
    public Text zombieNumberText;
    public int tickNextWave;
    public int currentTick;
    [HideInInspector]
    public int currentZombieKilled;
    [HideInInspector]
    public int totalZombie;
    [HideInInspector]
    public int currentShop;
    [HideInInspector]
    public int currentEvent;
    [HideInInspector]
    public int lastWave;
    int currentWave;

    [Header("STARS")]
    public int currentStarts;
    public Text rankingText1;
    public Text rankingText2;
    public Image[] starsImageHud1;
    public Image[] starsImageHud2;
    public Color[] colorStars;

    [Header("GAME OVER")]
    public Image barGameOverPopUp;
    public Text textGameOverWave;
    public Text textTimeGameOver;
    public Text textWaveGameOver;
    public Text textBestWave;
    public Text textStartGameOver;
    public Text textBestStar;
    public Text textTimeEndGameOver;
    public Text textCoinGameOver;

    public void UpdateWaveText(int waveNumber)
    {
        waveText.text = waveNumber.ToString();
        lastWave = waveNumber;
    }

    public void CheckEndWave()
    {
        // While an event round runs, kills do not advance the wave.
        if (onEvent) return;

        currentTick++;
        // currentZombieKilled goes down by one per kill, and the label shows it against
        // totalZombie.
        currentZombieKilled--;
        UpdateZombieWaveText();

        if (currentTick >= tickNextWave)
        {
            // The wave ends once the ticks reach tickNextWave; for example, with tickNextWave 10
            // the tenth kill starts the end sequence.
            StartCoroutine(IECheckEndWave());            
        }
    }

    IEnumerator IECheckEndWave()
    {        
        buttonDash.SetActive(false);
        survivorTimer.startTimer = false;

        if (audioWinner != null)
            AudioManager.PlaySFX(audioWinner, 1);

        yield return new WaitForSeconds(0.5f);
        // WaitForSeconds follows the scaled clock, so at 0.2 the next 0.5 s wait lasts about 2.5
        // real seconds of slow motion.
        Time.timeScale = 0.2f;
        yield return new WaitForSeconds(0.5f);
        Time.timeScale = 1;
        yield return new WaitForSeconds(1.5f);

        //Reset Tick
        currentTick = 0;
        currentShop++;
        currentEvent++;        
        // The next wave number comes from the last value given to UpdateWaveText.
        currentWave = lastWave + 1;
        panelTime.SetActive(false);

        GameServicesCheck.SendWaveAchievments(currentWave);

        CheckStars(survivorTimer.currentTime, xxxStar, xxStar);

        // The shop opens every tickNextShop waves. With tickNextShop 3, currentShop values 1 and 2
        // show the plain panel, and 3 opens the shop and resets the count to 0.
        if (currentShop >= survivalShop.survivalMode.tickNextShop)
        {
            survivalShop.survivalMode.cycleShop++;
            survivalShop.SetupTextButtons();
            currentShop = 0;
            panelNextWaveShop.SetActive(true);
            nextWaveTextShop.text = currentWave.ToString();
            waveTimeText2.text = survivorTimer.minutes.ToString("00") + ":" + survivorTimer.seconds.ToString("00");
        }
        else
        {
            waveTimeText1.text = survivorTimer.minutes.ToString("00") + ":" + survivorTimer.seconds.ToString("00");
            panelNextWave.SetActive(true);
            nextWaveText.text = currentWave.ToString();
        }
    }

    public void EndEvent()
    {
        buttonDash.SetActive(false);
        //Reset Tick
        currentTick = 0;
        // An event round counts toward the shop cycle but not toward currentEvent, and it scores
        // no stars.
        currentShop++;
        survivorTimer.startTimer = false;
        currentWave = lastWave + 1;
        panelTime.SetActive(false);               

        panelRewardEvent.SetActive(true);
        nextWaveTextEvent.text = currentWave.ToString();
        
    }

    void CheckStars(float _time, float _star1, float _star2)
    {
        // Example with thresholds 30 and 60: a time of 25 adds three stars, 45 adds two and 70
        // adds one. currentStarts keeps adding across waves.
        if(_time < _star1)
        {
            currentStarts = currentStarts + 3;
            UpdateStarsImage(3);

        }else if(_time >= _star1 && _time <= _star2)
        {
            currentStarts = currentStarts + 2;
            UpdateStarsImage(2);
        }else if(_time > _star2)
        {
            currentStarts = currentStarts + 1;
            UpdateStarsImage(1);
        }

        rankingText1.text = currentStarts.ToString();
        rankingText2.text = currentStarts.ToString();
    }

    void UpdateStarsImage(int _valor)
    {
        // starsImageHud1 and starsImageHud2 must each hold at least _valor entries, and colorStars
        // at least two; only colorStars[1] is used.
        for (int i = 0; i < _valor; i++)
        {
            starsImageHud1[i].color = colorStars[1];
            starsImageHud2[i].color = colorStars[1];
        }
    }

    public void StartEvent()
    {
        survivalEvent.OpenPanel(false);
        panelNextWave.SetActive(false);
        panelNextWaveShop.SetActive(false);
        buttonDash.SetActive(true);
        // Zeroing the timer makes the next star check measure only this round.
        survivorTimer.currentTime = 0;
        survivorTimer.startTimer = true;
        survivalEvent.StartEvent();
    }

    public void UpdateZombieWaveText()
    {
        zombieNumberText.text = currentZombieKilled.ToString() + "/" + totalZombie.ToString();        
    }

    public void UpdateTextGameOver()
    {
        textGameOverWave.text = lastWave.ToString();
        textTimeGameOver.text = survivorTimer.minutesGameOver.ToString("00") + ":" + survivorTimer.secondsGameOver.ToString("00");
        textTimeEndGameOver.text = survivorTimer.minutesGameOver.ToString("00") + ":" + survivorTimer.secondsGameOver.ToString("00");
        textWaveGameOver.text = lastWave.ToString();
        textStartGameOver.text = currentStarts.ToString();
        // The coin count shown is the shop coin manager's total at game over.
        textCoinGameOver.text = survivalShop.coinManager.currentCoin.ToString();
        Record();
    }

    /// <summary>
    /// Saves under "BestStar" and "BestWave" only when the saved best is beaten. The best texts
    /// show the saved records.
    /// </summary>
    void Record()
    {
        // The comparison uses survivalMode's best values, not a fresh PlayerPrefs read.
        if(survivalMode.starBest < currentStarts)
        {
            PlayerPrefs.SetInt("BestStar", currentStarts);
            GameServicesCheck.SendBestSurvival("Stars", currentStarts);
        }

        if (survivalMode.waveBest < lastWave)
        {
            PlayerPrefs.SetInt("BestWave", lastWave);
            GameServicesCheck.SendBestSurvival("Waves", lastWave); 
        }

            textBestStar.text = PlayerPrefs.GetInt("BestStar", 0).ToString();
            textBestWave.text = PlayerPrefs.GetInt("BestWave", 0).ToString();
    }
}
