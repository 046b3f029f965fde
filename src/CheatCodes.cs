/*
 * Debug helper. Its panel is switched on only in development builds or the desktop editors. Its
 * buttons grant fixed amounts of fame, coins or cartridges through CurrencyManager, or show an
 * interstitial ad.
 */
using UnityEngine;

public class CheatCodes : MonoBehaviour
{
    public GameObject panel;

    private void Start()
    {
        // In other builds the panel keeps the active state the scene gave it.
        if (Debug.isDebugBuild || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            panel.SetActive(true);
        }
    }

    public void GiveEXP()
    {
        Singleton<CurrencyManager>.Instance.GrantCurrency(100, CurrencyType.FAME);
    }

    public void GiveGold()
    {
        Singleton<CurrencyManager>.Instance.GrantCurrency(500, CurrencyType.COIN);
    }

    public void GiveCartridge()
    {
        Singleton<CurrencyManager>.Instance.GrantCurrency(500, CurrencyType.CARTRIDGE);
    }

    public void ShowHeyzapMediation()
    {
        AdsManager.ShowInterstitial(true);
    }
}
