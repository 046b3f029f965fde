/*
 * Shows one campaign's entry in the main menu. On start it loads this button's campaign from the
 * player's campaign list into its CampaignData. That raises the data's load event, which fills in
 * the name label and the star label and adds the earned stars to the main menu total. Clicking the
 * button opens the map screen for the campaign and hides several main menu elements.
 */
using Ez.Pooly;
using UnityEngine;
using UnityEngine.UI;
using GameSparks;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class CampaignButton : MonoBehaviour {

    public CampaignData data;

    public MapScreen mapScreen;

    public Text campaignNumber;
    public Text campaignName;
    public Text stars;

    public CampaignMenu campaignMenu;

    MainMenuControl mainMenuControl;

    private void Start()
    {
        if (!GS.Authenticated)
        {
            // LoadLevel only switches scenes at the end of the frame, so PopulateCampaignGrid
            // still runs on an unauthenticated start.
            Application.LoadLevel("Loading");
        }
        PopulateCampaignGrid();

    }

    private void PopulateCampaignGrid()
    {
        if (Singleton<PlayerData>.Instance.campaignData == null) return;

        for (int i = 0; i < Singleton<PlayerData>.Instance.campaignData.Length; i++)
        {
            // Only this button's campaign (its data's campaignNumber) is loaded, so DataLoaded
            // fires once and adds that campaign's stars to the menu total.
            if (i == data.campaignNumber)
                data.SetupCampaign(i);
        }
    }

    /// <summary>
    /// Awake runs before Start, and SetupCampaign raises onDataLoaded synchronously, so DataLoaded
    /// must be subscribed here or it would miss the event.
    /// </summary>
    private void Awake()
    {
        data.onDataLoaded += DataLoaded;
        mainMenuControl = (MainMenuControl)FindObjectOfType(typeof(MainMenuControl));
    }

    /// <summary>
    /// n counts every star slot across the campaign's levels and stars counts the earned ones. With
    /// four levels of three slots and five stars earned, the label reads "5/12".
    /// </summary>
    private void DataLoaded()
    {
        Debug.Log("Campaign Button Setup");
        int n = 0;
        int stars = 0;
        if(campaignName != null)
            this.campaignName.text = data.campaignName;
        for (int i = 0; i < data.levelCount; i++)
        {
            for (int a = 0; a < data.GetLevelData(i).star.Length; a++)
            {
                if (data.GetLevelData(i).star[a]) stars++;

                n++;
            }
        }
        mainMenuControl.totalStarts += stars;
        if(this.stars != null)
            this.stars.text = stars.ToString() + "/" + n.ToString();
    }



    public void OnClick()

    {
        OpenMap(data);
        mainMenuControl.historyHud.SetActive(false);
        mainMenuControl.buttonSinIn.SetActive(false);
        mainMenuControl.buttonAchievements.SetActive(false);
        mainMenuControl.buttonRanking.SetActive(false);
    }

    /// <summary>
    /// The map screen is activated before ShowMap, so it is active when it receives the map
    /// resource.
    /// </summary>
    public void OpenMap(CampaignData data)
    {
        mapScreen.gameObject.SetActive(true);
        mapScreen.ShowMap(data.mapResource, data);
    }
}
