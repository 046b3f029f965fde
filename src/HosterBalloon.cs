/*
 * Shows the tutorial host's speech-balloon text and reveals the icons for each tutorial step. Both
 * text setters look up their key with I2 Localization's ScriptLocalization.Get and write the
 * result into one of the two banner Text fields. BallonIcons is driven by a step number and
 * switches icon GameObjects on or off. It holds no state of its own, so what is on screen is
 * whatever the calls made so far have left switched on.
 */
using UnityEngine;
using UnityEngine.UI;

public class HosterBalloon : MonoBehaviour
{
    [Header("Texts and PopUps")]

    public GameObject fullBanner;
    public GameObject ballonText;
    public GameObject ballonIcon;
    public GameObject skipButtom;

    public Text textBanner;
    public Text textBannerIcon;

    [Header("Icons")]
    public GameObject iconMove;
    public GameObject iconShoot;
    public GameObject iconObjs;
    public GameObject iconDash;
    public GameObject iconSpecial;
    public GameObject iconUltimate;

    public GameObject iconAlertMovement;
    public GameObject iconAlertShoot;
    public GameObject iconAlertDash;
    public GameObject iconAlertSkill;
    public GameObject iconAlertTurret;

    public void NormalBallonText(string _localizator)
    {
        textBanner.text = I2.Loc.ScriptLocalization.Get(_localizator);
    }

    public void IconBallonText(string _localizator)
    {
        textBannerIcon.text = I2.Loc.ScriptLocalization.Get(_localizator);
    }

    /// <summary>
    /// Each case only touches the icons it names and never resets the others, so the visible set is
    /// the sum of the calls made so far. For example, step 3 hides the move icon and shows the
    /// shoot icon and shoot alert, while the movement alert from step 2 stays on. Steps 1 and 6,
    /// and any number without a case, change nothing.
    /// </summary>
    public void BallonIcons(int tickTutorial)
    {
        switch(tickTutorial)
        {
            // The last step also shows the skip button and swaps the special icon for the ultimate
            // icon.
            case 8:
                iconAlertTurret.SetActive(true);
                skipButtom.SetActive(true);

                iconUltimate.SetActive(true);
                iconSpecial.SetActive(false);
                break;
            case 7:
                iconAlertSkill.SetActive(true);

                iconDash.SetActive(false);
                iconSpecial.SetActive(true);
                break;
            case 6:
                break;
            case 5:
                iconDash.SetActive(true);
                iconAlertDash.SetActive(true);

                iconObjs.SetActive(false);
                iconDash.SetActive(true);
                break;
            case 4:
                iconShoot.SetActive(false);
                break;
            case 3:
                iconMove.SetActive(false);
                iconAlertShoot.SetActive(true);

                iconShoot.SetActive(true);
                break;
            case 2:
                iconAlertMovement.SetActive(true);
                iconMove.SetActive(true);
                break;
            case 1:
                break;
        }
        
    }
}
