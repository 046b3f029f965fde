using UnityEngine;
using UnityEngine.UI;

public class MainTutorial : MonoBehaviour
{
    public Image panel;
    public GameObject ballonHoster;
    public bool firt;

    /// <summary>
    /// Shows the tutorial host only on first login.
    /// </summary>
    public void CheckMainTutorial()
    {
        if (Singleton<AccountData>.Instance.firstLogin)
        {
            ballonHoster.SetActive(true);
            panel.enabled = true;
        }
    }

    public void CloseHoster(GameObject Panel)
    {
        Panel.SetActive(false);
    }
}
