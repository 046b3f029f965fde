/*
 * Shows the daily reward panel at start when MetaData requests it and a display name is set,
 * filling each reward item from MetaData.dailyRewardData. The item at PlayerData.lastDailyReward
 * becomes the claimable one, and its index is kept in holdIndex. GetReward then triggers the
 * reward on PlayerData and shows currency feedback. It hides the popup parent at once and the
 * panel one second later.
 */
using GameSparks.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPopup : Popup
{
    public Text bodyText;
    public RewardItem[] items;
    [SerializeField] GameObject popupParent;
    [SerializeField] GameObject panel;
    [SerializeField] ResourcesFeedback resourcesFeedback;

    public int holdIndex;

    private void Start()
    {
        if (Singleton<MetaData>.Instance.requestDailyReward && Singleton<AccountData>.Instance.displayName != null)
            ShowPopup("Recompensas diárias");
    }

    public void SetupButtons()
    {
        for (int i = 0; i < items.Length; i++)
        {
            // dailyRewardData needs at least items.Length entries, one per reward item.
            GSData data = Singleton<MetaData>.Instance.dailyRewardData[i];
            int currency = 0;
            string type = data.GetString("type");
            // Known types map to currency 0, 1 or 2; any other type keeps 0, the same as soft.
            switch (type)
            { 
                case "soft":
                    currency = 0;
                    break;

                case "hard":
                    currency = 1;
                    break;

                case "chest":
                    currency = 2;
                    break;
            }                

            items[i].SetValues(i, data.GetInt("value").ToString(), currency);
            Debug.Log("CHECKING BUTTONS: " + i + " " + Singleton<PlayerData>.Instance.lastDailyReward);
            // With lastDailyReward 2, items 0 and 1 are disabled, item 2 is enabled and held, and
            // later items keep only their values.
            if (i == Singleton<PlayerData>.Instance.lastDailyReward)
            {
                items[i].EnableButton();
                holdIndex = i;
            }
            else if (i < Singleton<PlayerData>.Instance.lastDailyReward)
            {
                items[i].DisableButton(currency);
            }
        }
    }

    public void ShowPopup(string bodyText)
    {
        popupParent.SetActive(true);
        panel.SetActive(true);
        SetupButtons(); 

    }

    public void Close()
    {
        ClosePopup();
    }

    IEnumerator IEGetReward()
    {
        Singleton<PlayerData>.Instance.TriggerDailyReward();
        FeedBackReward(holdIndex);
        popupParent.SetActive(false);
        yield return new WaitForSeconds(1f);
        panel.SetActive(false);
    }

    public void GetReward()
    {
        StartCoroutine(IEGetReward());
    }

    void FeedBackReward(int index)
    {
        // Only indexes 0 and 1 show feedback, as coins or cartridges; any other held index shows
        // none.
        if (index == 0)
        {
            resourcesFeedback.ShowFeedback(items[index].icons[index].transform.position, CurrencyType.COIN);
        }

        if (index == 1)
        {
            resourcesFeedback.ShowFeedback(items[index].icons[index].transform.position, CurrencyType.CARTRIDGE);
        }
    }
}
