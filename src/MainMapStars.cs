/*
 * Numbers the LevelButton children of buttonParent in hierarchy order during Awake. SetSavedButton
 * later passes a level's data to the button whose number matches the level's index.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class MainMapStars : MonoBehaviour {

    public LevelButton[] buttons;
    public GameObject buttonParent;

    private void Awake()
    {
        buttons = buttonParent.GetComponentsInChildren<LevelButton>();
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].id = i;
        }
    }
    /// <summary>
    /// Buttons are matched by the id given in Awake, so the button at position i receives level i.
    /// </summary>
    public void SetSavedButton(LevelData data, CampaignData campaignData)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].id == data.id)
            {
                buttons[i].SetButton(data, campaignData);
            }
        }
    }
}
