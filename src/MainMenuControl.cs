using UnityEngine;

/// <summary>
/// Main menu scene: switches between its menu panels, shows the new-item alerts and keeps the
/// campaign star total.
/// </summary>
public class MainMenuControl : MonoBehaviour
{
    [Header("Menus")]
    public GameObject[] menus;
    public GameObject historyHud;
    public GameObject buttonSinIn;
    public GameObject buttonAchievements;
    public GameObject buttonRanking;

    [Header("Alerts")]
    public GameObject heroAlert;
    public GameObject weaponAlert;

    /// <summary>
    /// Summed by every CampaignButton as its campaign loads.
    /// </summary>
    [HideInInspector] public int totalStarts;

    void Start()
    {
        CheckAlert();
    }

    /// <summary>
    /// Shows only the menu whose GameObject has the given name.
    /// </summary>
    public void OpenMenu(string menuName)
    {
        for (int i = 0; i < menus.Length; i++)
        {
            menus[i].SetActive(menus[i].name == menuName);
        }
    }

    public void CheckAlert()
    {
        Singleton<AlertHandler>.Instance.LoadAlertCheck();
        heroAlert.SetActive(Singleton<AlertHandler>.Instance.heroAlert == 1);
        weaponAlert.SetActive(Singleton<AlertHandler>.Instance.weaponAlert == 1);
    }
}
