/*
 * Shows a chest's coin and cartridge reward and lets the player claim it by watching a rewarded
 * ad. SetupVisuals stores and displays the amounts, then after six seconds plays resource feedback
 * at each label. OnClickDuplicateReward makes OnWatchedReward the ad callback, which grants the
 * stored amounts and hides the popup; in the editor the popup just closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameChest : MonoBehaviour
{
    [SerializeField]
    private Text coinText;
    [SerializeField]
    private Text cartridgeText;
    private int coinsReward = 0;
    private int cartridgesReward = 0;

    public void SetupVisuals(int coin, int cartridge)
    {
        coinsReward = coin;
        cartridgesReward = cartridge;
        coinText.text = coin.ToString();
        cartridgeText.text = cartridge.ToString();

        StartCoroutine(WaitFeedback());
    }

    private IEnumerator WaitFeedback()
    {
        yield return new WaitForSeconds(6f);
        Modals.ShowResourcesFeedback(coinText.transform.position, CurrencyType.COIN);
        Modals.ShowResourcesFeedback(cartridgeText.transform.position, CurrencyType.CARTRIDGE);
    }

    public void OnClickDuplicateReward()
    {
        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
        {
            // Setting null before adding removes earlier subscribers, so a finished ad grants only
            // this chest's reward.
            Singleton<AdsManager>.Instance.onVideoRewarded = null;
            Singleton<AdsManager>.Instance.onVideoRewarded += OnWatchedReward;
            AdsManager.WatchRewardedVideo();
        }
        else
        {
            ClosePopup();
        }
    }

    public void OnWatchedReward()
    {
        Singleton<CurrencyManager>.Instance.GrantCurrency(coinsReward, CurrencyType.COIN);
        Singleton<CurrencyManager>.Instance.GrantCurrency(cartridgesReward, CurrencyType.CARTRIDGE);
        ClosePopup();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }
}
