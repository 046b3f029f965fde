/*
 * Shows one daily quest. SetupCard draws its progress bar, counts, rewards and message, and
 * enables the button only when the quest is finished but not yet collected. A click plays a punch
 * animation and forwards an index to onClickedQuest, which DailyQuestsHandler sets.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestCard : MonoBehaviour
{
    public Action<int> onClickedQuest;

    [SerializeField] Button questButton;

    [SerializeField] Image progressBar;

    [SerializeField] Text titleText;
    [SerializeField] Text missionText;
    [SerializeField] Text infoText;
    [SerializeField] Text coinRewardText;
    [SerializeField] Text cartridgeRewardText;
    [SerializeField] Text progressText;

    [SerializeField] GameObject fadeComplete;
    [SerializeField] GameObject rewardInfo;

    [SerializeField] Transform coinIcon;
    [SerializeField] Transform cartridgeIcon;

    /// <summary>
    /// Screen positions of the reward icons, used as the start points of the resource feedback.
    /// </summary>
    public Vector3 CoinPos
    {
        get { return coinIcon.position; }
    }
    public Vector3 CartridgePos
    {
        get { return cartridgeIcon.position; }
    }

    public void SetupCard(Quest quest)
    {
        // The ratio of progress to goal. With MaxProgress 0 it is infinite, or NaN when Progress
        // is also 0.
        float progress = (float)quest.Progress / quest.MaxProgress;

        progressBar.fillAmount = progress;

        infoText.text = "";
        coinRewardText.text = quest.Coin.ToString();
        cartridgeRewardText.text = quest.Cartridge.ToString();
        // The text is capped at the goal, so 7 of 5 reads "5 / 5" while the ratio stays 1.4.
        int prog = quest.Progress;
        if (prog > quest.MaxProgress)
        {
            prog = quest.MaxProgress;
        }
        progressText.text = string.Format("{0} / {1}", prog.ToString(), quest.MaxProgress);
        rewardInfo.SetActive(quest.HasEarned);

        // When the quest is finished but not collected, the message loops a punch-scale and the
        // button accepts taps.
        bool showFinishMessage = !quest.HasEarned && progress >= 1f;
        questButton.enabled = showFinishMessage;
        if (showFinishMessage)
        {
            missionText.text = ScriptLocalization.Get("complet_quest") + "\n" + ScriptLocalization.Get("touchHere");
            iTween.PunchScale(missionText.gameObject, iTween.Hash("amount", new Vector3(0.15f, 0.15f, 0.15f), "time", 1.5f, "looptype", iTween.LoopType.loop));
        }
        else
        {
            // Stops any loop left over from an earlier finished state.
            iTween.Stop(missionText.gameObject);
            missionText.text = ScriptLocalization.Get(quest.Type);
        }

    }

    public void OnClickedCollectReward(int index)
    {
        iTween.PunchScale(questButton.gameObject, new Vector3(0.15f, 0.15f, 0.15f), 0.5f);

        if (onClickedQuest != null)
        {
            onClickedQuest(index);
        }
    }
}
