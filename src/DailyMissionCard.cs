/*
 * One daily mission card. It holds its UI elements and a card index of 0, 1 or 2, and SetUpCard
 * passes them to DailyMissions.UpdateCards. That method fills the texts, the progress bar, the
 * completion fade and the claimed marker, using the card index to choose both the drawn mission
 * and its reward state.
 */
using Ez.Pooly;
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionCard : MonoBehaviour
{
    public int whichCardMission; // diz qual carta escolhida pela missao sorteada
    public DailyMissions dailyMissions; // diz quais sao as missoes sorteada

    [Header("UI")]
    public Image progressBarTick;

    public Text titleText;
    public Text missionText;
    public Text infoText;

    public Text reward1Text;
    public Text reward2Text;

    public Text tickText;
    public GameObject fadeComplete;
    public GameObject rewardInfo;

    public void SetUpCard()
    {
        dailyMissions.UpdateCards(whichCardMission, titleText, missionText, infoText, reward1Text, reward2Text, tickText, progressBarTick, fadeComplete, rewardInfo);
    }
}
