/*
 * While enabled, the phone back button presses this menu's close button, so back behaves exactly
 * like tapping close.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampaignMenu : MonoBehaviour
{
    public Button closeButton;

    private void OnEnable()
    {
        Singleton<PhoneBackButton>.Instance.onBackPressed += Close;
    }

    private void OnDisable()
    {
        // Removes only Close; other back-button handlers stay.
        Singleton<PhoneBackButton>.Instance.onBackPressed -= Close;
    }

    private void Close()
    {
        closeButton.onClick.Invoke();
    }
}
