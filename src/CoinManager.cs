using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coins picked up during one match; they go to the account only when the match grants them.
/// </summary>
public class CoinManager : MonoBehaviour
{
    public CurrencyType currency = CurrencyType.COIN;
    public int currentCoin;
    public Text textCoin;

    public void UpdateTextCoin()
    {
        textCoin.text = currentCoin.ToString();
    }

    /// <summary>
    /// Hooked on CurrencyManager.onCurrencyUpdated after the grant: the match coins are now in the
    /// account balance, so the match count is emptied and the hook removed.
    /// </summary>
    public void CoinDelivery()
    {
        Singleton<CurrencyManager>.Instance.onCurrencyUpdated -= CoinDelivery;
        currentCoin = 0;
        UpdateTextCoin();
    }
}
