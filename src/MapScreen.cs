/*
 * Builds the campaign map view. ShowMap replaces any map already shown with a prefab loaded from
 * Resources under Campaign_Maps and parents it to mapPanel. It then hands each level's data to the
 * prefab's MainMapStars component and shows the player's total star count. OpenPreLevelScreen,
 * called by level buttons, swaps the map for the pre-level screen and passes it the chosen level.
 */
using TalnevanRocket;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.UI;

public class MapScreen : MonoBehaviour
{
    public Transform mapPanel;
    public CampaignData data;
    public Text starsText;
    public GameObject prelevelScreen;
    public GameObject mapScreen;
    private GameObject mapOpen;

    private MainMenuControl mainMenuControl;


    private void Awake()
    {
        mainMenuControl = (MainMenuControl)FindObjectOfType(typeof(MainMenuControl));
    }

    public void ShowMap(string resourceName, CampaignData campaignData)
    {
        if(mapOpen != null)
        {
            Destroy(mapOpen);
        }

        GameObject map = Instantiate(Resources.Load("Campaign_Maps/" + resourceName, typeof(GameObject))) as GameObject;

        data = campaignData;
        map.transform.SetParent(mapPanel);

        // Resets the local transform after reparenting, so the map sits at the panel's origin at
        // unit scale.
        map.transform.localRotation = Quaternion.identity;
        map.transform.localPosition = Vector3.zero;
        map.transform.localScale = Vector3.one;

        for (int i = 0; i < data.levelCount; i++)
        {
            map.GetComponent<MainMapStars>().SetSavedButton(data.GetLevelData(i), data);
        }

        starsText.text = mainMenuControl.totalStarts.ToString();

        mapOpen = map;
    }

    public void OpenPreLevelScreen(LevelData level)
    {
        prelevelScreen.SetActive(true);
        mapScreen.SetActive(false);
        prelevelScreen.GetComponent<PreLevelMenu>().SetLevel(level);
        prelevelScreen.GetComponent<PreLevelMenu>().SetStars(level);
    }
}
