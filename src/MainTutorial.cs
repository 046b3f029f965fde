using UnityEngine;
using UnityEngine.UI;

public class MainTutorial : MonoBehaviour
{
    public Image panel;
    public GameObject ballonHoster;
    public bool firt;

    void Start()
    {
        CheckMainTutorial();
    }

    /// <summary>
    /// Shows the tutorial host on the main menu's first opening after the tutorial level.
    /// </summary>
    public void CheckMainTutorial()
    {
        if (Singleton<AlertHandler>.Instance.mainMenuFirstTime)
        {
            ballonHoster.SetActive(true);
            panel.enabled = true;
        }
    }

    public void CloseHoster(GameObject Panel)
    {
        Panel.SetActive(false);
        Singleton<AlertHandler>.Instance.FinishTutorial();
    }
}
