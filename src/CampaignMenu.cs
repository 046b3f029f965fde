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
        // Clears every back-button handler, not only Close.
        Singleton<PhoneBackButton>.Instance.onBackPressed = null;
    }

    private void Close()
    {
        closeButton.onClick.Invoke();
    }
}
