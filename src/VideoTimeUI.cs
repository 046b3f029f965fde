/*
 * Counts down the revive timer on each call and shows the remaining fraction on deathBar. When
 * time runs out, it swaps the death screen for the failed screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoTimeUI : MonoBehaviour
{
    private HudManager hudManager;

    [Header("Screen Death Time")]
    public Image deathBar;
    public Button moneyReviveButton;
    public float delayDeathHud;
    [HideInInspector]
    public float timeDeathHud;
    private float sizeBarDeath;
    public bool deathHud;

    public void StartSetup(HudManager hud)
    {
        hudManager = hud;
    }

    public void HudReviveTime()
    {
        timeDeathHud -= Time.deltaTime;
        // Example: delayDeathHud 5 and timeDeathHud 2.5 give a half-filled bar.
        sizeBarDeath = timeDeathHud / delayDeathHud;
        deathBar.fillAmount = sizeBarDeath;

        if (timeDeathHud <= 0)
        {
            hudManager.deathTimeScreen.SetActive(false);
            hudManager.faliedScreen.SetActive(true);
            deathHud = false;
        }
    }
}
