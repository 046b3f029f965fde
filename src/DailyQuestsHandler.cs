/*
 * Drives the daily quest cards. It fills them from DailyQuests.Quests, ticks a countdown to the
 * next UTC midnight once per real second, and handles reward collection. A collect request is sent
 * only for a finished, uncollected quest, and the same tap schedules an Android notification for
 * the next UTC midnight. The reply shows reward feedback, logs analytics and redraws every card,
 * and Start wires each card's click to OnClickedCollectReward.
 */
using Assets.SimpleAndroidNotifications;
using Assets.SimpleAndroidNotifications.Data;
using Assets.SimpleAndroidNotifications.Enums;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using static DataModels;
using UnityEngine;
using UnityEngine.UI;


public class DailyQuestsHandler : MonoBehaviour
{
    /// <summary>
    /// Also the number of cards and quests read, so dailyQuestCards and DailyQuests.Quests need at
    /// least this many entries.
    /// </summary>
    const int AMOUNT_OF_QUESTS = 3;

    [SerializeField] DailyQuestCard[] dailyQuestCards;
    [SerializeField] Text timerText;

    IEnumerator coroutineUpdateTime;

    void OnEnable()
    {
        // The same enumerator is kept, so enabling again resumes the countdown loop instead of
        // creating a second one.
        if(coroutineUpdateTime == null)
        {
            coroutineUpdateTime = WaitUpdateTime();
        }
        StartCoroutine(coroutineUpdateTime);
        SetupQuests();
    }

    void OnDisable()
    {
        StopCoroutine(coroutineUpdateTime);
    }

    void Start()
    {
        SetupQuests();
        for( int i = 0; i < AMOUNT_OF_QUESTS; i++ )
        {
            dailyQuestCards[i].onClickedQuest = OnClickedCollectReward;
        }
    }

    IEnumerator WaitUpdateTime()
    {
        while(true)
        {
            // Time left until UTC midnight: at 18:30:15 UTC this is 5:29:45.
            TimeSpan ts = TimeSpan.FromHours(24) - DateTime.UtcNow.TimeOfDay;

            if(ts.TotalSeconds < 0)
            {
                timerText.text = "0:00:00";
                DataModels.GeneralData.Refresh(DailyQuestsRefreshed);
            }
            else
            {
                timerText.text = string.Format("{0:0}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
            }

            // A realtime wait keeps the clock ticking when timeScale is zero.
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    void DailyQuestsRefreshed()
    {
        UnityEngine.Debug.Log("DailyQuestsRefreshed");
        SetupQuests();
    }

    void SetupQuests()
    {
        for( int i = 0; i < AMOUNT_OF_QUESTS; i++ )
        {
            Quest quest = DailyQuests.Quests[i];
            dailyQuestCards[i].SetupCard(quest);
        }
    }

    void OnClickedCollectReward(int index)
    {
        Quest quest = DailyQuests.Quests[index];
        
        // The same test the card uses for its button, checked again here before sending the
        // request.
        if (!quest.HasEarned && quest.Progress >= quest.MaxProgress)
        {
            DailyQuests.CollectQuestRequest(index, CompletedQuests);
            // Replaces any pending notification with one due at the next UTC midnight.
            NotificationNow(TimeSpan.FromHours(24) - DateTime.UtcNow.TimeOfDay);
        }
    }

    private void CompletedQuests(int index)
    {
        // Feedback and analytics happen only when the quest is now marked earned; the cards are
        // redrawn either way.
        if( DailyQuests.Quests[index].HasEarned )
        {
            Modals.ShowResourcesFeedback(dailyQuestCards[index].CoinPos, CurrencyType.COIN);
            Modals.ShowResourcesFeedback(dailyQuestCards[index].CartridgePos, CurrencyType.CARTRIDGE);
            var param = new Dictionary<string, object>();
            param.Add("QUEST_ID", index);
            Singleton<AnalyticsHandler>.Instance.RegisterEvent("QUEST_COMPLETED", param);

        }
        SetupQuests();
    }

    public void NotificationNow(TimeSpan timeSpan)
    {
        // Cancelling id 2 first keeps a single pending notification under that id.
        NotificationManager.Cancel(2);
        
        var notification = new NotificationParams
        {
            Id = 2,
            SmallIcon = NotificationIcon.Skull,
            Delay = timeSpan,
            Title = "Mad Brains!!",
            Message = ScriptLocalization.Get("notification02"),
        };

        NotificationManager.SendCustom(notification);
    }
}
